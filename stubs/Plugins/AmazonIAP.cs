// Stand-in for the Amazon In-App Purchasing plug-in (com.amazon.device.iap.cpt): user data and product data requests answer
// SUCCESSFUL (every requested SKU listed, with no title or price known), and the store takes no payment: every purchase
// answers FAILED with no receipt. Answers reach the listeners the game added on a later frame; Respond delivers a response
// to them, as the plug-in's native callback does.
using System;
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public delegate void GetUserDataResponseDelegate(GetUserDataResponse response);
    public delegate void PurchaseResponseDelegate(PurchaseResponse response);
    public delegate void GetProductDataResponseDelegate(GetProductDataResponse response);

    public class SkuInput { public string Sku { get; set; } }
    public class SkusInput { public List<string> Skus { get; set; } }

    public class GetUserDataResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
    }

    public class PurchaseReceipt { public string Sku { get; set; } }

    public class PurchaseResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public PurchaseReceipt PurchaseReceipt { get; set; }
    }

    public class ProductData
    {
        public string Sku { get; set; }
        public string ProductType { get; set; }
        public string Price { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string SmallIconUrl { get; set; }
    }

    public class GetProductDataResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public Dictionary<string, ProductData> ProductDataMap { get; set; }
        public List<string> UnavailableSkus { get; set; }
    }

    public interface IAmazonIapV2
    {
        void GetUserData();
        void Purchase(SkuInput skuInput);
        void GetProductData(SkusInput skusInput);
        void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
        void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
    }

    public class AmazonIapV2Impl : IAmazonIapV2
    {
        static AmazonIapV2Impl instance;
        public static IAmazonIapV2 Instance { get { return instance ?? (instance = new AmazonIapV2Impl()); } }

        GetUserDataResponseDelegate userDataListeners;
        PurchaseResponseDelegate purchaseListeners;
        GetProductDataResponseDelegate productDataListeners;

        static string NewRequestId() { return Guid.NewGuid().ToString(); }

        public void GetUserData()
        {
            GetUserDataResponse response = new GetUserDataResponse { RequestId = NewRequestId(), Status = "SUCCESSFUL" };
            PluginCalls.Later(() => Respond(response));
        }

        /// <summary>
        /// skuInput is never read, so the FAILED response says nothing of which item was asked for;
        /// the plug-in starts the Amazon purchase flow for that SKU.
        /// </summary>
        public void Purchase(SkuInput skuInput)
        {
            PurchaseResponse response = new PurchaseResponse { RequestId = NewRequestId(), Status = "FAILED" };
            PluginCalls.Later(() => Respond(response));
        }

        public void GetProductData(SkusInput skusInput)
        {
            GetProductDataResponse response = new GetProductDataResponse
            {
                RequestId = NewRequestId(), Status = "SUCCESSFUL",
                ProductDataMap = new Dictionary<string, ProductData>(), UnavailableSkus = new List<string>()
            };
            // UnavailableSkus stays empty, so an SKU the store does not sell still comes back as
            // available; the Amazon service lists unknown SKUs there instead.
            foreach (string sku in skusInput.Skus) response.ProductDataMap[sku] = new ProductData { Sku = sku };
            PluginCalls.Later(() => Respond(response));
        }

        public void Respond(GetUserDataResponse response) { if (userDataListeners != null) userDataListeners(response); }
        public void Respond(PurchaseResponse response) { if (purchaseListeners != null) purchaseListeners(response); }
        public void Respond(GetProductDataResponse response) { if (productDataListeners != null) productDataListeners(response); }

        public void AddGetUserDataResponseListener(GetUserDataResponseDelegate d) { userDataListeners += d; }
        public void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate d) { userDataListeners -= d; }
        public void AddPurchaseResponseListener(PurchaseResponseDelegate d) { purchaseListeners += d; }
        public void RemovePurchaseResponseListener(PurchaseResponseDelegate d) { purchaseListeners -= d; }
        public void AddGetProductDataResponseListener(GetProductDataResponseDelegate d) { productDataListeners += d; }
        public void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate d) { productDataListeners -= d; }
    }
}
