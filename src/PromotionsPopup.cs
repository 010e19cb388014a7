/// <summary>
/// Popup holding the promotions flyout. Currency offers are app-store bundles; the others are
/// bought from the game's store.
/// </summary>
public class PromotionsPopup : Popup
{
    public void PurchaseCurrency(ServiceStoreItemData data)
    {
        if (!string.IsNullOrEmpty(data.Bundle))
        {
            Managers.IAP.Purchase(data.Bundle);
        }
        else
        {
            Managers.Store.BuyStoreItem(data);
        }
    }
}
