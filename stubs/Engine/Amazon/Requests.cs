// Stand-in for Amazon In-App Purchasing v2: the inputs of a product data request and of a purchase.
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public class SkusInput
    {
        public List<string> Skus { get; set; }
    }

    public class SkuInput
    {
        public string Sku { get; set; }
    }
}
