// Stand-in for the engine: the running application. LoadLevel destroys, at the end of the frame, the
// objects not kept by DontDestroyOnLoad and sets loadedLevelName (no scene exists to load); OpenURL and
// ExternalCall only log; Quit sets EngineLoop.QuitRequested.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string loadedLevelName { get; internal set; } = "";

        // The desktop player of the machine it runs on.
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static void LoadLevel(string name)
        {
            EngineLoop.LoadLevel(name);
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            EngineLoop.QuitRequested = false;
        }
    }
}
