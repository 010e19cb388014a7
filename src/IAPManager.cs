/*
 * Base class for the platform purchase managers. It holds the item list and the
 * pending-transaction flag and runs the shared steps: fetching purchase identifiers from the
 * service, passing them to the subclass's MapPurchaseIdentifiers, and turning a verification
 * response into a broadcast plus analytics events. Each subclass supplies the mapping and the
 * VerifyPurchase overload its store needs.
 */
using System.Collections.Generic;
using UnityEngine;
 
public abstract class IAPManager : GameManager
{
    /// <summary>
    /// Null until a subclass sets it; getBundleCost allows for that.
    /// </summary>
    protected List<WarBondData> _items;
    protected bool _isTransactionPending;

    public List<WarBondData> Items { get { return _items; } }
    public bool IsTransactionPending { get { return _isTransactionPending; } }


    protected abstract void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers);

    protected abstract void VerifyPurchase(string platform, string receiptData);
    protected abstract void VerifyPurchase(string platform, string receiptData, string signature);



    protected virtual void GetPurchaseIdentifiers(string platform)
    {
        Debug.Log("Getting purchase identifiers");
        StartCoroutine(Service.GetPurchaseIdentifiers(platform, new CallbackGetPurchaseIdentifiers(OnPurchaseIdentifiersRetrieved)));
    }

    protected virtual void OnPurchaseIdentifiersRetrieved(GetPurchaseIdentifiersResponse response)
    {
        // On failure MapPurchaseIdentifiers is not called, so _items keeps its earlier contents.
        if (response.Response.Result)
        {
            MapPurchaseIdentifiers(response.Identifiers);
        }
        else
        {
            Debug.Log("failed to retrieve purchase identifiers: " + response.Response.ResultMessage);
        }
    }

    protected virtual void OnReceiptVerified(VerifyPurchaseResponse response)
    {
        if (response.Response.Result)
        {
            Messenger.Broadcast("IAP_PURCHASE_SUCCESS");


            Managers.Analytics.SendPaymentEvent(response.gross_amount, response.currency_code);
            Managers.Analytics.SendSimpleAdXEvent(response.product_id, response.quantity_purchased, string.Empty);

            // On Amazon builds the sale-finish event is skipped; the payment and AdX events are
            // still sent.
            if (!AppInfo.IsAmazonBuild)
            {
                Managers.Analytics.FinishSaleSuccess(response.transaction_id, response.purchase_type, response.hc, response.sc, response.sc2);
            }
        }
        else
        {
            Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", response.Response.ResultMessage);
            Managers.Analytics.FinishSaleFailed(response.Response.ResultMessage);
        }
    }


    public virtual void Reset()
    {
        _isTransactionPending = false;
    }

    // IPurchaseManager
    public string getBundleCost(string bundle_id)
    {
        if (Items != null)
        {
            foreach (WarBondData item in Items)
            {
                if (item.ProductID == bundle_id)
                {
                    return item.WarBondCost;
                }
            }
        }
        return string.Empty;
    }
    // IPurchaseManager
}
