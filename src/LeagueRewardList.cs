/*
 * Swipe grid listing league rewards: every reload replaces the data source with
 * Managers.League.GetRewards() and marks the grid dirty. Reloads run on Awake, on each
 * INITIAL_DATA_UPDATED message, on a category change and on a checkbox toggle.
 */
using UnityEngine;

public class LeagueRewardList : SwipeGrid
{
    public tk2dTextMesh none;
    public CheckBox hideCompletedBox;

    protected int categoryID;

    void Awake()
    {
        if (hideCompletedBox != null)
        {
            hideCompletedBox.setSelected(true);
        }

        // Loads once right away so the grid has data before the first message arrives.
        onDataUpdated();
        Messenger.AddListener("INITIAL_DATA_UPDATED", new Callback(onDataUpdated));
    }

    void OnDestroy()
    {
        // A fresh Callback for the same method compares equal to the one added in Awake, so this
        // removes that listener.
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

    public void onToggleCheckBox()
    {
        hideCompletedBox.setSelected(!hideCompletedBox.isSelected());
        RefreshData();
        _dirty = true;
    }

    public void RefreshData()
    {
        _dataSource = Managers.League.GetRewards();
        _dirty = true;
    }

    private void onDataUpdated()
    {
        RefreshData();
        _dirty = true;
    }
}
