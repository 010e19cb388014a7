/*
 * Handles the Web platform for IAPManager. Startup asks KongJSGameObject for the user's items, and
 * RefreshItems requests identifiers for "Web". Receipts are verified through the two-argument
 * overload, which sends them with KongJSGameObject.userToken to the service.
 * MapPurchaseIdentifiers only checks its input and leaves _items untouched.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/IAP Kong Manager")]
public class IAPKongManager : IAPManager, IPurchaseManager
{
    public bool CanMakePayments
    {
        get
        {
            return true;
        }
    }

    public override void Startup()
    {
        KongJSGameObject.GetUserItems();
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public void Purchase(string identifier)
    {
    }

    protected override void VerifyPurchase(string platform, string receiptData)
    {
        // The platform argument is ignored in favour of "Web", and userToken is read when
        // verification starts.
        StartCoroutine(Service.VerifyPurchaseKong("Web", receiptData, KongJSGameObject.userToken, new CallbackVerifyPurchase(OnReceiptVerified)));
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
        Debug.LogError("Wrong verification for this platform");
    }

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        if (identifiers == null || identifiers.Count == 0)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }
    }

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("Web");
    }


    string IPurchaseManager.getBundleCost(string bundle_id)
    {
        return this.getBundleCost(bundle_id);
    }

    List<WarBondData> IPurchaseManager.Items
    {
        get
        {
            return Items;
        }
    }


    bool IPurchaseManager.IsTransactionPending
    {
        get
        {
            return IsTransactionPending;
        }
    }
}
