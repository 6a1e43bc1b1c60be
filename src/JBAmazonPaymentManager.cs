using UnityEngine;
using com.amazon.device.iap.cpt;

public class JBAmazonPaymentManager : MonoBehaviour {


    public static JBAmazonPaymentManager mInstance;
    // Reference to the IIapService interface. Implemented automatically by Amazon's IAP framework.
    IAmazonIapV2 iapService;

    void Awake()
    {
        mInstance = this;
    }


    // Use this for initialization
    void Start () 
    {
        // Create a reference to the IIapService plugin offered by Amazon's IAP framework.
        // This automatically initlializes an instance of the AmazonIapV2Impl class.
        iapService = AmazonIapV2Impl.Instance;

        // Associate the GetUserDataEventHandler function with the user data response event from
        // the Amazon In App Purchasing Plugin. This essentially says that the GetUserDataEventHandler method 
        // should be called whenever a user data response event is received through the AmazonIapv2 framework.
        iapService.AddGetUserDataResponseListener(GetUserDataEventHandler);

        // Repeat the steps above for the purchase and product data response events.
        iapService.AddPurchaseResponseListener(PurchaseEventHandler);


        iapService.AddGetProductDataResponseListener(ProductDataEventHandler);
    }

    ////////////////////////////////////CLEANUP///////////////////////////

	// Remove all event handler subscriptions if the app is no longer active.
	void OnDisable()
    {
        iapService.RemoveGetUserDataResponseListener(GetUserDataEventHandler);
        iapService.RemovePurchaseResponseListener(PurchaseEventHandler);
        iapService.RemoveGetProductDataResponseListener(ProductDataEventHandler);   
    }

	// Update is called once per frame
	void Update ()
	{

    }

  
    public void GetUserData()
    {
        if (iapService == null)
        {
            iapService = AmazonIapV2Impl.Instance;
        }
        //Call GetUserData on the IIapService interface.
        iapService.GetUserData();
    }

    public void Purchase(string tsku)
    {
        if (iapService == null)
        {
            iapService = AmazonIapV2Impl.Instance;
        }

        SkuInput skuInput = new SkuInput();
        skuInput.Sku = tsku;
        iapService.Purchase(skuInput);
    }

    public void GetProductData()
    {
        //Set up the skus and the types associated with them.
        SkusInput productInput = new SkusInput();
        System.Collections.Generic.List<string> productSkus = new System.Collections.Generic.List<string>();
        productSkus.Add("com.cnrjb2.coinsx30");

        productInput.Skus = productSkus;

        //Call GetProductData on the IAPService interface.
        iapService.GetProductData(productInput);
    }

    ////////////////////////////////////EVENT HANDLERS/////////////////////

    //This is the event handler that processes the response from the GetUserData call.
    
    private void GetUserDataEventHandler(GetUserDataResponse args)
    {
    }

    private void PurchaseEventHandler(PurchaseResponse args)
    {
	    string status = args.Status;

        if (status == "SUCCESSFUL")
        {
            string sku = args.PurchaseReceipt.Sku;

            if (UIShopDirector.mInstance != null)
            {
                UIShopDirector.PurchasedSuccess(sku);
            }

            if (UIQuickPurchaseManager.mInstance != null)
            {
                UIQuickPurchaseManager.PurchasedSuccess(sku);
            }
        }

        //Alternative Flows/Fault Tolerance
        else if (status == "ALREADY_PURCHASED")
        {
            try
            {
                string sku = args.PurchaseReceipt.Sku;
                UIShopDirector.RestoreSuccess(sku);
            }
            catch (UnityException)
            {
            }

        }
        else
        {
            if (UIShopDirector.mInstance != null)
            {
                UIShopDirector.PurchasedFail(string.Empty);
            }

            if (UIQuickPurchaseManager.mInstance != null)
            {
                UIQuickPurchaseManager.PurchasedFail(string.Empty);
            }

        }
	}

    //This is the call back that processes the product response from the API.
    private void ProductDataEventHandler(GetProductDataResponse args)
    {
          string requestId = args.RequestId;

		    System.Collections.Generic.Dictionary<string, ProductData> productData = args.ProductDataMap;
            System.Collections.Generic.List<string> unavailableSkus = args.UnavailableSkus;
            string status = args.Status;
            //Access the dictonary using the sku and read the Title, Description, and Price.
            string p_sku = productData["sku"].Sku;
            string p_producttype = productData["sku"].ProductType;
            string p_price = productData["sku"].Price;
            string p_title = productData["sku"].Title;
            string p_description = productData["sku"].Description;
            string p_urlpic = productData["sku"].SmallIconUrl;
	}
}
