/*
 * Reward grid that gets its data from GetRewardsCallback, which must be assigned before any
 * reload. Each RewardBox reads IsInFlux to choose its look.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DorvaDex.Data;


public class RewardList : SwipeGrid
{
	public tk2dTextMesh none;

	protected int categoryID;
	public Func<List<DataObject>> GetRewardsCallback;
    public bool IsInFlux = true;

	/// <summary>
	/// Unlike the league list, nothing is loaded here. Data arrives through setCategory,
	/// RefreshData or the first INITIAL_DATA_UPDATED message.
	/// </summary>
	void Awake()
	{
		Messenger.AddListener("INITIAL_DATA_UPDATED", new Callback(onDataUpdated));
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", new Callback(onDataUpdated));
	}

	public int getCount()
	{
		if (_dataSource != null)
		{
			return _dataSource.Count;
		}
		return 0;
	}

    public void setCategory(int categoryID)
	{
		this.categoryID = categoryID;
		RefreshData();
		_dirty = true;
	}
    
    public void RefreshData()
    {
		_dataSource = GetRewardsCallback();
		_dirty = true;
    }

	private void onDataUpdated()
	{
		RefreshData();
		_dirty = true;
	}
}
