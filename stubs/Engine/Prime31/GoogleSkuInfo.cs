// Stand-in for Prime31's Google sku record: holds the product id and its price text.
public class GoogleSkuInfo
{
    public string productId { get; set; }
    public string price { get; set; }

    public override string ToString()
    {
        return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
    }
}
