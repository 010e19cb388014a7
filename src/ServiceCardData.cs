/*
 * Holds one player unit card: ids, slot, level, upgrade and salvage numbers, trait and power
 * multipliers. It can be built from a Card and a level, from a bare card id with fixed defaults,
 * or from JSON through Map, which Create also uses.
 */
using Tyrant;
using DorvaDex.Data;
using UnityEngine;
using Tyrant.Data;
using System.Globalization;

public class ServiceCardData : ServiceData
{
	public ServiceCardData() {}

	public ServiceCardData(Card card, int level)
	{
		CardLevelStats lvl = card.getLevel(level);
		CardID = card.ID;
		Level = level;
	}
    public ServiceCardData(Card card, int level, int traitID)
    {
        CardLevelStats lvl = card.getLevel(level);
        CardID = card.ID;
        Level = level;
        TraitID = traitID;
    }
	public ServiceCardData(JSONObject json)
	{
		Map(json);
	}

	/// <summary>
	/// When json is present, Map overwrites CardID from the JSON, so the passed cardID survives
	/// only when json is null; the null branch sets UnitIndex to 0, Level to 1 and PowerMultiplier
	/// to 1.
	/// </summary>
	public ServiceCardData(int cardID, JSONObject json)
	{
		CardID = cardID;

		if (json == null)
		{
			UnitIndex = 0;
			Level = 1;
			PowerMultiplier = 1;
		}
		else
			Map(json);
	}

	public ServiceCardData(int cardID) : this(cardID, null)
	{
	}

	public int UnitIndex { get; set; }
	public int CardID { get; set; }
	public int DeckID { get; set; }
	public int SlotID { get; set; }
	public int Level { get; set; }
	public int EquipmentID { get; set; }
	public float PowerMultiplier { get; set; }
	public float NextPowerMultiplier { get; set; }
	public int SalvageValue { get; set; }
	public int UpgradeCost { get; set; }
	public int UpgradeTime { get; set; }
	public int CurrentSP { get; set; }
    public int TraitID { get; set; }
    public bool HasTrait {get{ return TraitID > 0; } }
	public int Count { get; set; }
	/// <summary>
	/// Card ids from 1000 to 1999 count as commanders: 1500 gives true and 2000 gives false.
	/// </summary>
	public bool IsCommander {get{ return CardID >= 1000 && CardID < 2000;}}

	public override ServiceData Create(JSONObject json) { return new ServiceCardData(json); }

	public override void Map(JSONObject json)
	{
		base.Map(json);

		UnitIndex = JSONUtils.ToJSONInt(json, "unit_index", -1);
		CardID = JSONUtils.ToJSONInt(json, "unit_id", -1);
		// When unit_id is missing or negative, CardID falls back to the id field, so {"id": 42}
		// yields CardID 42; with neither field present, CardID is -1.
		if (CardID < 0 && json.HasField("id"))
			CardID = JSONUtils.ToJSONInt(json, "id", -1);
		SlotID = JSONUtils.ToJSONInt(json, "slot_id", -1);
		EquipmentID = JSONUtils.ToJSONInt(json, "equipment_id", 0);
		DeckID = JSONUtils.ToJSONInt(json, "deck_id", 0);
		Level = JSONUtils.ToJSONInt(json, "level", 1);
		UpgradeCost = JSONUtils.ToJSONInt(json, "upgrade_cost", 1);
		UpgradeTime = JSONUtils.ToJSONInt(json, "upgrade_time", 1);
		SalvageValue = JSONUtils.ToJSONInt(json, "salvage_value", 1);
		CurrentSP = JSONUtils.ToJSONInt(json, "sp", 0);
        TraitID = JSONUtils.ToJSONInt(json, "trait_id", 0);
        // Values are parsed with the invariant culture; a value that fails to parse falls back
        // to 1.
        float multiplier = 1f;
        // float.TryParse sets its out value to 0 on failure, so the explicit reset is what makes
        // the fallback 1 rather than 0.
        if (!float.TryParse(JSONUtils.ToJSONString(json, "power_multiplier", "1"), NumberStyles.Float, CultureInfo.InvariantCulture, out multiplier))
            multiplier = 1f;
        PowerMultiplier = multiplier;
        if (!float.TryParse(JSONUtils.ToJSONString(json, "next_power_multiplier", "1"), NumberStyles.Float, CultureInfo.InvariantCulture, out multiplier))
            multiplier = 1f;
        NextPowerMultiplier = multiplier;
	}
}
