using System;
using UnityEngine;

/// <summary>
/// Box of a promotions slot showing one store offer; filling it unlocks its slot, and tapping it
/// hands the offer to the flyout.
/// </summary>
public class StoreBox : MonoBehaviour
{
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh costLabel;

    private ServiceStoreItemData data;
    private Action<ServiceStoreItemData> itemSelected;

    public void UpdateElement(ServiceStoreItemData data, Action<ServiceStoreItemData> itemSelected)
    {
        this.data = data;
        this.itemSelected = itemSelected;

        Slot slot = GetComponent<Slot>();
        if (slot != null)
        {
            slot.setUnlocked();
        }
        if (titleLabel != null)
        {
            titleLabel.text = data.Name;
        }
        if (costLabel != null)
        {
            costLabel.text = data.Cost;
        }
    }

    public void onTapped()
    {
        if (itemSelected != null)
        {
            itemSelected(data);
        }
    }
}
