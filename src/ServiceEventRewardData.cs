/*
 * Describes one event reward tier read from JSON: optional card, item and pack rewards, plus rank
 * and point requirements that GetReqText formats for display.
 */
using DorvaDex.Data;

public class ServiceEventRewardData : ServiceData
{
	public ServiceEventRewardData() 
	{
		IsSelected = false;
	}

	public ServiceEventRewardData(JSONObject json)
	{
		Map(json);
		// Runs after Map, so the is_eligible value that Map just stored is replaced with false.
		IsSelected = false;
	}

	#region Properties

	public int EventID
	{
		get;
		set;
	}

	public int Tier
	{
		get;
		set;
	}

	public ServiceCardData Card
	{
		get;
		set;
	}

	public ServiceItemData Item
	{
		get;
		set;
	}

	public ServiceStoreItemData Pack
	{
		get;
		set;
	}

	public int RankReq
	{
		get;
		set;
	}

	public int PointReq
	{
		get;
		set;
	}

	public bool IsSelected { 
		get; 
		set; 
	}

	public bool IsGuildEvent { 
		get; 
		set; 
	}

	#endregion

	public override void Map(JSONObject json)
	{
		base.Map(json);

		Tier = json.ToJSONInt("tier");

		#region Unit

		if (json.HasField("unit"))
		{
			Card = new ServiceCardData(json.GetField("unit"));

		}

		#endregion

		#region Item

		if (json.HasField("item"))
		{
			Item = new ServiceItemData(json.GetField("item"));
		}
		#endregion

		#region Store Item

		if (json.HasField("pack"))
		{
			Pack = new ServiceStoreItemData(json.GetField("pack"));
		}
		#endregion

		// Without a req object, both requirements keep their prior values, which are 0 on a new
		// object.
		JSONObject reqObj = json.GetField("req");
		if(reqObj != null)
		{
			RankReq = reqObj.ToJSONInt("min_rank");
			PointReq = reqObj.ToJSONInt("min_points");
		}

		IsSelected = json.ToJSONInt("is_eligible") > 0;


	}
		
	/// <summary>
	/// Rank 3 and points 500 give "Rank #3\nPoints: 500"; values of 0 are skipped, so when both are
	/// 0 the result is an empty string.
	/// </summary>
	public string GetReqText()
	{
		string str = string.Empty;
		if (RankReq > 0)
			str = "Rank #" + RankReq;
		if (PointReq > 0)
		{
			if (!string.IsNullOrEmpty(str))
				str += "\n";
			str += "Points: " + PointReq;
		}

		return str;
	}
}
