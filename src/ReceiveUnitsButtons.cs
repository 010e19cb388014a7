/*
 * Button bar under the received-units grid, showing either a view-squad button or a buy-again
 * panel for the last store item bought. Refresh fetches that item from StoreController. If the
 * item has no bundle and no tutorial is running, it shows the item's cost and icon, then clears
 * the controller's copy. Either way the buy button ends up hidden until the owner calls
 * EnableBuyButton(true). Tapping buy again hides the button and buys the same item.
 */
using UnityEngine;

public class ReceiveUnitsButtons : MonoBehaviour {
    [SerializeField] GameObject viewButton;
    [SerializeField] GameObject buyAgainPanel;
    [SerializeField] tk2dButton buyAgainButton;
    [SerializeField] tk2dSprite buyAgainIcon;
    [SerializeField] tk2dTextMesh buyAgainCost;

    ServiceStoreItemData storeItem;

    public void EnableBuyButton(bool enabled) {
        buyAgainButton.gameObject.SetActive(enabled);
    }

    public void Refresh() {
        RefreshStoreItem();

        if (storeItem != null && string.IsNullOrEmpty(storeItem.Bundle) && !Managers.Tutorial.InTutorial) {
            Managers.Sprite.SwapSprite(buyAgainIcon, TSprite.UI, storeItem.CostIcon);
            buyAgainIcon.scale = Vector3.one * storeItem.CostIconScale;
            buyAgainCost.text = storeItem.Cost;

            viewButton.gameObject.SetActive(false);
            buyAgainPanel.gameObject.SetActive(true);
            buyAgainButton.gameObject.SetActive(true);

            // Only the controller's copy is cleared; the local storeItem is kept so a later
            // buy-again tap can still purchase it.
            ClearStoreItem();
        } else {
            viewButton.gameObject.SetActive(true);
            buyAgainPanel.gameObject.SetActive(false);
        }
        // Applies to both branches, so the caller decides when buying is allowed again.
        EnableBuyButton(false);
    }

    void OnBuyAgainTapped () {
        // Hiding the button before the purchase keeps a second tap from starting another one.
        EnableBuyButton(false);

        BuyStoreItem();
    }

    void OnViewSquad () {
        DorvaDex.AbstractManagers.Popup.CloseAllPopups();
        // On the base screen the edit request is broadcast at once; otherwise the "editsquad"
        // screen parameter is left for the base screen after navigation.
        if(Managers.ScreenMgr.CurrentScreen == TScreen.Base) {
            Messenger.Broadcast("EDIT_SQUAD");
        } else {
            Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
            Managers.ScreenMgr.ScreenParams.Add("editsquad", "1");
        }
    }

    public void RefreshStoreItem()
    {
        storeItem = StoreController.Instance.getLastItem();
    }

    void ClearStoreItem()
    {
        StoreController.Instance.clearLastItem();
    }

    void BuyStoreItem()
    {
        StoreController.Instance.BuyStoreItem(storeItem, false, false);
    }
}

[System.Serializable]
public class Proxy_ReceiveUnitsButtons : ProxyReference<ReceiveUnitsButtons> { }
