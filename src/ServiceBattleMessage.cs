/*
 * Holds a battle notice read from JSON: message text, a button label and an integer type,
 * defaulting to empty strings and 0; the parameterless constructor leaves them unset until Map is
 * called.
 */
using DorvaDex.Data;

public class ServiceBattleMessage : ServiceData
{
	public ServiceBattleMessage() {}

	public ServiceBattleMessage(JSONObject json)
	{
		Map(json);
	}

    public string message { get; private set; }
    public string buttonLabel { get; private set; }
    public int type { get; private set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        message = JSONUtils.ToJSONString(json, "message", string.Empty);
        buttonLabel = JSONUtils.ToJSONString(json, "label", string.Empty);
        type = JSONUtils.ToJSONInt(json, "type", 0);
    }

}
