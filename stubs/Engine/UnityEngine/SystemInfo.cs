// Stand-in for the engine: facts about the machine it runs on. Nothing renders, so the graphics device
// is the null device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }
    }
}
