/*
 * Holds the selected report and links refreshing and selecting: Refresh asks the stats manager for
 * reports and readies the grid to receive them, and selectReport stores the choice and redraws the
 * rows so the highlight follows it.
 */
using UnityEngine;

public class BattleReportsPanel : MonoBehaviour
{
    public BattleReportsList grid;
    protected ServiceReportData selectedReport;

    public void Refresh() 
    {
        Managers.Stats.GetReportsData();
        grid.LoadReports();
    }

    public void selectReport(ServiceReportData report)
    {
        selectedReport = report;
        grid.ForceUpdate();
    }

    public ServiceReportData getSelectedReport()
    {
        return selectedReport;
    }
}
