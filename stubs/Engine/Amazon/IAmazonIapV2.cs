// Stand-in for Amazon In-App Purchasing v2: the calls and listeners the game uses.
using System;

namespace com.amazon.device.iap.cpt
{
    public interface IAmazonIapV2
    {
        /// <summary>
        /// Returns void here, while Amazon's call returns a RequestOutput holding the request id.
        /// </summary>
        void GetProductData(SkusInput skusInput);
        void Purchase(SkuInput skuInput);

        void AddGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate);
        void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate);
        void AddGetUserDataResponseListener(Action<GetUserDataResponse> responseDelegate);
        void RemoveGetUserDataResponseListener(Action<GetUserDataResponse> responseDelegate);
        void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> responseDelegate);
        void RemoveGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> responseDelegate);
        void AddPurchaseResponseListener(Action<PurchaseResponse> responseDelegate);
        void RemovePurchaseResponseListener(Action<PurchaseResponse> responseDelegate);
    }
}
