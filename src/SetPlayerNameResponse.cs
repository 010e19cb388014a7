/*
 * Name-change reply that builds UserData from user_data after the base parsing.
 */
using DorvaDex.Data;

public class SetPlayerNameResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }
	
	public SetPlayerNameResponse () : base()
	{
	}
	
	public SetPlayerNameResponse (JSONObject json) : base (json)
	{
		UserData = new ServiceUserData (json.GetField("user_data"));
	}
}
