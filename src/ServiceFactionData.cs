/*
 * Reads one faction's profile from JSON, including its id, texts, character and picture names, and
 * its list of boost levels, each mapped by ServiceFactionBoostData.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceFactionData : ServiceData
{
	public ServiceFactionData() { }

	public ServiceFactionData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public int id { get; set; }
	public string name { get; set; }
	public string desc { get; set; }
	public string character { get; set; }
	public string picture { get; set; }
	public List<ServiceFactionBoostData> boosts { get; set; }
	#endregion

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		// The faction id comes from the id field here, whereas ServiceFactionInfoData reads it
		// from faction_id.
		id = json.ToJSONInt("id");
		name = json.ToJSONString("name");
		desc = json.ToJSONString("description");
		character = json.ToJSONString("character", "elia");
		picture = json.ToJSONString("picture");

		boosts = json.ToJSONList<ServiceFactionBoostData>("boost");
	}
}
