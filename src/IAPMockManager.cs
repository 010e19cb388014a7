/*
 * Simulates purchases without a store. MapPurchaseIdentifiers builds _items directly from the
 * service's identifiers, requested under the iOS platform, and takes prices from a fixed table.
 * Purchase broadcasts success for any identifier found in _items. Nothing is verified and no
 * transaction is ever marked pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/IAP Mock Manager")]
public class IAPMockManager : IAPManager, IPurchaseManager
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
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public void Purchase(string identifier)
    {
        Debug.Log("attempting fake purchase");

        Hashtable iap = new Hashtable();

        WarBondData _product = null;
        // Iterates _items with no null check, so the identifiers must have been mapped before
        // Purchase is called.
        foreach (WarBondData item in _items)
        {
            if (item.ProductID == identifier)
            {
                _product = item;
                break;
            }
        }

        if (_product == null)
        {
            // Unlike the other managers, this failure broadcast carries no message string.
            Messenger.Broadcast("IAP_PURCHASE_FAILED");
            return;
        }

        // Success involves no verification, no analytics and no pending flag.
        Messenger.Broadcast("IAP_PURCHASE_SUCCESS");
    }

    protected override void VerifyPurchase(string platform, string receiptData)
    {

    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {

    }

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("iOS");
    }

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        if (identifiers == null)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }

        // Identifiers missing from this table get a cost of "$0.00".
        Dictionary<string, string> productIDs = new Dictionary<string, string>();
        productIDs.Add("com.priletia.tyrant.t5", "$4.99");
        productIDs.Add("com.priletia.tyrant.t10", "$9.99");
        productIDs.Add("com.priletia.tyrant.t20", "$19.99");
        productIDs.Add("com.priletia.tyrant.t50", "$49.99");
        productIDs.Add("com.priletia.tyrant.t60", "$99.99");
        productIDs.Add("com.priletia.tyrant.t70", "$199.99");

        _items = new List<WarBondData>();

        // Every identifier is added in the order received, whatever its Warbonds value; the store
        // managers instead drop non-positive amounts and sort by amount.
        foreach (ServicePurchaseIdentifierData identifier in identifiers)
        {
            Debug.Log("identifier: " + identifier.Identifier + ", " + identifier.Warbonds);
            WarBondData warBondItem = new WarBondData();
            warBondItem.ProductID = identifier.Identifier;
            warBondItem.WarBondAmount = identifier.Warbonds;
            warBondItem.WarBondIcon = identifier.Icon;
            warBondItem.Discount = identifier.Discount;
            warBondItem.SpecialIcon = identifier.SpecialIcon;
            warBondItem.Hidden = identifier.Hidden;
            warBondItem.EndTime = identifier.EndTime;
            string cost = "$0.00";
            if (productIDs.ContainsKey(identifier.Identifier))
            {
                cost = productIDs[identifier.Identifier];
            }

            warBondItem.WarBondCost = cost;
            _items.Add(warBondItem);
        }

        Messenger.Broadcast("IAP_ITEMS_UPDATED");
    }


    // IPurchaseManager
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
    // IPurchaseManager

}
