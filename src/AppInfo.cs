using System;

/// <summary>
/// Build settings of the client. The game server's address is not part of the build: it is read
/// from the environment variable GAME_SERVER_URL each time it is asked for, so the start can set it
/// after picking the stand-in server's port. The publisher, analytics and store keys stay empty.
/// </summary>
public static class AppInfo
{
    public const int CLIENT_VERSION = 1;

    public static bool DevMode = false;
    public static bool IsAmazonBuild = false;

    public static string AppleIDKey = string.Empty;
    public static string KeenId = string.Empty;
    public static string KeenKey = string.Empty;
    public static int SwrveId = 0;
    public static string SwrveKey = string.Empty;
    public static string AdjustAppToken = string.Empty;
    public static string AdjustSaleToken = string.Empty;
    public static string KongAppID = string.Empty;
    public static string KongApiKey = string.Empty;

    private static bool _stagingMode = false;

    /// <summary>
    /// The game server's URL, or an empty string while GAME_SERVER_URL is unset.
    /// </summary>
    public static string SynapseServerUrl
    {
        get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? string.Empty; }
    }

    /// <summary>
    /// Web pictures are fetched from the images folder beside the game server's URL.
    /// </summary>
    public static string ImageUrl
    {
        get { return SynapseServerUrl + "images/"; }
    }

    /// <summary>
    /// The server may ask for staging; the one server the client knows (GAME_SERVER_URL) stays in
    /// use, so the mode is only recorded.
    /// </summary>
    public static void EnableStagingMode(bool enable)
    {
        _stagingMode = enable;
    }
}
