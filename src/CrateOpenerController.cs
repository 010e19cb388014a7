/*
 * Flyout that shows the store's Crate_OneFree offer. updateButtons scans the promotions, puts each
 * matching item in the slot numbered by its cost minus one, and wires the slot's box so a tap
 * calls OpenOneFreeCrate on the nearest parent StoreController. Start prefixes the cost label with
 * localized text. SetActive only ever activates the object but always broadcasts TOGGLE_FLYOUT,
 * and openFlyOut shows or hides the object and plays the opening animation.
 */
using System.Collections.Generic;
using Json = DorvaDex.Data.StreamExtensions;
using DorvaDex.Data;
using UnityEngine;

public class CrateOpenerController : SlottedMonoBehaviour
{
	public tk2dTextMesh cost;
    public GameObject selectButton;
    public GameObject flyOutTemplate;

	private void Start()
	{
        // The prefix is added once, e.g. label "50" becomes the localized word, a colon and "50".
        cost.text = new LocalizedString("IDS_SETTINGS_REWARDS_GOLD").Localize() + ": " + cost.text;
	}

	public override void updateButtons(Dictionary<string, ServiceStoreItemData> promotions)
	{ 
		foreach(ServiceStoreItemData data in promotions.Values) 
		{
			if (data.ItemName != "Crate_OneFree")
			{
				continue;
			}
            
            // Cost is used as a one-based slot number: cost "2" goes to slot 1, and a missing slot
            // is only logged.
            Slot slot = getSlot(data.Cost.ToInt() - 1);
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
        controller.OpenOneFreeCrate(data);
    }

	public override void SetActive(bool active)
    {
        if (active)
        {
            // The object is not deactivated here; a false value only goes out through the
            // broadcast.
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
