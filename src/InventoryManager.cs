/*
 * Keeps the player's inventory from API responses and answers count queries: OnAPIResponse
 * rebuilds a lookup by item ID whenever a response carries user_inventory, and getNumUsed counts
 * the deck manager's cards that have that item equipped.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class InventoryManager : GameManager
{
	List<ServiceInventoryData> inventory;
	Dictionary<int, ServiceInventoryData> inventoryLookup;
	
	#region Methods
	public override void Startup ()
	{
		_status = TManagerStatus.Started;
	}
	
 	public override void Shutdown ()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	#endregion
	
	public override void OnAPIResponse(JSONObject json)
    {
        if (json.FieldValue("user_inventory", ref inventory))
        {
            inventoryLookup = new Dictionary<int, ServiceInventoryData>();
            for (int i = 0; i < inventory.Count; i++)
            {
                // Dictionary.Add throws on a repeated ItemID, so each item must appear only once
                // in the list.
                inventoryLookup.Add(inventory[i].ItemID, inventory[i]);
            }

            Messenger.Broadcast("INVENTORY_UPDATED");
        }
    }
	
	public int getNumOwned(int item_id)
	{
		if (inventoryLookup.ContainsKey(item_id))
		{
			return inventoryLookup[item_id].NumOwned;
		}
		// Items not in the inventory count as zero owned.
		return 0;
	}

	public int getNumUsed(int item_id)
	{
		int used_count = 0;
		foreach (ServiceCardData card in Managers.Deck.Inventory)
		{
			if (card.EquipmentID == item_id)
			{
				used_count++;
			}
		}

		return used_count;
	}
}
