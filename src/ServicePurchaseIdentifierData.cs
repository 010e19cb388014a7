/*
 * Maps one purchasable product entry from JSON: store product id, warbond amount, icon, discount,
 * special icon, end time, hidden flag and display price.
 */
using DorvaDex.Data;

public class ServicePurchaseIdentifierData : ServiceData
{
	public ServicePurchaseIdentifierData()
	{
	}

	public ServicePurchaseIdentifierData(JSONObject json)
	{
		Map(json);
	}

	public string Identifier
	{
		get;
		set;
	}

	public int Warbonds
	{
		get;
		set;
	}

	public string Icon
	{
		get;
		set;
	}

	public string Discount
	{
		get;
		set;
	}

	public int Hidden
	{
		get;
		set;
	}

	public string SpecialIcon
	{
		get;
		set;
	}

	public long EndTime
	{
		get;
		set;
	}

	public int DisplayPrice
	{
		get;
		set;
	}




	public override void Map(JSONObject json)
	{
		base.Map(json);

		Identifier = json.ToJSONString("product_id");
		Warbonds = json.ToJSONInt("wbs");
		Icon = json.ToJSONString("icon");
		Discount = json.ToJSONString("discount");
		// A discount of "0" is turned into an empty string; the special icon below gets the same
		// treatment.
		if (Discount == "0")
			Discount = string.Empty;
		// EndTime is read with ToJSONLong, so it can hold values beyond the int range used by the
		// other numeric fields.
		EndTime = json.ToJSONLong("end_time");
		SpecialIcon = json.ToJSONString("special");
		if (SpecialIcon == "0")
			SpecialIcon = string.Empty;
		Hidden = json.ToJSONInt("hidden");
		DisplayPrice = json.ToJSONInt("display_price");
	}

}
