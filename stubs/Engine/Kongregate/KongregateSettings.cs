// Stand-in for the Kongregate SDK's settings (KongregateAPI.Settings): holds the values set on it.
using System.Collections.Generic;

public class KongregateSettings
{
    public bool AdXEnabledAndroid { get; set; }
    public string AdxQAUntil { get; set; }
    public string AppleId { get; set; }
    public string AutoAnalyticsMode { get; set; }
    public string KeenProjectId { get; set; }
    public string KeenWriteKey { get; set; }
    public int SwrveAppId { get; set; }
    public string SwrveApiKey { get; set; }
    public string AdjustAppToken { get; set; }
    public string AdjustEnvironment { get; set; }
    public Dictionary<string, object> AdjustEventTokenMap { get; set; }
}
