/*
 * Describes one fusion recipe read from JSON, with its card and item ids, time, research flag and
 * the cards and items it requires; getOrder and HasComponent query the game managers using these
 * fields.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceFusionData : ServiceData
{
	public ServiceFusionData() { }

	public ServiceFusionData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public int FusionID { get; set;}
	public string Name { get; set; }
	public int ItemID { get; set; }
	public int Number { get; set; }	
	public int UnitID { get; set; }
	public List<int> CardRequirements { get; set; }
	public List<ServiceItemData> ItemRequirements{ get; set; }
	public bool isResearched { get; set; }
	public int UpgradeID { get; set; }
	public int FuseTime{ get; set; }
	#endregion

	#region Mapping

	public override void Map(JSONObject json)
	{
		base.Map(json);

		FusionID = json.ToJSONInt("id");
		Name = json.ToJSONString("name", "Unknown Fusion");
		UnitID = json.ToJSONInt("card_id");
		ItemID = json.ToJSONInt("item_id");
		Number = json.ToJSONInt("number", 1);

		UpgradeID = json.ToJSONInt("upgrade_id");

		isResearched = json.ToJSONInt("researched") > 0;

		FuseTime = json.ToJSONInt("time");

		// With no "resource" field both lists stay empty.
		CardRequirements = new List<int>();
		ItemRequirements = new List<ServiceItemData>();
		if (json.HasField("resource"))
		{
			JSONObject resourceObj = json.GetField("resource");
			// A resource entry may carry a card_id, an item_id or both: a card adds its id, and an
			// item adds a ServiceItemData whose quantity is the entry's number.
			foreach (JSONObject item in resourceObj.list)
			{
				if (item.HasField("card_id"))
				{
					CardRequirements.Add (item.ToJSONInt("card_id"));
				}
				if (item.HasField("item_id"))
				{
					ServiceItemData itemData = new ServiceItemData();
					itemData.itemID = item.ToJSONInt("item_id");
					itemData.quantity = item.ToJSONInt("number");
					ItemRequirements.Add (itemData);
				}
			}
		}
	}
	#endregion
	
	#region look up methods

	/// <summary>
	/// Sort key is rarity times 10000 plus the id; card 25 with rarity 3 gives 30025, and item 1200
	/// with rarity 2 gives 20000 + 1200 - 1000 = 20200. A card id above 0 takes precedence over an
	/// item id, and when neither is above 0 the result is 0.
	/// </summary>
	public int getOrder()
	{
		//get rarity for unit or item
		if (UnitID > 0)
		{
			return Managers.Card.getCardRarity(UnitID) * 10000 + UnitID;
		}
		if (ItemID > 0)
		{
			return Managers.Equipment.getEquipmentRarity(ItemID) * 10000 + ItemID - 1000;
		}
		else return 0;
	}

	/// <summary>
	/// Returns true as soon as one required card is in the deck inventory, or, only when ItemID is
	/// above 0, as soon as one required item is owned; otherwise it returns false.
	/// </summary>
	public bool HasComponent()
	{
		for (int i=0; i<CardRequirements.Count; i++)
		{
			if (Managers.Deck.IsInInventory(CardRequirements[i])) return true;
		}
		if (ItemID > 0)
		{
			foreach (ServiceItemData data in ItemRequirements)
			{
				if (Managers.Inventory.getNumOwned(data.itemID) > 0) return true;
			}
		}
		return false;
	}
	#endregion
}
