/*
 * Holds an item id and quantity read from JSON, as used for event item rewards and fusion item
 * requirements.
 */
using DorvaDex.Data;

public class ServiceItemData : ServiceData
{
	public ServiceItemData()
	{
	}

	public ServiceItemData(int itemID, JSONObject json)
	{
		this.itemID = itemID;
		Map(json);
	}

	public ServiceItemData(JSONObject json)
	{
		Map(json);
	}

	public int itemID
	{
		get;
		set;
	}

	public int quantity
	{
		get;
		set;
	}

	public override void Map(JSONObject json)
	{
		base.Map(json);

		// item_id takes precedence over id; with neither, itemID keeps its value, such as the one
		// the two-argument constructor sets before calling Map.
		if (json.HasField("item_id"))
		{
			itemID = json.ToJSONInt("item_id");
		}
		else if (json.HasField("id"))
		{
			itemID = json.ToJSONInt("id");
		}
		quantity = json.ToJSONInt("number", 0);
	}
}
