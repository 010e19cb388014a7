/*
 * Keeps the list of active events and remembers one event as "new" until it is viewed.
 * setActiveEvents compares the incoming list with the current one before it replaces it. The first
 * event whose ID was not there before becomes the new event, and setViewedEvent clears it. The
 * manager also picks the base prefab and bundle from the events and sends reward claims, handing
 * the response to the rewards popup.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using UnityEngine;

public class EventTimelineManager : GameManager
{
	List<ServiceEventData> activeEvents;
	ServiceEventData newEvent;

    public override void Startup()
    {
        _status = TManagerStatus.Started;

        // An existing list is kept across restarts. Creating an empty one stops FindEvent and the
        // prefab getters from reading a null list.
        if (activeEvents == null) { activeEvents = new List<ServiceEventData>(); }
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    //set event as "viewed" double meaning in this case
    public void setViewedEvent()
    {
        //you have viewed it now, so it's not new anymore
        newEvent = null;
    }

    public ServiceEventData getNewEvent()
    {
        return newEvent;
    }

    public ServiceEventData getFirstEvent()
    {
        if (activeEvents != null && activeEvents.Count > 0)
        { return activeEvents[0]; }

        return null;
    }

    public ServiceEventData FindEvent(int eventID)
    {
        for (int ii = 0; ii < activeEvents.Count; ++ii)
        {
            if (activeEvents[ii].EventID == eventID) { return activeEvents[ii]; }
        }

        return null;
    }

    bool hasEvent(int event_id)
    {
        if (activeEvents == null) { return false; }

        foreach (ServiceEventData activeEvent in activeEvents)
        {
            if (activeEvent.EventID == event_id)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The new-event check must run before activeEvents is replaced, because hasEvent reads the old
    /// list. For example, old IDs [1,2] and new IDs [2,3,4] make event 3 new. If no ID is unseen,
    /// the previous newEvent stays.
    /// </summary>
    public void setActiveEvents(List<ServiceEventData> updatedEvents)
    {
        foreach (ServiceEventData updatedEvent in updatedEvents)
        {
            if (!hasEvent(updatedEvent.EventID))
            {
                newEvent = updatedEvent;
                break;
            }
        }

        activeEvents = updatedEvents;
        Messenger.Broadcast("EVENTS_UPDATED");
    }

    public List<DataObject> getActiveEvents()
    {
        return DataObject.convertDataList(activeEvents);
    }

    public ServiceEventData getActiveEventOfType(int type)
    {
        return activeEvents.Find(e => e.Type == type);
    }

    public string GetEventBasePrefab()
    {
        foreach (var e in activeEvents)
        {
            if (!string.IsNullOrEmpty(e.BasePrefab))
            {
                // only the first event specifies base prefab
                return e.BasePrefab;
            }
        }
        return null;
    }

    /// <summary>
    /// This uses the same rule as GetEventBasePrefab, so the bundle belongs to the event that
    /// supplied the prefab. It returns 0 when no event has a prefab.
    /// </summary>
    public int GetEventBasePrefabBundle()
    {
        foreach (var e in activeEvents)
        {
            if (!string.IsNullOrEmpty(e.BasePrefab))
            {
                // only the first event specifies base prefab
                return e.BasePrefabBundle;
            }
        }
        return 0;
    }

    public void ClaimRewards(int event_id)
    {
        StartCoroutine(Service.ClaimEventRewards(event_id, onClaimRewards));
    }

    public void onClaimRewards(APIResponse response)
    {
        Managers.ScreenMgr.RewardsPopup.HandleRewards(response);
    }
}
