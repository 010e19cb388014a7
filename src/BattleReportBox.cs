/*
 * Fills one swipe-list row from a ServiceReportData: it highlights the row when it is the report
 * that the owning BattleReportsPanel has selected, and it shows the player name, time since the
 * report, gold and sp. Tapping the row asks the panel to select this report, and the panel then
 * forces the grid to redraw.
 */
using DorvaDex;
using UnityEngine;

public class BattleReportBox : SwipeElement
{
    public tk2dTextMesh PlayerName;
    public tk2dTextMesh ElapsedTime;
    public string VictoryIcon = "icon_victory";
    public string LossIcon = "icon_loss";
    public tk2dTextMesh Currency;
    public tk2dTextMesh Scraps;

    public tk2dSlicedSprite bg;
    public ServiceReportData report;
    public BattleReportsPanel reportPanel;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        base.UpdateElement (index, data);

        report = data as ServiceReportData;

        // This is a reference comparison, so only the exact object the panel stored gets the "on"
        // sprite.
        if(report == reportPanel.getSelectedReport()) {
            Managers.Sprite.SwapSprite(bg, TSprite.UI, "button_generic_blue_on");
        }else{
            Managers.Sprite.SwapSprite(bg, TSprite.UI, "button_generic_cyan_off");
        }

        PlayerName.text = report.name;
        // Elapsed seconds are current game time minus the report time string parsed as a long,
        // e.g. 1000 - 940 = 60; long.Parse throws if the time is not numeric.
        ElapsedTime.text = FormatUtils.TimeConcise(AbstractManagers.GameTime.seconds - long.Parse(report.time), 2);
        Currency.text = "" + report.gold;
        Scraps.text = "" + report.sp;
    }

    public void onReportTapped() {
        reportPanel.selectReport(report);
    }
}
