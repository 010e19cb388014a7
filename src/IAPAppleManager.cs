/*
 * Handles the iOS platform for IAPManager. RefreshItems requests identifiers for "iOS", and
 * MapPurchaseIdentifiers stores them, empties _items and builds an array of their ids. Receipt
 * data is verified through the two-argument overload, which passes it to the service and routes
 * the response to OnReceiptVerified.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/IAP Apple Manager")]
public class IAPAppleManager : IAPManager, IPurchaseManager
{
    private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;

    public bool CanMakePayments
    {
        get
        {
            return true;
        }
    }

    public override void Startup()
    {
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
        // The platform argument is ignored; the service always receives "iOS".
        StartCoroutine(Service.VerifyPurchase("iOS", receiptData, new CallbackVerifyPurchase(OnReceiptVerified))); 
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
        Debug.LogError("Wrong verification for this platform");
    }

    /// <summary>
    /// Only calls the base method, so the behaviour matches IAPManager.OnReceiptVerified.
    /// </summary>
    protected override void OnReceiptVerified(VerifyPurchaseResponse response)
    {
        base.OnReceiptVerified(response);
    }

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("iOS");
    }

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        // Unlike the Amazon and Droid managers, this also rejects an empty list, and in that case
        // leaves both _items and _lastPurchaseIdentifiers unchanged.
        if (identifiers == null || identifiers.Count == 0)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }

        _lastPurchaseIdentifiers = identifiers;
        // After a non-empty mapping, Items is an empty list rather than null.
        _items = new List<WarBondData>();

        // build an array of the ids
        string[] ids = new string[identifiers.Count];
        int counter = 0;
        foreach (ServicePurchaseIdentifierData kvp in identifiers)
        {
            ids[counter] = kvp.Identifier;
            counter++;
        }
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
