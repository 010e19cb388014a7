/*
 * Replaces the grid's data with the given items in list order, then sets _dirty so the paged grid
 * treats its contents as changed.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class ItemGrid:PagedGrid
{
    public void loadItems(List<ServiceItemData> items) {
        EmptyData();
        foreach (ServiceItemData item in items) {
            AddData(item);
        }
        _dirty = true;
    }

}
