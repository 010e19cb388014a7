/*
 * Flyout for the gift bundle, store item 72. Start subscribes to ITEM_BOUGHT, reads the battle
 * limit from misc data and refreshes. Refresh shows the cost, wires the ad box to open a free
 * crate, shows the remaining battles as remaining/limit, and destroys the object once the item is
 * gone. After a purchase it refreshes, clears popups, reloads the screen state and broadcasts a
 * Cancel deck change. updateButtons places Crate_OneFree items in slots by cost, as the other
 * flyouts do.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;
using Json = DorvaDex.Data.StreamExtensions;
using UnityEngine;

public class GiftBoxController : SlottedMonoBehaviour
{
	public tk2dTextMesh cost;
    public GameObject selectButton;
    public GameObject flyOutTemplate;
    public tk2dTextMesh remainingBattlesLabel;
    public SalvageCrateAdBox adBox;

    /// <summary>
    /// Read once in Start from the misc data key gift_bundle_num_battles.
    /// </summary>
    private int battleLimit;
    private int remainingBattles;
    private ServiceStoreItemData itemData;

	/// <summary>
	/// Declared with new, so it hides any base Start of the same signature.
	/// </summary>
	public new void Start()
	{
        Messenger.AddListener("ITEM_BOUGHT", AfterPurchase);
        battleLimit = Managers.Data["misc"]["gift_bundle_num_battles"].ToInt();
        Refresh();
	}

    private void Refresh()
    {
        itemData = Managers.Store.GetStoreItem(72);
        if (itemData != null)
        {
            cost.text = itemData.Cost.ToString();
            adBox.UpdateElement(itemData, itemSelected);

            // e.g. a limit of 5 with 2 purchases leaves 3 and shows "3/5"; more purchases than the
            // limit give a negative count.
            remainingBattles = battleLimit - itemData.numPurchasesThisTimePeriod;
            remainingBattlesLabel.text = string.Format("{0}/{1}", remainingBattles, battleLimit);
        }
        else
        {
            // It was removed
            Destroy(gameObject);
        }
    }

    void AfterPurchase()
    {
        Refresh();
        // Runs even if Refresh destroyed the object, because Unity defers Destroy to the end of
        // the frame.
        Managers.ScreenMgr.clearPopups();
        Managers.ScreenMgr.ReloadState();
		Messenger<TDeckChangeState>.Broadcast("DECK_CHANGE_STATE", TDeckChangeState.Cancel);
    }

	public override void updateButtons(Dictionary<string, ServiceStoreItemData> promotions)
	{ 
		foreach(ServiceStoreItemData data in promotions.Values) 
		{
			if (data.ItemName != "Crate_OneFree")
			{
				continue;
			}
            
            // Cost is a one-based slot number: cost "1" goes to slot 0, and a missing slot is only
            // logged.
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

    void Disable()
    {
        // Removes the ITEM_BOUGHT listener that Start added.
        Messenger.RemoveListener("ITEM_BOUGHT", AfterPurchase);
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
