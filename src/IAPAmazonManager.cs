/*
 * Sells in-app purchases through the Amazon IAP plugin. RefreshItems fetches the game's purchase
 * identifiers from the service, MapPurchaseIdentifiers sends their SKUs to Amazon, and
 * onGetProductData joins Amazon's prices with the service data into the sorted _items list.
 * Purchase sends one SKU to Amazon, and onPurchase hands the receipt to the four-argument
 * VerifyPurchase, whose response goes to the base class's OnReceiptVerified. Plugin listeners are
 * added in OnEnable and removed in OnDisable, so responses are handled only while the component is
 * enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

[AddComponentMenu("Tyrant/Managers/IAP Amazon Manager")]
public class IAPAmazonManager : IAPManager, IPurchaseManager
{
    private string amazonUserID;
    /// <summary>
    /// Amazon's product map, keyed by SKU; it is null until the first successful product-data
    /// response, and Purchase refuses to run while it is null or empty.
    /// </summary>
    private Dictionary<string, com.amazon.device.iap.cpt.ProductData> _products;
    /// <summary>
    /// Kept from MapPurchaseIdentifiers so the later product-data callback can look up warbond
    /// amounts and display fields for each SKU.
    /// </summary>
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
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public void Purchase(string identifier)
    {
        if (_products != null && _products.Count > 0)
        {
            Debug.Log("preparing to purchase product: " + identifier);
            // onPurchase clears this on both success and failure.
            _isTransactionPending = true;
            _lastPurchasedProductID = identifier;

            com.amazon.device.iap.cpt.SkuInput skuInput = new com.amazon.device.iap.cpt.SkuInput();
            skuInput.Sku = identifier;
            com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.Purchase(skuInput);
        }
        else
        {
            Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "No products found.");
        }
    }

    /// <summary>
    /// Neither this overload nor the next one does anything; Amazon receipts go through the
    /// four-argument overload below.
    /// </summary>
    protected override void VerifyPurchase(string platform, string receiptData)
    {
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
    }

    protected void VerifyPurchase(string platform, string sku, string token, string signature)
    {
        // Arguments reach the service in the order SKU, receipt id, user id, as onPurchase passes
        // them.
        StartCoroutine(Service.VerifyPurchase(platform, sku, token, signature, new CallbackVerifyPurchase(OnReceiptVerified)));
    }
    

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("Amazon");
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
        // _items is emptied here, so it holds nothing until Amazon's product data comes back.
        _items = new List<WarBondData>();


        com.amazon.device.iap.cpt.SkusInput skusInput = new com.amazon.device.iap.cpt.SkusInput();
        skusInput.Skus = new List<string>();
        foreach (ServicePurchaseIdentifierData identifier in identifiers)
        {
            skusInput.Skus.Add(identifier.Identifier);
        }

        Debug.Log("querying amazon inventory for identifiers");
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.GetProductData(skusInput);
    }

    private void OnEnable()
    {
        Debug.Log("IAPAmazon OnEnable");
        com.amazon.device.iap.cpt.IAmazonIapV2 _amazonIap = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
        _amazonIap.AddGetProductDataResponseListener(onGetProductData);
        _amazonIap.AddGetUserDataResponseListener(onGetUserData);
        _amazonIap.AddGetPurchaseUpdatesResponseListener(onGetPurchaseUpdates);
        _amazonIap.AddPurchaseResponseListener(onPurchase);
    }

    private void OnDisable()
    {
        Debug.Log("IAPAmazon OnDisable");
        com.amazon.device.iap.cpt.IAmazonIapV2 _amazonIap = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
        _amazonIap.RemoveGetProductDataResponseListener(onGetProductData);
        _amazonIap.RemoveGetUserDataResponseListener(onGetUserData);
        _amazonIap.RemoveGetPurchaseUpdatesResponseListener(onGetPurchaseUpdates);
        _amazonIap.RemovePurchaseResponseListener(onPurchase);
    }

    private void onGetProductData(com.amazon.device.iap.cpt.GetProductDataResponse response)
    {
        // On FAILED this returns before touching _products or _items and sends no
        // IAP_ITEMS_UPDATED.
        if (response.Status == "FAILED")
        {
            Debug.Log("getProductData Failed");
            return;
        }
    
        Debug.Log("getProductData - unavailable skus: " + response.UnavailableSkus.Count + ", available items: " + response.ProductDataMap.Count);

        // _products is set before the identifier check, so Purchase is allowed even when the
        // mapping below returns early.
        _products = response.ProductDataMap;
        _items = new List<WarBondData>();

        if (_lastPurchaseIdentifiers == null)
        {
            Debug.LogWarning("no service purchase identifiers found");
            return;
        }

        // Only SKUs in ProductDataMap are mapped; those Amazon lists as unavailable never reach
        // _items.
        foreach (KeyValuePair<string, com.amazon.device.iap.cpt.ProductData> product in _products)
        {
            Debug.Log("mapping sku: " + product.Key + "\n");

            WarBondData warBondItem = new WarBondData();
            warBondItem.ProductID = product.Value.Sku;
            warBondItem.WarBondCost = product.Value.Price;

            int warBondAmount = 0;
            // The loop does not break, so if two identifiers share a SKU the last one wins.
            foreach (ServicePurchaseIdentifierData identifier in _lastPurchaseIdentifiers)
            {
                if (warBondItem.ProductID == identifier.Identifier)
                {
                    warBondAmount = identifier.Warbonds;
                    warBondItem.WarBondIcon = identifier.Icon;
                    warBondItem.Discount = identifier.Discount;
                    warBondItem.SpecialIcon = identifier.SpecialIcon;
                    warBondItem.Hidden = identifier.Hidden;
                }
            }



            // A SKU with no matching identifier, or with Warbonds of zero or less, is logged and
            // left out of _items.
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

        // Sorts ascending by warbond amount, e.g. amounts 500, 50, 100 become 50, 100, 500.
        _items.Sort(
            delegate(WarBondData x, WarBondData y)
            {
                return x.WarBondAmount.CompareTo(y.WarBondAmount);
            }
        );

        Messenger.Broadcast("IAP_ITEMS_UPDATED");
    }

    private void onGetUserData(com.amazon.device.iap.cpt.GetUserDataResponse response)
    {
        Debug.Log("getUserData " + response.Status);
        amazonUserID = response.AmazonUserData.UserId;
    }

    private void onGetPurchaseUpdates(com.amazon.device.iap.cpt.GetPurchaseUpdatesResponse response)
    {
        Debug.Log("getPurchaseUpdates " + response.Status);
    }

    private void onPurchase(com.amazon.device.iap.cpt.PurchaseResponse response)
    {
        // Cleared before the status check, so a failed purchase also ends the pending state.
        _isTransactionPending = false;

        if (response.Status == "FAILED")
        {
            Debug.Log("purchase Failed");
            Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "amazon purchase failed");
            return;
        }

        Debug.Log("purchase Successful - receipt id: " + response.PurchaseReceipt.ReceiptId);
        // The receipt's SKU, the receipt id and the user id fill the sku, token and signature
        // parameters of the four-argument overload.
        VerifyPurchase("Amazon", response.PurchaseReceipt.Sku, response.PurchaseReceipt.ReceiptId, response.AmazonUserData.UserId);
    }


    /// <summary>
    /// These explicit interface members forward to the public members inherited from IAPManager.
    /// </summary>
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
