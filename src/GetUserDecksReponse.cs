/*
 * Reply listing the user's decks: the user_decks entries whose JSONObject bool conversion is true
 * become ServiceDeckData, in order.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetUserDecksReponse : GameServiceResponse
{
	public List<ServiceDeckData> Decks { get; set; }
	
	public GetUserDecksReponse () : base()
	{
		
	}
	
	public GetUserDecksReponse (JSONObject json) : base(json)
	{
		Decks = new List<ServiceDeckData>();

		JSONObject deckListData = json.GetField("user_decks");
		foreach (JSONObject data in deckListData.list)
		{
			if(data)
			{
				Decks.Add( new ServiceDeckData(data));
			}
		}
	}
}
