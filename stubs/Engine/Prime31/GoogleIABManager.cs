// Stand-in for Prime31's Google In-App Billing event hub: the billing events the game listens to. GoogleIAB
// raises the failure events; the success events are raised only by a test's own call to
// RaisePurchaseSucceededForTest.
using System;
using System.Collections.Generic;

public class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    /// <summary>
    /// For tests only: raises a completed purchase, first purchaseCompleteAwaitingVerificationEvent with the
    /// purchase's data and signature, then purchaseSucceededEvent. Nothing in the game or the start calls it.
    /// </summary>
    public static void RaisePurchaseSucceededForTest(GooglePurchase purchase)
    {
        if (purchaseCompleteAwaitingVerificationEvent != null)
        {
            purchaseCompleteAwaitingVerificationEvent(purchase.originalJson, purchase.signature);
        }
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(purchase);
        }
    }

    internal static void OnBillingNotSupported(string error)
    {
        if (billingNotSupportedEvent != null)
        {
            billingNotSupportedEvent(error);
        }
    }

    internal static void OnQueryInventoryFailed(string error)
    {
        if (queryInventoryFailedEvent != null)
        {
            queryInventoryFailedEvent(error);
        }
    }

    internal static void OnPurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(error);
        }
    }

    internal static void OnConsumePurchaseFailed(string error)
    {
        if (consumePurchaseFailedEvent != null)
        {
            consumePurchaseFailedEvent(error);
        }
    }
}
