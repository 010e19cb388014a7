/*
 * Popup for buying coins with war bonds. Refresh sets the amount and its cost from the store
 * manager and must run before the buy button is used.
 */
using UnityEngine;

public class BuyCoinsPopup : Popup
{
    public StoreController controller;

    public tk2dTextMesh coinsLabel;
    public tk2dTextMesh costLabel;

    protected int amount;
    protected int cost;

    public void Refresh(int numCoins)
    {
        amount = numCoins;

        coinsLabel.text = "" + numCoins;

        cost = Managers.Store.getResourceCost(numCoins);
        costLabel.text = "" + cost;
    }

    public void onBuyTapped()
    {
        if (Managers.Player.WarBonds < cost)
        {
            // On a shortfall the missing amount is broadcast and the popup stays open; e.g. cost
            // 50 with 30 war bonds sends 20.
            Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", cost - Managers.Player.WarBonds);
        }
        else
        {
            Managers.Store.buyCoins(amount);
            ClosePopup();
        }
    }
}
