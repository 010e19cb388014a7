/*
 * Reads an item entry's id, label and count from JSON into read-only fields, defaulting each to 0;
 * callers set num themselves.
 */
using DorvaDex.Data;

public class GachaItem : ServiceData
{
	public readonly int itemID;
	public readonly int labelType;
	public readonly int max;
	
	public int num;
		
	public GachaItem(JSONObject json)
	{
		json.FieldValue("id", out itemID, 0);
		json.FieldValue("label", out labelType, 0);
		json.FieldValue("count", out max, 0);
	}

	public GachaItem()
	{
	}
	
	public override ServiceData Create(JSONObject json) { return new GachaItem(json); }
}
