/*
 * Grid cell for one equipment entry: it shows the item's thumbnail and a free / owned inventory
 * count, and on tap selects the item in the equipment popup.
 */
using UnityEngine;
using DorvaDex.Data;

public class EquipmentBox : SwipeElement
{
    public EquipmentThumbnail thumbnail;
    public tk2dTextMesh inventoryLabel;

    public EquipmentPopup equipPopup;

    protected ServiceEquipmentData _data;

    public EquipmentBox()
    {
    }

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        _index = index;
        _data = data as ServiceEquipmentData;

        // Hidden first so a null entry leaves the count hidden.
        inventoryLabel.gameObject.SetActive(false);

        if (data == null)
            return;

        thumbnail.Load(_data.EquipmentID);

        int numOwned = Managers.Inventory.getNumOwned(_data.EquipmentID);
        int numUsed = Managers.Inventory.getNumUsed(_data.EquipmentID);

        // Free copies are owned minus those in use; e.g. 3 owned and 1 used shows "2 / 3" in
        // white, while 0 free shows grey.
        int numAvailable = numOwned - numUsed;
        inventoryLabel.text = "" + numAvailable + " / " + numOwned;
        inventoryLabel.color = (numAvailable > 0) ? Color.white : Color.grey;

        inventoryLabel.gameObject.SetActive(true);
    }

    public void onTapped()
    {
        equipPopup.selectItem(_data.EquipmentID);
    }
}
