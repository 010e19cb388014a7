/*
 * Holds one guild's details read from JSON: identity, leader, member counts, limits, rank, rating
 * and recruitment settings, plus an optional member list and message. Most properties are set only
 * by Map; recruitmentStatus and minRating also have public setters, and mode is a public field
 * that Map never sets.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceGuildData : ServiceData
{
	public ServiceGuildData() { }

	public ServiceGuildData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public string guild_id { get; private set; }
	public string name { get; private set; }
	public string leader_id { get; private set; }
	public string leaderName { get; private set; }
	public int numMembers { get; private set; }
	public int numActiveMembers { get; private set; }
	public int numOnlineMembers { get; private set; }
	public int maxMembers { get; private set; }
	public int rank { get; private set; }
	public int totalRating { get; private set; }
	public int recruitmentStatus { get; set; }
	public int minRating { get; set; }
	public List<ServiceGuildMemberData> members { get; private set; }
	public string message { get; private set; }

	public int mode;
	#endregion

	public override void Map (JSONObject json)
	{
		base.Map (json);

		JSONObject finalJson = json;
		// guild_id is kept as a string even though it is read from the faction_id field.
		guild_id = finalJson.ToJSONString("faction_id");
		name = finalJson.ToJSONString("name");
		leader_id = finalJson.ToJSONString("leader_id");
		leaderName = finalJson.ToJSONString("leader_name");
		numMembers = finalJson.ToJSONInt("num_members");
		numActiveMembers = finalJson.ToJSONInt("active_members");
		numOnlineMembers = finalJson.ToJSONInt("online_members");
		maxMembers = finalJson.ToJSONInt("max_members", 50);		
		recruitmentStatus = finalJson.ToJSONInt("recruitment_status");
		minRating = finalJson.ToJSONInt("min_rating");
		rank = finalJson.ToJSONInt("rank");
		totalRating = finalJson.ToJSONInt("total_rating");

		// The member list and message are replaced only when their fields are present, so a later
		// Map without them keeps the earlier values, and a new object keeps null.
		if(finalJson.HasField("members"))
			members = finalJson.ToJSONList<ServiceGuildMemberData>("members");

		if(finalJson.HasField("message"))
			message = finalJson.ToJSONString("message");
	}
}
