// Stand-in for Prime31's Google purchase record: holds the product id, the purchase's original JSON and its
// signature.
public class GooglePurchase
{
    public string productId { get; set; }
    public string originalJson { get; set; }
    public string signature { get; set; }

    public override string ToString()
    {
        return string.Format("<GooglePurchase> productId: {0}", productId);
    }
}
