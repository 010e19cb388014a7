// Stand-in for Amazon GameCircle's client: there is no GameCircle service, so it is never ready and its
// ready / not-ready events never fire.
using System;

public class AGSClient
{
    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    /// <summary>
    /// Would start the GameCircle service; there is none to start.
    /// </summary>
    public static void Init(bool isSandboxMode, bool enableAchievements, bool enableLeaderboards)
    {
    }

    public static bool IsServiceReady()
    {
        return false;
    }
}
