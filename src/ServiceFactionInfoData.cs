/*
 * Holds summary figures for one faction read from JSON: its id taken from faction_id, its member
 * count and its total rating.
 */
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceFactionInfoData : ServiceData
{
	public ServiceFactionInfoData() { }

	public ServiceFactionInfoData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public int id { get; set; }
	public int numMembers { get; set; }
	public int totalRating { get; set; }
	#endregion

	public override void Map (JSONObject json)
	{
		base.Map (json);

		id = json.ToJSONInt("faction_id");
		numMembers = json.ToJSONInt("num_members");
		totalRating = json.ToJSONInt("total_rating");
	}
}
