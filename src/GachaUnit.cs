/*
 * Reads a unit entry's id, trait, label and count from JSON, each defaulting to 0, plus a level
 * that defaults to 1; callers set num themselves.
 */
using DorvaDex.Data;

public class GachaUnit : ServiceData
{
	public readonly int unitID;
	public readonly int traitID;
	public readonly int labelType;
	public readonly int max;
	public readonly int level;
	
	public int num;
	
	public GachaUnit(JSONObject json)
	{
		json.FieldValue("id", out unitID, 0);
		json.FieldValue("trait_id", out traitID, 0);
		json.FieldValue("label", out labelType, 0);
		json.FieldValue("count", out max, 0);
		json.FieldValue("level", out level, 1);
	}

	public GachaUnit()
	{
	}
	
	public override ServiceData Create(JSONObject json) { return new GachaUnit(json); }
}
