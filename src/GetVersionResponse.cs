/*
 * Version reply that relies entirely on the base constructor's parsing and version check.
 */
using DorvaDex.Data;

public class GetVersionResponse : GameServiceResponse
{
	public GetVersionResponse () : base()
	{
	}
	
	public GetVersionResponse (JSONObject json) : base(json)
	{
	}
}
