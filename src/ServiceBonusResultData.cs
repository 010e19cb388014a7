/*
 * Wraps a bonus result, made of one main bonus and a list of reward bonuses, each parsed by
 * ServiceBonusData.
 */
using DorvaDex.Data;
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using System.Collections.Generic;

public class ServiceBonusResultData : ServiceData
{
	public ServiceBonusResultData()
    {
        Bonus = new ServiceBonusData();
        Rewards = new List<ServiceBonusData>();
    }
	
	public ServiceBonusResultData(JSONObject json)
	{
		Map(json);
	}
	
	public ServiceBonusData Bonus { get; set; }
    public List<ServiceBonusData> Rewards { get; set; }
	public override void Map(JSONObject json)
	{
		base.Map(json);
        if (json == null) return;
        // The JSON constructor does not preset Bonus, so on that path Bonus stays null when the
        // bonus field is missing.
        if (json.HasField("bonus"))
            Bonus = new ServiceBonusData(json.GetField("bonus"));
        Rewards = json.ToJSONList<ServiceBonusData>("rewards");
	}
}
