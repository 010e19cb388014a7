/*
 * Filters log messages by tier and channel lists set on the component. Messages that pass go to
 * Unity's console at a level chosen by verbosity.
 */
using UnityEngine;
using System.Diagnostics;

[AddComponentMenu("Tyrant/Managers/Logging Manager")]
public class LoggingManager : GameManager
{
    public TTier[] ActiveTiers;
    public TChannel[] ActiveChannels;
    public TVerbosity Verbosity;

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    private bool IsTierActive(TTier tier)
    {
        foreach (TTier m in ActiveTiers)
        {
            if (m == tier)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsChannelActive(TChannel channel)
    {
        foreach (TChannel m in ActiveChannels)
        {
            if (m == channel)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsVerbosityActive(TVerbosity verbosity)
    {
        return true;
    }

    /// <summary>
    /// A message is logged only if both its tier and its channel appear in their arrays, so empty
    /// arrays silence everything, and every verbosity passes the filter. Critical goes out as an
    /// error, Important as a warning and any other value as a plain log.
    /// </summary>
    public void Log(TTier tier, TChannel channel, TVerbosity verbosity, string message)
    {
        if (IsTierActive(tier) == true && IsChannelActive(channel) == true && IsVerbosityActive(verbosity) == true)
        {
            if (verbosity == TVerbosity.Critical)
            {
                UnityEngine.Debug.LogError(message);
            }
            else if (verbosity == TVerbosity.Important)
            {
                UnityEngine.Debug.LogWarning(message);
            }
            else
            {
                UnityEngine.Debug.Log(message);
            }
        }
    }
}
