/*
 * Shows items received in a batch one popup at a time. On NEW_ITEMS_RECEIVED it keeps an
 * enumerator over the list and shows the first item, and ShowNextItem, which is handed to
 * OpenPopup as its callback, moves on to the next item. Showing goes through the popup instance
 * held by Managers.ScreenMgr rather than through this one.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class NewItemPopup : Popup
{
    [SerializeField] private EquipmentThumbnail itemThumbnail;
    [SerializeField] private tk2dTextMesh itemCount;

    private ServiceItemData item;
    private IEnumerator<ServiceItemData> ItemsReceived;

    protected override void Awake()
    {
        base.Awake();
        Messenger<List<ServiceItemData>>.AddListener("NEW_ITEMS_RECEIVED", OnNewItemsReceived);
    }

    private void OnNewItemsReceived(List<ServiceItemData> newItems)
    {
        // Replacing the enumerator drops any items still pending from an earlier batch.
        ItemsReceived = newItems.GetEnumerator();
        ShowNextItem();
    }
    
    private void ShowNextItem()
    {
        if (ItemsReceived != null && ItemsReceived.MoveNext())
        {
            Managers.ScreenMgr.NewItemPopup.OpenPopupWithItem(ItemsReceived.Current);
        }
        else
        {
            // A null enumerator marks that no batch is active, so later calls do nothing.
            ItemsReceived = null;
        }
    }

    private void OpenPopupWithItem(ServiceItemData item)
    {
        this.item = item;
        itemThumbnail.Load(item.itemID);
        itemCount.text = item.quantity.ToString();
        OpenPopup(string.Empty, string.Empty, ShowNextItem);
    }

    public void OnTappedEquip()
    {
        ClosePopup();
        Managers.ScreenMgr.InfopediaPopup.OpenItem(item.itemID);
    }
}
