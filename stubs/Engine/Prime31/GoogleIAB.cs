// Stand-in for Prime31's Google In-App Billing plug-in: there is no Google Play billing service, so it
// answers unpaid. Init reports billing not supported, an inventory query fails, a purchase fails and a
// consume fails; no purchase and no receipt exist. Only a test's own call to
// GoogleIABManager.RaisePurchaseSucceededForTest raises a purchase.
public class GoogleIAB
{
    private const string Unavailable = "Billing service unavailable";

    private static bool loggingEnabled;
    private static string publicKey;

    public static void enableLogging(bool shouldEnable)
    {
        loggingEnabled = shouldEnable;
    }

    public static void init(string key)
    {
        publicKey = key;
        GoogleIABManager.OnBillingNotSupported(Unavailable);
    }

    public static void unbindService()
    {
        publicKey = null;
    }

    public static void queryInventory(string[] skus)
    {
        GoogleIABManager.OnQueryInventoryFailed(Unavailable);
    }

    public static void purchaseProduct(string sku)
    {
        GoogleIABManager.OnPurchaseFailed(Unavailable);
    }

    public static void consumeProduct(string sku)
    {
        GoogleIABManager.OnConsumePurchaseFailed(Unavailable);
    }

    public static void consumeProducts(string[] skus)
    {
        foreach (string sku in skus)
        {
            consumeProduct(sku);
        }
    }
}
