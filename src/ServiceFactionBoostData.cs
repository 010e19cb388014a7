/*
 * Reads one faction boost level from JSON: its level number and the list of card skills under the
 * skill field, each mapped as a CardSkill.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceFactionBoostData : ServiceData
{
	public ServiceFactionBoostData() { }

	public ServiceFactionBoostData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public int level { get; set; }
	public List<CardSkill> skillBonusList { get; set; }

	#endregion

	public override void Map (JSONObject json)
	{
		base.Map (json);

		level = json.ToJSONInt("level");
		skillBonusList = json.ToJSONList<CardSkill>("skill");
	}
}
