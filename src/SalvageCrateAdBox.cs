using System;
using UnityEngine;

/// <summary>
/// Box of a flyout slot showing one crate offer; tapping it hands the offer to the flyout.
/// </summary>
public class SalvageCrateAdBox : MonoBehaviour
{
    public tk2dTextMesh costLabel;

    private ServiceStoreItemData data;
    private Action<ServiceStoreItemData> itemSelected;

    public void UpdateElement(ServiceStoreItemData data, Action<ServiceStoreItemData> itemSelected)
    {
        this.data = data;
        this.itemSelected = itemSelected;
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
