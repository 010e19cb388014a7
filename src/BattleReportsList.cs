/*
 * Swipe grid of battle reports that is filled by a message rather than a direct call. LoadReports
 * clears the grid and subscribes once to BATTLE_REPORTS_UPDATED; each broadcast replaces the grid
 * contents with the response's reports, and OnDestroy unsubscribes. The none label shows while the
 * data source is empty.
 */
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class BattleReportsList : SwipeGrid
{
    public tk2dTextMesh NoneLabel;

    /// <summary>
    /// Stops LoadReports from adding the listener a second time when it runs again.
    /// </summary>
    private bool _listening;

    public void LoadReports()
    {
        // Reset Grid
        EmptyData();

        if (!_listening)
        {
            Messenger<GetReportsResponse>.AddListener("BATTLE_REPORTS_UPDATED", OnReportsRetrieved);
            _listening = true;
        }
    }

    private void OnDestroy()
    {
        if (_listening)
        {
            Messenger<GetReportsResponse>.RemoveListener("BATTLE_REPORTS_UPDATED", OnReportsRetrieved);
            _listening = false;
        }
    }

    public void OnReportsRetrieved(GetReportsResponse responce)
    {
        // Reset Grid
        EmptyData();
        _dirty = true;
        foreach (DataObject report in responce.reports)
        {
            // Each entry is cast with "as", so an entry that is not a ServiceReportData is added
            // as null.
            AddData(report as ServiceReportData);
        }
    }

    protected override void UpdateElements()
    {
        base.UpdateElements();

        NoneLabel.gameObject.SetActive(_dataSource.Count <= 0);
    }
}
