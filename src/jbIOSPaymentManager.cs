/*
 * Handles App Store purchases through the iOS StoreKit plugin singleton. init registers product
 * IDs and event handlers once, then loads the store on every call. A completed purchase is not
 * reported directly. It asks the plugin to verify the last receipt, and the verification_response
 * event later decides between success and fail notices for UIShopDirector and
 * UIQuickPurchaseManager. Restores, failures and restore completion are handled straight from the
 * plugin callbacks.
 */
using System;
using UnityEngine;

public class JBIOSPaymentManager
{
	public const string SMALL_PACK = "your.product.id1.here";
	public const string NC_PACK = "your.product.id2.here";
	/// <summary>
	/// Guards registration so that repeated init calls do not add product IDs twice or subscribe
	/// the handlers twice. A double subscription would make each event run its handler more than
	/// once.
	/// </summary>
	private static bool IsInitialized = false;

	// Use this for initialization
	public static void init () {
		if (!IsInitialized) {
			// Registers the same IDs as JBIAPUtil except noads, which is not added here.
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.copcardpack");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.spycardpack");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.weaponmasterrune");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.armormasterrune");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.namemodifycard");
			
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.gemslv1pack");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.gemslv2pack");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.gemscombinedpack");
			
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.limitedweaponpack");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.limitedarmorpack");
			
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.sprintpotionpacksmall");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.sprintpotionpackbig");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.ragepotionpacksmall");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.ragepotionpackbig");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.recoverypotionpacksmall");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.recoverypotionpackbig");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.consumablescombinedpack");
			
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.coinsx30");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.coinsx160");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.coinsx660");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.weaponusecardpack");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.armorusecardpack");
			
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.skinmasterrune");
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId ("com.cnrjb2.christmaspack");
			
			
			ISN_Singleton<IOSInAppPurchaseManager>.instance.addEventListener ("verification_response", onVerificationResponse);
			ISN_Singleton<IOSInAppPurchaseManager>.instance.OnStoreKitInitComplete += OnStoreKitInitComplete;
						
			ISN_Singleton<IOSInAppPurchaseManager>.instance.OnTransactionComplete += OnTransactionComplete;
			ISN_Singleton<IOSInAppPurchaseManager>.instance.OnRestoreComplete += OnRestoreComplete;
			IsInitialized = true;
		}
		
		// Sits outside the guard, so every init call asks the plugin to load the store again.
		ISN_Singleton<IOSInAppPurchaseManager>.instance.loadStore ();
	}
	
	public static void buyItem(string productId)
	{
		ISN_Singleton<IOSInAppPurchaseManager>.instance.buyProduct (productId);
	}
	
	/// <summary>
	/// Results come back only through the plugin events that init subscribes to, so init must have
	/// run first.
	/// </summary>
	public static void RestorePurchases()
	{		
		ISN_Singleton<IOSInAppPurchaseManager>.instance.restorePurchases ();
	}

	private static void UnlockProducts(string productIdentifier)
	{
		switch(productIdentifier) {
			case SMALL_PACK:{
			break;}
			case NC_PACK:{
			break;}
		}
	}
	
	/// <summary>
	/// Purchased only starts receipt verification. Restored calls RestoreSuccess without checking
	/// UIShopDirector.mInstance. Deferred sends no notice at all.
	/// </summary>
	static void OnTransactionComplete(IOSStoreKitResponse response) {	

		switch(response.state) {
		case InAppPurchaseState.Purchased:
			ISN_Singleton<IOSInAppPurchaseManager>.instance.verifyLastPurchase("https://buy.itunes.apple.com/verifyReceipt");


			break;
		case InAppPurchaseState.Restored: 
			UIShopDirector.RestoreSuccess(response.productIdentifier);

			UnlockProducts(response.productIdentifier);
			break;
		case InAppPurchaseState.Deferred:
			break;
		case InAppPurchaseState.Failed:
			
			if (UIShopDirector.mInstance != null)
			{
				UIShopDirector.PurchasedFail(response.productIdentifier);		
			}
			
			if(UIQuickPurchaseManager.mInstance != null)
			{
				UIQuickPurchaseManager.PurchasedFail(response.productIdentifier);
			}

			break;
		}
		
	}

	/// <summary>
	/// Only shows a native message. On failure the title is "Error: " followed by the plugin's
	/// error code, and the description text becomes the message body.
	/// </summary>
	static void OnRestoreComplete(IOSStoreKitRestoreResponce res) {
		
		if(res.IsSucceeded) {
			IOSNativePopUpManager.showMessage("Success", "Restore Compleated");
		} else {
	
			IOSNativePopUpManager.showMessage("Error: " + res.error.code,  res.error.description);
		}
	}
	
	
	/// <summary>
	/// Reached through the verification_response listener added in init. Success needs a status of
	/// 0, the App Store receipt success code, and the product ID appearing in the returned receipt
	/// JSON. For example, status 0 with JSON that lacks the ID still sends fail notices.
	/// </summary>
	static void onVerificationResponse(UnionAssets.FLE.CEvent e) {
		
		IOSStoreKitVerificationResponse response = e.data as IOSStoreKitVerificationResponse;
		
		if(response.status == 0) {
			
			// Contains is a substring test on the raw JSON text, not a parse of the receipt
			// fields.
			if(response.originalJSON.Contains(response.productIdentifier)) 
			{

				if (UIShopDirector.mInstance != null)
				{
					UIShopDirector.PurchasedSuccess(response.productIdentifier);		
				}
				
				if(UIQuickPurchaseManager.mInstance != null)
				{
					UIQuickPurchaseManager.PurchasedSuccess(response.productIdentifier);
				}
				
			} else {
				if (UIShopDirector.mInstance != null)
				{
					UIShopDirector.PurchasedFail(response.productIdentifier);		
				}
				
				if(UIQuickPurchaseManager.mInstance != null)
				{
					UIQuickPurchaseManager.PurchasedFail(response.productIdentifier);
				}
			}
		} else { //If verification failed

			if (UIShopDirector.mInstance != null)
			{
				UIShopDirector.PurchasedFail(response.productIdentifier);		
			}
			
			if(UIQuickPurchaseManager.mInstance != null)
			{
				UIQuickPurchaseManager.PurchasedFail(response.productIdentifier);
			}
		}
	}

	static void OnStoreKitInitComplete (ISN_Result result) {
	}
}
