/*
 * Extends the swipe grid for the store. After the base Start it broadcasts STORE_GRID_READY and
 * sends a tutorial event. SetData swaps in a new data source, flags it dirty and forces an update.
 */
using DorvaDex.Data;
using System.Collections.Generic;

public class StoreGrid : SwipeGrid
{
    #region UNITY_CALLBACKS
        
    void Awake()
    {

    }

    protected override void Start()
    {
        base.Start();
        Messenger.Broadcast("STORE_GRID_READY");
        Managers.Tutorial.SendEvent("loadedStoreItem", "1");
    }

    void OnDestroy()
    {

    }
    #endregion
#region PRIVATE_METHODS

    public void RefreshData()
    {
    }

    #endregion
    #region PUBLIC_METHODS

    public void SetData(List<DataObject> items)
    {
        _dataSource = items;
        _dirty = true;
        ForceUpdate();
    }
    #endregion
}
