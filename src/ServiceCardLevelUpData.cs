/*
 * Reads the result of a card level-up: unit index, number of levels gained, new SP and next cost,
 * with -1 as the unit index when that field is absent.
 */
using DorvaDex.Data;


public class ServiceCardLevelUpData : ServiceData
{
	public ServiceCardLevelUpData() { }

	public ServiceCardLevelUpData(JSONObject json)
	{
		Map(json);
	}

	public int UnitIndex	{ get; set; }
    public int NumLevelUps { get; set; }
    public int NewSP { get; set; }
    public int NewCost { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);

		UnitIndex 	= JSONUtils.ToJSONInt(json, "unit_index", -1);
        NumLevelUps = JSONUtils.ToJSONInt(json, "level_ups", 0);
        NewSP       = JSONUtils.ToJSONInt(json, "sp", 0);
        NewCost     = JSONUtils.ToJSONInt(json, "next_cost", 0);
	}
}
