/*
 * Start-up reply that extends APIResponse with the items, reports, news, missions, energy and app
 * settings read at launch. Its constructor runs after the APIResponse constructor has already
 * parsed the same JSON and, when managers are ready, called updateData. Fields reassigned here,
 * such as Decks, Upgrades and userTaskData, change only this object, so managers see them only if
 * updateData runs again. Unlike in the base class, most lists here are always non-null and empty
 * when their field is absent.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class InitResponse : APIResponse
{

	/// <summary>
	/// Separate from the inherited userData; this one is built unconditionally and is what ToString
	/// prints.
	/// </summary>
	public ServiceUserData UserData { get; set; }
	public List<ServiceItemData> Items { get; set; }
	public List<ServiceMissionCompletionData> MissionCompletions { get; set; }
	public List<ServiceNewsData> News { get; set; }
	public List<ServiceUpgradeDefinition> UpgradeDefinitions{ get; set; }
	public int MaxEnergy { get; set; }
	public float SoftCurrencyBase { get; set; }
	public float SoftCurrencyExponent { get; set; }
	public float HardCurrencyFree { get; set; }
	public float HardCurrencyPerHour { get; set; }
	public int MaxStamina { get; set; }
	public string MissionFile { get; set; }
	public string iTunesAppID { get; set; }
	public int LatestClientVersion { get; set; }
	public List<DataObject> reports { get; set; }
	public string uaAppID { get; set; }
	public string uaAppSecret { get; set; }
	public bool battleToResume { get; set; }

	public InitResponse () : base()
	{
	}
	
	public InitResponse (JSONObject json) : base (json)
	{
		UserData = new ServiceUserData (json.GetField("user_data"));
		// Built even when user_tasks is absent, so userTaskData is not null after this line,
		// unlike in the base class.
		userTaskData = new ServiceUserTaskData (json.GetField("user_tasks"));
		Decks = new List<ServiceDeckData> ();

		if(json.HasField("user_decks"))
		{
			foreach (JSONObject data in json.GetField("user_decks").list) 
			{
				if(data)
				{
					Decks.Add(new ServiceDeckData(data));
				}
			}
		}

		// Any positive value means a battle is waiting to resume.
		battleToResume = json.ToJSONInt("battle_to_resume",0) > 0;
		
		Items = new List<ServiceItemData> ();
		
		if (json.HasField ("user_items")) 
		{
			int itr = 0;
			JSONObject itemListData = json.GetField ("user_items");
			foreach (JSONObject data in itemListData.list) 
			{
                if (data.Key != null)
                {
				    Items.Add (new ServiceItemData (Convert.ToInt32 (itemListData.keys[itr]), data));
                }
				// Counted for every entry so keys[itr] always matches the current element's key,
				// even when the entry is skipped.
				itr++;
			}
		}

		// May be null when absent.
		MissionCompletions = json.ToJSONList<ServiceMissionCompletionData> ("mission_completions");
		MaxEnergy = json.ToJSONInt ("max_energy", 0);
		MaxStamina = json.ToJSONInt ("max_stamina", 0);
		// Falls back to missions.xml when the server names no file.
		MissionFile = json.ToJSONString("mission_file", "missions.xml");

		reports = new List <DataObject>();
		if(json.HasField("latest_reports"))
		{
			foreach (JSONObject rep in json.GetField("latest_reports").list)
			{
				if(rep.HasField("data"))
				{
					reports.Add(new ServiceReportData(rep));
				}
			}
		}

		Upgrades = new List<ServiceUpgradeData>();
		if( json.HasField("base_upgrades"))
		{
			foreach( JSONObject upgrade in json.GetField("base_upgrades").list)
			{
				Upgrades.Add( new ServiceUpgradeData(upgrade));
			}
		}

		UpgradeDefinitions = new List<ServiceUpgradeDefinition>();
		if( json.HasField("upgrades_data"))
		{
			UpgradeDefinitions = json.ToJSONList<ServiceUpgradeDefinition>("upgrades_data");
		}

		News = new List<ServiceNewsData>();
		if (json.HasField ("news"))
		{
			JSONObject newsData = json.GetField("news");
			foreach (JSONObject data in newsData.list)
			{
				if(data)
				{
					News.Add( new ServiceNewsData(data));
				}
			}

		}

		LatestClientVersion = json.ToJSONInt ("client_version", 0);
		iTunesAppID = json.ToJSONString ("iTunesAppId", string.Empty);
		uaAppID = json.ToJSONString ("ua_app_key", string.Empty);
		uaAppSecret = json.ToJSONString ("ua_app_secret", string.Empty);

	}
	
	public override string ToString ()
	{
		// Cards or MissionCompletions print as a count of 0 when they are null.
		return string.Format ("[InitResponse: UserData={0}, Cards={1}, Decks={2}, MissionCompletions={3}]", 
		                      this.UserData.ToString (),
	                      (Cards != null ? Cards.Count : 0), Decks.Count, (MissionCompletions != null ? MissionCompletions.Count : 0));
	}
}
