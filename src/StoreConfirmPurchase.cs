/*
 * Asks the player to confirm a store purchase. OpenPopup stores the controller and fills in the
 * title, description and price. Yes closes the popup and calls BuyAgain on that controller, which
 * buys its last remembered item with no further confirmation. No only closes.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Confirm Purchase")]
public class StoreConfirmPurchase : Popup
{
    public tk2dTextMesh PriceText;
    public tk2dTextMesh TitleLabel;
    public tk2dTextMesh DetailLabel;
    public tk2dSprite PriceIcon;

    protected StoreController _controller;

    #region UNITY_CALLBACKS
    
    void Start()
    {
    }

    #endregion
#region PUBLIC_METHODS

    public void OpenPopup(StoreController controller, string name, string desc, int goldPrice, int warBondPrice)
    {
        _controller = controller;
        TitleLabel.text = name;
        DetailLabel.text = desc;
        // A positive gold price wins. Otherwise the war bond icon and war bond price are shown,
        // even when both prices are 0.
        if (goldPrice > 0)
        {
            PriceIcon.spriteId = PriceIcon.GetSpriteIdByName("icon_gold");
            PriceText.text = goldPrice.ToString();
        }
        else
        {
            PriceIcon.spriteId = PriceIcon.GetSpriteIdByName("icon_warbond");
            PriceText.text = warBondPrice.ToString();
        }
        base.OpenPopup();
        Managers.Tutorial.SendEvent("confirmPopup", "1");
    }

    public void YesTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        ClosePopup();
        _controller.BuyAgain();
    }

    public void NoTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        ClosePopup();
    }
    #endregion
}
