// Stand-in for Amazon In-App Purchasing v2: there is no Amazon store, so it answers unpaid. A product data
// request fails with every sku unavailable and a purchase fails, with no receipt.
using System;
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public class AmazonIapV2Impl : IAmazonIapV2
    {
        private static AmazonIapV2Impl instance;

        private Action<GetProductDataResponse> productDataListeners;
        private Action<GetUserDataResponse> userDataListeners;
        private Action<GetPurchaseUpdatesResponse> purchaseUpdatesListeners;
        private Action<PurchaseResponse> purchaseListeners;

        public static IAmazonIapV2 Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AmazonIapV2Impl();
                }
                return instance;
            }
        }

        /// <summary>
        /// The store is not there: the request fails and every asked sku is unavailable.
        /// </summary>
        public void GetProductData(SkusInput skusInput)
        {
            GetProductDataResponse response = new GetProductDataResponse();
            response.Status = "FAILED";
            response.ProductDataMap = new Dictionary<string, ProductData>();
            response.UnavailableSkus = skusInput.Skus != null ? new List<string>(skusInput.Skus) : new List<string>();
            if (productDataListeners != null)
            {
                productDataListeners(response);
            }
        }

        /// <summary>
        /// The store is not there: the purchase fails, with no receipt and no user.
        /// </summary>
        public void Purchase(SkuInput skuInput)
        {
            PurchaseResponse response = new PurchaseResponse();
            response.Status = "FAILED";
            if (purchaseListeners != null)
            {
                purchaseListeners(response);
            }
        }

        public void AddGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate)
        {
            productDataListeners += responseDelegate;
        }

        public void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate)
        {
            productDataListeners -= responseDelegate;
        }

        public void AddGetUserDataResponseListener(Action<GetUserDataResponse> responseDelegate)
        {
            userDataListeners += responseDelegate;
        }

        public void RemoveGetUserDataResponseListener(Action<GetUserDataResponse> responseDelegate)
        {
            userDataListeners -= responseDelegate;
        }

        public void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> responseDelegate)
        {
            purchaseUpdatesListeners += responseDelegate;
        }

        public void RemoveGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> responseDelegate)
        {
            purchaseUpdatesListeners -= responseDelegate;
        }

        public void AddPurchaseResponseListener(Action<PurchaseResponse> responseDelegate)
        {
            purchaseListeners += responseDelegate;
        }

        public void RemovePurchaseResponseListener(Action<PurchaseResponse> responseDelegate)
        {
            purchaseListeners -= responseDelegate;
        }
    }
}
