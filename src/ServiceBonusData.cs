/*
 * Reads the four possible bonus amounts from JSON and derives a single bonus kind from them.
 */
using DorvaDex.Data;
using UnityEngine;
using Tyrant;
using Tyrant.Data;

public class ServiceBonusData : ServiceData
{
	public enum TBonus
	{
		Money,
		Tokens,//1
		Card,//2
		SalvagePoints,//3
		None// 4
	}		
	
	public ServiceBonusData() {}

	public ServiceBonusData(JSONObject json)
	{
		Map(json);
	}

	public int Money { get; set; }
	public int Tokens { get; set; }
	public int CardID { get; set; }
	public int SalvagePoints { get; set; }


	public override void Map(JSONObject json)
	{
		base.Map(json);
		Money = JSONUtils.ToJSONInt(json, "money", 0);
		Tokens = JSONUtils.ToJSONInt(json, "tokens", 0);
		CardID = JSONUtils.ToJSONInt(json, "card", 0);
		SalvagePoints = JSONUtils.ToJSONInt(json, "salvage", 0);
	}
	
	/// <summary>
	/// Checks the amounts in a fixed order and returns the kind of the first positive one, so Money
	/// 0, Tokens 5 and CardID 3 gives Tokens; zero or negative everywhere gives None.
	/// </summary>
	public TBonus BonusType
	{
		get
		{
			if (Money > 0) return TBonus.Money;
			if (Tokens > 0) return TBonus.Tokens;
			if (CardID > 0) return TBonus.Card;
			if (SalvagePoints > 0) return TBonus.SalvagePoints;
			
			return TBonus.None;
		}
	}
}
