/*
 * Reply listing the user's cards. Each user_cards entry whose bool conversion is true becomes a
 * ServiceCardData whose id is that entry's key, and the key must convert to an int.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class GetUserCardsReponse : GameServiceResponse
{
	public List<ServiceCardData> Cards { get; set; }
	
	public GetUserCardsReponse () : base()
	{
		
	}
	
	public GetUserCardsReponse (JSONObject json) : base(json)
	{
		Cards = new List<ServiceCardData>();
		
		int itr = 0;
		JSONObject cardListData = json.GetField("user_cards");
		foreach (JSONObject data in cardListData.list)
		{
			if(data)
			{
				Cards.Add( new ServiceCardData( Convert.ToInt32(cardListData.keys[itr]), data));
			}
			itr++;
		}
	}
}
