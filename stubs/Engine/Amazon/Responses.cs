// Stand-in for Amazon In-App Purchasing v2: the responses given to the listeners and the data they carry.
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public class GetProductDataResponse
    {
        public string Status { get; set; }
        public Dictionary<string, ProductData> ProductDataMap { get; set; }
        public List<string> UnavailableSkus { get; set; }
    }

    public class ProductData
    {
        public string Sku { get; set; }
        public string Price { get; set; }
    }

    public class GetUserDataResponse
    {
        public string Status { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
    }

    /// <summary>
    /// Only Status here, while Amazon's response also carries the receipts, HasMore and the user
    /// data.
    /// </summary>
    public class GetPurchaseUpdatesResponse
    {
        public string Status { get; set; }
    }

    public class PurchaseResponse
    {
        public string Status { get; set; }
        public PurchaseReceipt PurchaseReceipt { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
    }

    public class PurchaseReceipt
    {
        public string ReceiptId { get; set; }
        public string Sku { get; set; }
    }

    public class AmazonUserData
    {
        public string UserId { get; set; }
    }
}
