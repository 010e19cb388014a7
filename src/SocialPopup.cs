/*
 * Popup whose only behaviour is to refresh its battle reports panel each time it is shown.
 */
using UnityEngine;

public class SocialPopup : Popup
{
    public HomeBaseController controller;
    public BattleReportsPanel reportsPanel;

    public override void onShow ()
    {
        reportsPanel.Refresh();
    }
}
