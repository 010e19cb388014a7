/*
 * Account reply holding credential, name and link strings, two flags, and the user's cards and
 * decks. Strings default to empty when absent, while both user data objects are built from their
 * fields unconditionally. Cards come from user_cards and take their ids from the field keys. Decks
 * are read only when user_cards exists, so Decks otherwise stays null.
 */
using System;
using DorvaDex.Data;
using System.Collections.Generic;

public class GetUserAccountResponse : GameServiceResponse
{
	public string NewPassword { get; set; }
	public string NewName { get; set; }
	public string NewUser { get; set; }
	public string NameMessage { get; set; }
	public string PlatformLink { get; set; }
	public bool UseStaging {get; set;}
	public bool IsNewInstall { get; set; }
	public ServiceUserData UserData { get; set; }
	public ServiceUserData NewUserData { get; set; }
	public List<ServiceCardData> Cards { get; set; }
	public List<ServiceDeckData> Decks { get; set; }
	
	public GetUserAccountResponse () : base()
	{
		
	}
	
	public GetUserAccountResponse (JSONObject json) : base(json)
	{
		NewPassword = json.ToJSONString ("new_password", string.Empty);
		NewName = json.ToJSONString("new_name", string.Empty);
		NewUser = json.ToJSONString("new_user", string.Empty);
		NameMessage = json.ToJSONString("name_message", string.Empty);
		PlatformLink = json.ToJSONString("platform_link", string.Empty);
		// Any positive value enables staging, but only exactly 1 marks a new install, so
		// new_install 2 gives false.
		UseStaging = (json.ToJSONInt("use_staging",0) > 0)?true:false;
		//new install flag
		IsNewInstall = (json.ToJSONInt("new_install",0)==1)?true:false;

		UserData = new ServiceUserData (json.GetField("user_data"));
		NewUserData = new ServiceUserData (json.GetField("new_user_data"));

		Cards = new List<ServiceCardData> ();

		int itr = 0;
		JSONObject cardListData = json.GetField("user_cards");
		if(cardListData != null)
		{
			foreach (JSONObject data in cardListData.list) 
			{
				if(data)
				{
					Cards.Add(new ServiceCardData(Convert.ToInt32(cardListData.keys[itr]), data));
				}
				// Advanced for every entry, skipped or not, so keys[itr] stays the key of the
				// current entry.
				itr++;
			}
			
			Decks = new List<ServiceDeckData> ();

			JSONObject deckListData = json.GetField("user_decks");
			foreach (JSONObject data in deckListData.list) 
			{
				if(data)
				{
					Decks.Add(new ServiceDeckData(data));
				}
			}
		}
	}
}
