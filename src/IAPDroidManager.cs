/*
 * Sells in-app purchases through Prime31's GoogleIAB plugin for Google Play. Startup picks a key
 * based on AppInfo.DevMode and initialises billing. When billingSupportedEvent fires, RefreshItems
 * fetches identifiers from the service and queries the Play inventory, and
 * queryInventorySucceededEvent builds the sorted _items list. A purchase runs from Purchase
 * through purchaseCompleteAwaitingVerificationEvent, which sends the data and signature to the
 * service, and purchaseSucceededEvent, which consumes the product. Purchases left unconsumed are
 * verified and consumed during each inventory query.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

[AddComponentMenu("Tyrant/Managers/IAP Droid Manager")]
public class IAPDroidManager : IAPManager, IPurchaseManager
{
    /// <summary>
    /// purchaseFailedEvent compares error text against this exactly, so it must match the plugin's
    /// message character for character.
    /// </summary>
    private const string TASK_AFFINITY_ERROR = "Null data in IAB result (response: -1002:Bad response received)";

    /// <summary>
    /// Public so they can be set on the component; Startup chooses between the two.
    /// </summary>
    public string PublicDevPortalKey;
    public string PublicPortalKey;
    /// <summary>
    /// Kept so Reset can re-initialise with the same key Startup used.
    /// </summary>
    private string key;
    private List<GoogleSkuInfo> _products;
    private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;
    private string _lastPurchasedProductID;

    public bool CanMakePayments
    {
        get
        {
            return true;
        }
    }

    public override void Startup()
    {
        key = PublicPortalKey;
        // For example, with DevMode true the dev key is used and plugin logging is switched on;
        // otherwise the production key is used and logging is off.
        if(AppInfo.DevMode) {
            key = PublicDevPortalKey;
        }
        
        Debug.Log("Google IAB starting...");
        GoogleIAB.enableLogging(AppInfo.DevMode);
        GoogleIAB.init(key);
        Debug.Log("Google IAB started");
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        Debug.Log("Google IAB shutting down...");
        GoogleIAB.unbindService();
        Debug.Log("Google IAB shutdown...");
        _status = TManagerStatus.Shutdown;
    }

    public void Purchase(string identifier)
    {
        if (_products != null && _products.Count > 0)
        {
            Debug.Log("preparing to purchase product: " + identifier);
            // Cleared by purchaseSucceededEvent, purchaseFailedEvent or Reset.
            _isTransactionPending = true;
            _lastPurchasedProductID = identifier;
            GoogleIAB.purchaseProduct(identifier);
            // The analytics sale starts here with quantity 1 and finishes in OnReceiptVerified or
            // purchaseFailedEvent.
            Managers.Analytics.StartSale(identifier, 1);
        }
        else
        {
            Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "No products found.");
        }
    }

    protected override void VerifyPurchase(string platform, string receiptData)
    {
        Debug.LogError("Wrong verification for this platform");
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
        // The platform argument is ignored; the service always receives "Droid".
        StartCoroutine(Service.VerifyPurchase("Droid", receiptData, signature, new CallbackVerifyPurchase(OnReceiptVerified))); 
    }

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("Droid");
    }

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        if (identifiers == null)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }

        Debug.Log("total purchase identifiers received: " + identifiers.Count);
        _lastPurchaseIdentifiers = identifiers;
        // _items stays empty until queryInventorySucceededEvent rebuilds it.
        _items = new List<WarBondData>();

        // build an array of the ids to query for
        string[] ids = new string[identifiers.Count];
        int counter = 0;
        foreach (ServicePurchaseIdentifierData kvp in identifiers)
        {
            ids[counter] = kvp.Identifier;
            counter++;
        }

        Debug.Log("querying google play inventory for identifiers");
        // ids is in the same order as identifiers.
        GoogleIAB.queryInventory(ids);
    }

    private void OnEnable()
    {
        // Listen to billing events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    private void OnDisable()
    {
        // Clean up event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    private void billingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");
        // Items are requested only after billing is confirmed; Startup by itself does not fetch
        // them.
        RefreshItems();
        Messenger.Broadcast("IAP_INITIALIZED");
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(skus);
        // Every returned SKU is kept in _products, including ones with no service identifier, so
        // Purchase only checks that the list is not empty.
        _products = skus;
        _items = new List<WarBondData>();

        if (_lastPurchaseIdentifiers == null)
        {
            Debug.LogWarning("no service purchase identifiers found");
            return;
        }

        foreach (GoogleSkuInfo sku in skus)
        {
            Debug.Log("mapping sku: " + sku.ToString() + "\n");

            WarBondData warBondItem = new WarBondData();
            warBondItem.ProductID = sku.productId;
            warBondItem.WarBondCost = sku.price;

            int warBondAmount = 0;
            // The loop has no break, so the last matching identifier wins; unlike the Amazon
            // manager, EndTime is copied as well.
            foreach (ServicePurchaseIdentifierData identifier in _lastPurchaseIdentifiers)
            {
                if (identifier.Identifier == sku.productId)
                {
                    warBondAmount = identifier.Warbonds;
                    warBondItem.WarBondIcon = identifier.Icon;
                    warBondItem.Discount = identifier.Discount;
                    warBondItem.SpecialIcon = identifier.SpecialIcon;
                    warBondItem.Hidden = identifier.Hidden;
                    warBondItem.EndTime = identifier.EndTime;
                }
            }

            // SKUs with no match, or with Warbonds of zero or less, are left out of _items.
            if (warBondAmount > 0)
            {
                warBondItem.WarBondAmount = warBondAmount;
                _items.Add(warBondItem);
            }
            else
            {
                Debug.Log("no matching sku found for: " + warBondItem.ProductID);
            }
        }

        _items.Sort(
            delegate (WarBondData x, WarBondData y)
            {
                return x.WarBondAmount.CompareTo(y.WarBondAmount);
            }
        );


        // if the player crashed or closed the app during a purchase they would get their money charged 
        // but not receive the gold. Lets make sure the storeKit is always empty on purchase availability
        if (purchases.Count > 0)
        {
            Debug.Log("sku's to consume found");
            string[] ids = new string[purchases.Count];
            int counter = 0;
            foreach (GooglePurchase purchase in purchases)
            {
                Debug.Log("consuming sku: " + purchase.productId);
                ids[counter] = purchase.productId;
                // Each leftover purchase is sent for verification, and consumeProducts below is
                // called right after these coroutines start rather than after they finish.
                VerifyPurchase("Droid", purchase.originalJson, purchase.signature);
                counter++;
            }

            // ids matches purchases in both length and order.
            GoogleIAB.consumeProducts(ids);
        }
        
        Messenger.Broadcast("IAP_ITEMS_UPDATED");
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
        // Listeners get the update signal on failure too, and see _items as MapPurchaseIdentifiers
        // left it, which is empty.
        Messenger.Broadcast("IAP_ITEMS_UPDATED");
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
        // The verification response goes to OnReceiptVerified, which broadcasts success or failure
        // and finishes the analytics sale.
        VerifyPurchase("Droid", purchaseData, signature);
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        _isTransactionPending = false;
        // Consuming the product lets Google Play sell the same product again.
        GoogleIAB.consumeProduct(purchase.productId);
    }

    private void purchaseFailedEvent(string error)
    {
        Debug.Log("purchaseFailedEvent: " + error);
        _isTransactionPending = false;

        // EDGE CASE: Google android overview of a possibly know to us error as documented https://developer.android.com/google/play/billing/billing_reference.html
        if (error == TASK_AFFINITY_ERROR)
        {
            // For this error, billing is unbound and re-initialised through Reset, and success is
            // broadcast instead of failure; no failed sale is recorded.
            Reset();
            Messenger.Broadcast("IAP_PURCHASE_SUCCESS");
        }
        else
        {
            Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", error);
            Managers.Analytics.FinishSaleFailed(error);
        }
    }

    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    public override void Reset()
    {
        // base.Reset already clears _isTransactionPending; the later assignment clears it again
        // after re-initialisation.
        base.Reset();
        GoogleIAB.unbindService();
        GoogleIAB.init(key);
        _isTransactionPending = false;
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
