/*
 * Grid of guild bonus rows, where setData swaps in a new list and flags the grid so the base class
 * rebuilds it.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Utils;
using System.Collections.Generic;

public class BonusList : SlideGrid
{
	private bool notifyTutorial;
	
	private void Awake()
	{}
	
	private void OnDestroy()
	{}
	
	public void setData(List<ServiceGuildBonusData> data)
	{
		if (data != null)
		{
			_dataSource = DataObject.convertDataList<ServiceGuildBonusData>(data);
		}
		
		// This is set even when data is null, so the grid redraws from its previous list.
		_dirty = true;
	}
	
	protected override void Update()
	{
		base.Update();
	}
}
