/*
 * Holds one chat message read from JSON and keeps the whole JSON object so that any extra field
 * can be read later. getMessage builds a display line using the inline color markers defined as
 * constants.
 */
using DorvaDex.Data;


public class ServiceChatData : ServiceData
{
    private const string COLOR_PLAYERNAME = "^C00d8ffFF";
    private const string COLOR_PLAYERNAME_DIM = "^C009ab6FF";
    private const string COLOR_CARDNAME = "^Cc3ffb7FF";
    private const string COLOR_GUILDNAME = "^Cff7027FF";
    private const string COLOR_ANNOUNCEMENT = "^C6767aaFF";
    private const string COLOR_BASIC_MESSAGE = "^CffffffFF";
    private const string COLOR_BASIC_TEXT = "^C707070FF";
    private const string COLOR_BASIC_GUILD = "^Cffe5b2FF";
    private const string COLOR_ALERT = "^Cfff568FF";

    private JSONObject messageData;

	public ServiceChatData() {}
	
	public ServiceChatData(JSONObject json)
	{
		Map(json);
	}
	public long time { get; set; }
    public long gametime { get; set; }
	public string userID { get; set; }
	public string userName { get; set; }
	public string text { get; set; }
	public override void Map(JSONObject json)
	{
        // Stored first so that getMessageField can read fields that Map itself does not copy.
        messageData = json;
		base.Map(json);
		
        time = JSONUtils.ToJSONLong(json, "time", 0);
        gametime = JSONUtils.ToJSONLong(json, "gametime", 0);
		userID = JSONUtils.ToJSONString(json, "user_id", string.Empty);
        userName = JSONUtils.ToJSONString(json, "name", string.Empty);
		text = JSONUtils.ToJSONString(json, "text", string.Empty);
	}
    /// <summary>
    /// Reads any field of the last mapped message as a string, including fields with no property
    /// here.
    /// </summary>
    public string getMessageField(string field)
    {
        return JSONUtils.ToJSONString(messageData, field);
    }
    /// <summary>
    /// Produces the player-name marker, userName, the message marker, a colon and the text, so a
    /// name of "Pilot" and a text of "hi" yield COLOR_PLAYERNAME + "Pilot" + COLOR_BASIC_MESSAGE +
    /// ": hi".
    /// </summary>
    public string getMessage()
    {
        return string.Format("{0}{1}{2}: {3}", COLOR_PLAYERNAME, userName, COLOR_BASIC_MESSAGE, text);
    }

}
