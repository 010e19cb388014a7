/*
 * Flyout that shows the store's Crate_Salvage offer. updateButtons scans the promotions, puts each
 * salvage item in the slot numbered by its cost minus one, and wires that slot's box so a tap
 * calls BattleTicketPurchase on the nearest parent StoreController. SetActive only ever activates
 * the object itself but always broadcasts TOGGLE_FLYOUT, while openFlyOut shows or hides the
 * object and plays the opening animation.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Json = DorvaDex.Data.StreamExtensions;
using UnityEngine;
using Tyrant.Utils;

public class BattleTicketsController : SlottedMonoBehaviour
{
	public tk2dTextMesh cost;
    public GameObject selectButton;
    public GameObject flyOutTemplate;

    public override void updateButtons(Dictionary<string, ServiceStoreItemData> promotions)
	{ 
		foreach(ServiceStoreItemData data in promotions.Values) 
		{
			if (data.ItemName != "Crate_Salvage")
            {
                continue;
            }

            // Cost doubles as a one-based slot number: cost "1" goes to slot 0 and cost "3" to
            // slot 2. A missing slot is only logged.
            Slot slot = getSlot(data.Cost.ToInt () - 1);
            if (slot != null)
            {
                SalvageCrateAdBox box = slot.gameObject.GetComponent<SalvageCrateAdBox>();
                if (box != null)
                {
                    box.UpdateElement(data, itemSelected);
                }   
            } else {
                Debug.Log("[ITEM FLYOUT] slot is null for: " + data.ItemID + ", " + data.Cost.ToInt ());
            }
		}
	}

    void itemSelected(ServiceStoreItemData data)
    {
        StoreController controller = GetComponentInParent<StoreController>();
        controller.BattleTicketPurchase(data);
    }

	public override void SetActive(bool active)
    {
        // The object is not deactivated here; a false value only goes out through the broadcast.
        if (active)
        {
            gameObject.SetActive(active);
        }
            
        Messenger<bool>.Broadcast("TOGGLE_FLYOUT", active);
    }

    public override void openFlyOut(bool open)
    {
        if (open)
        {
            gameObject.SetActive(true);
            if (flyOutTemplate != null)
            {
                flyOutTemplate.SetActive(true);
                flyOutTemplate.animation.Play("flyout_open");
            }
            
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
