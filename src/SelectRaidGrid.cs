/*
 * Swipe grid of raids. LoadRaids clears the grid and refills it from the given list. The
 * parameterless RefreshData only marks the grid dirty.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class SelectRaidGrid : SwipeGrid
{
	public void LoadRaids(List<ServiceRaidData> raids)
	{
		this.EmptyData();
		List<DataObject> list = new List<DataObject>();
		foreach (ServiceRaidData serviceRaidData in raids)
		{
			list.Add(serviceRaidData);
		}
		this.RefreshData(list);
	}

	public void RefreshData()
	{
		this._dirty = true;
	}
}
