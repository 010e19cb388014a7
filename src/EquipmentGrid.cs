/*
 * Builds the equipment list for a unit from the equipment manager's catalogue. Items are filtered
 * by rarity and by whether the unit can equip them, unless the show-all box is checked, and sorted
 * from highest rarity and ID down. Load keeps its arguments so toggling the box can rebuild the
 * same list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;

public class EquipmentGrid : SwipeGrid
{
    /// <summary>
    /// Rarity filter for this grid; 0 stands for owned items, as the filter in Load shows.
    /// </summary>
    public int Rarity;
    public CheckBox showAllBox;
    protected int unit_index;
    protected bool showCommanderEquipment;


    public void onToggleCheckBox()
    {
        showAllBox.setSelected(!showAllBox.isSelected());
        // Rebuilds with the arguments from the last Load, so Load must have run once before the
        // toggle is used.
        Load(unit_index, showCommanderEquipment);
        _dirty = true;
    }

    public void Load(int unit_index, bool showCommanderEquipment)
    {
        this.unit_index = unit_index;
        this.showCommanderEquipment = showCommanderEquipment;

        List<DorvaDex.Data.DataObject> equipments_list = new List<DorvaDex.Data.DataObject>();

        List<ServiceEquipmentData> equipments = Managers.Equipment.getEquipmentData();
        foreach (var equipment in equipments)
        {
            int numOwned = Managers.Inventory.getNumOwned(equipment.EquipmentID);
            // With Rarity 0 this keeps owned items, plus any rarity-0 item whether owned or not;
            // with another Rarity it keeps every item of that rarity, owned or not.
            if ((numOwned > 0 && Rarity == 0) || Managers.Equipment.getEquipmentRarity(equipment.EquipmentID) == Rarity)
            {
                // A checked show-all box skips the canEquip check.
                if (showAllBox.isSelected() || Managers.Equipment.canEquipItem(unit_index, equipment.EquipmentID, showCommanderEquipment))
                {
                    equipments_list.Add(equipment);
                }
            }
        }

        equipments_list.Sort((i1, i2) =>
        {
            ServiceEquipmentData e1 = (ServiceEquipmentData)i1;
            ServiceEquipmentData e2 = (ServiceEquipmentData)i2;

            // The sort key puts rarity first, then ID; e.g. rarity 3 ID 12 gives 30012 and sorts
            // before rarity 2 ID 9999 at 29999, as long as IDs stay below 10000.
            int val1 = Managers.Equipment.getEquipmentRarity(e1.EquipmentID) * 10000 + e1.EquipmentID;
            int val2 = Managers.Equipment.getEquipmentRarity(e2.EquipmentID) * 10000 + e2.EquipmentID;

            // Comparing val2 with val1 sorts in descending order.
            return val2.CompareTo(val1);
        }
        );

        RefreshData(equipments_list);
    }
}
