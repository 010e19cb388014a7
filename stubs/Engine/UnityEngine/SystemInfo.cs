// Stand-in for the engine: facts about the machine it runs on. Nothing renders, so the graphics device
// is the null device.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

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

        // A stable hash of the machine's id (or its name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }
}
