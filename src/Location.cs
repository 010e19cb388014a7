/*
 * Reads a location's id, name, map background and bundle from JSON; a missing bundle_id becomes 2,
 * the same default ServiceBattleData uses for map_bundle.
 */
using DorvaDex.Data;

public class Location : ServiceData
{
	public readonly int ID;
	public readonly string Name;
	public readonly string MapBG;
	public readonly int BundleID;

	public Location()
	{
	}

	public Location(JSONObject json)
	{
		json.FieldValue("id", out ID, 0);
		json.FieldValue ("name", out Name, string.Empty);
		json.FieldValue ("map", out MapBG, string.Empty);
		json.FieldValue ("bundle_id", out BundleID, 2);
	}

	public override ServiceData Create(JSONObject json) { return new Location(json); }
}
