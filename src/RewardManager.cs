/*
 * Stores the reports list from the last initialization response and broadcasts
 * NEW_REPORTS_AVAILABLE when it holds at least one entry.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Reward Manager")]
public class RewardManager : GameManager {

    public List<DataObject> latestReports {
        get; private set;
    }

    public override void Startup() {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown() {
        _status = TManagerStatus.Shutdown;
    }

    /// <summary>
    /// Does nothing when there is no response, so latestReports keeps its old value. A null or
    /// empty list is still stored but sends no broadcast.
    /// </summary>
    void OnCheckBonus() {
        if(Managers.Initialization.LastResponse == null)
            return;

        InitResponse response = Managers.Initialization.LastResponse;
        latestReports = response.reports;
        if(latestReports != null && latestReports.Count > 0) {
            Messenger.Broadcast("NEW_REPORTS_AVAILABLE");
        }
    }

}
