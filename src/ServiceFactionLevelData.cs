/*
 * Reads one faction level entry from JSON: the level number, name, title and points value, each
 * copied from the field of the same name.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceFactionLevelData : ServiceData
{
	public ServiceFactionLevelData() { }

	public ServiceFactionLevelData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public int level { get; set; }
	public string name { get; set; }
	public string title { get; set; }
	public int points { get; set; }
	#endregion

	public override void Map (JSONObject json)
	{
		base.Map (json);

		level = json.ToJSONInt("level");
		name = json.ToJSONString("name");
		title = json.ToJSONString("title");
		points = json.ToJSONInt("points");
	}
}
