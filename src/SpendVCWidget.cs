/*
 * Shows a cost as a number with an icon, or as a free label. It also gates a spend: a zero cost
 * runs the callback at once, an affordable cost asks for confirmation first, and otherwise the
 * shortfall is broadcast.
 */
using UnityEngine;

//_________________________
// SpendVCWidget
//
public class SpendVCWidget : MonoBehaviour
{
    // INTERNAL VARS
    const string FREE_SPEEDUP = "FREE!";

    // PRIVATE VARS
    [SerializeField] private tk2dSprite costIcon;
    [SerializeField] private tk2dTextMesh costText;
    [SerializeField] private tk2dTextMesh freeText;





    //________________________
    // SetCost
    //
    public void SetCost( int cost )
    {
        // When HC_FREE is 0, even a cost of 0 shows "0" with the icon; the free label appears only
        // for cost 0 with HC_FREE nonzero, and a negative cost with HC_FREE nonzero leaves the
        // display unchanged.
        if( cost > 0 || Managers.Store.HC_FREE == 0)
        {
            //Show normal speedyness.
            costText.text = cost.ToString();
            costText.gameObject.SetActive(true);
            costIcon.gameObject.SetActive(true);
            freeText.gameObject.SetActive(false);
        }
        else if( cost == 0 )
        {
            freeText.text = FREE_SPEEDUP;
            costText.gameObject.SetActive(false);
            costIcon.gameObject.SetActive(false);
            freeText.gameObject.SetActive(true);
        }


    } // SetCost

    public void TrySpend(string name, int cost, System.Action onSpend, string buttonText = "Speed Up", string actionText = "Speed up")
    {
        if (cost == 0) {
            onSpend();
            return;
        }
        else if (Managers.Player.WarBonds >= cost) {
            // The callback is stored before the popup opens, so confirming runs onSpend;
            // cancelling does not run it here.
            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback (onSpend);
            Managers.ScreenMgr.ConfirmPopup.openConfirm (buttonText, string.Format(actionText + " {0} for {1} Volt Coins?", name, cost), "OK", "Cancel");
        } else {
			// Sends only the missing amount; for example, a cost of 50 with 30 WarBonds broadcasts
			// 20.
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", cost - Managers.Player.WarBonds);
        }
    }
}

//_____________
// END OF FILE
