/*
 * Flag-setting reply whose content is only the base parsing and version check.
 */
using DorvaDex.Data;

public class SetUserFlagResponse : GameServiceResponse
{
	public SetUserFlagResponse () : base()
	{
	}
	
	public SetUserFlagResponse (JSONObject json) : base (json)
	{
	}
}
