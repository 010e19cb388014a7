/// <summary>
/// Keys of the server reply fields that ChatManager reads.
/// </summary>
public class APIConstants
{
    public const string PARAMETER_KEY_CHAT_ENABLED = "chat_enabled";
    public const string PARAMETER_KEY_CHAT_REFRESH_TIME = "chat_refresh_time";
    public const string PARAMETER_KEY_CHAT_MESSAGE = "chat_messages";
}
