/*
 * Popup listing candidate units: openUnitPopup loads them, sets the title and stores a callback. A
 * tapped unit's index is saved before the callback runs, so the callback can read it through
 * getUnitIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectUnitPopup : Popup
{
	public HomeBaseController controller;
	public UnitGrid reservesGrid;
    public tk2dTextMesh label;

	protected int unit_index; 
    public Action selectionCallback;

    public void openUnitPopup(List<ServiceCardData> cards, string name, Action selectionCallback)
    {
        reservesGrid.LoadUnits(cards);
        label.text = name;
        this.selectionCallback = selectionCallback;
        gameObject.SetActive(true);
    }

	public void onUnitTapped(int unit_index)
	{
		this.unit_index = unit_index;
        selectionCallback();
	}

	public int getUnitIndex()
	{
		return unit_index;
	}
}
