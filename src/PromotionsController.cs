/*
 * Slotted controller for store promotions. updateButtons locks every slot and then hands each
 * promotion to the StoreBox in the slot numbered by its cost minus one; a tap goes to
 * PurchaseCurrency on the parent PromotionsPopup. SetShow writes a number to the charges label,
 * and openFlyOut does nothing.
 */
using System.Collections.Generic;
using Json = DorvaDex.Data.StreamExtensions;
using DorvaDex.Data;
using UnityEngine;

public class PromotionsController : SlottedMonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh showCharges;

	public tk2dTextMesh cost;
    public GameObject selectButton;
	public IBoxItemClickedNotify clickedNotify;

    public override void updateButtons(Dictionary<string, ServiceStoreItemData> promotions)
	{ 
        // Every slot is locked first, so slots that get no promotion stay locked.
        foreach (Slot slot in slots) {
            slot.setLocked();
        }

        foreach(ServiceStoreItemData data in promotions.Values) 
        {
            // Cost is a one-based slot number, e.g. cost "2" goes to slot 1; missing slots are
            // skipped without a log.
            int slotIndex = data.Cost.ToInt() - 1;
            Slot slot = getSlot(slotIndex);
            if (slot != null)
            {
                StoreBox box = slot.gameObject.GetComponent<StoreBox>();
                if (box != null)
                {
                    box.UpdateElement(data, itemSelected);
                }
            }
        }
	}

    void itemSelected(ServiceStoreItemData data)
    {
        PromotionsPopup popup = GetComponentInParent<PromotionsPopup>();
        popup.PurchaseCurrency(data);
        Debug.Log("Item Selected in PromotionsController");
    }
 
    public void SetShow(int show)
    {
        showCharges.text = show.ToString();
    }

    public override void openFlyOut(bool open)
    {

    }
}
