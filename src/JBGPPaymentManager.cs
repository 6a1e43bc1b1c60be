/*
 * Handles Google Play purchases through the Android billing plugin singleton. init registers the
 * sellable SKUs, hooks the purchase, consume and setup events, and then starts the store
 * connection. A successful setup requests product details, and only when that also succeeds does
 * isInited become true. Purchase results are consumed where needed and passed on to UIShopDirector
 * and UIQuickPurchaseManager. All members are static, so the only shared state is _isInited and
 * the plugin singleton itself.
 */
using UnityEngine;


public class JBGPPaymentManager : MonoBehaviour
{
	/// <summary>
	/// Google Play's reserved static test product IDs: passing one to purchase returns the matching
	/// canned result instead of buying a real SKU.
	/// </summary>
	public const string ANDROID_TEST_PURCHASED = "android.test.purchased";
	public const string ANDROID_TEST_CANCELED = "android.test.canceled";
	public const string ANDROID_TEST_REFUNDED = "android.test.refunded";
	public const string ANDROID_TEST_ITEM_UNAVAILABLE = "android.test.item_unavailable";
	
	/// <summary>
	/// Must run before purchase or consume. loadStore comes last so the setup handler is already
	/// attached when the connection reports back.
	/// </summary>
	public static void init() 
	{
			
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.copcardpack");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.spycardpack");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.weaponmasterrune");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.armormasterrune");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.namemodifycard");
		
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.gemslv1pack");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.gemslv2pack");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.gemscombinedpack");

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.limitedweaponpack");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.limitedarmorpack");

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.sprintpotionpacksmall");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.sprintpotionpackbig");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.ragepotionpacksmall");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.ragepotionpackbig");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.recoverypotionpacksmall");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.recoverypotionpackbig");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.consumablescombinedpack");

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.coinsx30");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.coinsx160");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.coinsx660");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.armorusecardpack");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.weaponusecardpack");

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.noads");

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.skinmasterrune");
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct ("com.cnrjb2.christmaspack");

				
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;		
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
					
		
		SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore ();
	}
	
	/// <summary>
	/// Only sends the request. The outcome arrives later through OnProductPurchased.
	/// </summary>
	public static void purchase (string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase (SKU);			
	}
	
	public static string GeneratePayloadID ()
	{
		return "abcdef12345";
	}
	
	/// <summary>
	/// Consumes only when the plugin inventory lists the SKU as purchased, so a repeated call for a
	/// SKU that is already consumed does nothing.
	/// </summary>
	public static void consume (string SKU)
	{
		if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (SKU)) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.consume (SKU);
		}
	}
	
	/// <summary>
	/// True only after both billing setup and product details retrieval succeed; nothing in this
	/// class sets it back to false.
	/// </summary>
	public static bool isInited {
		get {return _isInited;}
	}
	
	/// <summary>
	/// Runs for successful purchases. It calls consume for any SKU, subject to the inventory check
	/// there, and then notifies whichever shop UIs currently exist.
	/// </summary>
	static void OnProcessingPurchasedProduct (GooglePurchaseTemplate purchase)
	{
		consume (purchase.SKU);

		if (UIShopDirector.mInstance != null)
		{
			UIShopDirector.PurchasedSuccess(purchase.SKU);		
		}
		
		if(UIQuickPurchaseManager.mInstance != null)
		{
			UIQuickPurchaseManager.PurchasedSuccess(purchase.SKU);
		}
	}
	

	static void OnProcessingConsumeProduct (GooglePurchaseTemplate purchase)
	{
	}
	
	static void verifyLastPurchase ()
	{
	}
	
	// Event Handling
	static void OnProductPurchased (BillingResult result)
	{	
		// The seven SKUs tested here skip this first consume step; every other SKU is consumed at
		// once. Only UnityException is caught, so other exception types reach the caller.
		try {
			string sku = result.purchase.SKU;
			if (sku == JBIAPUtil.armormasterrune || sku == JBIAPUtil.weaponmasterrune || sku== JBIAPUtil.limitedarmorpack || sku == JBIAPUtil.limitedweaponpack || sku == JBIAPUtil.noads || sku == JBIAPUtil.skinmasterrune || sku == JBIAPUtil.christmaspack ) {
				//this is restored purchase no need to consume 
				
			
			} else {
				consume (sku);
			}
			
			
		} catch (UnityException ex) {
			Debug.Log ("@@@@ exception:" + ex);
		}
		
		
		// On failure, a SKU from the same seven whose purchase state is still PURCHASED is
		// reported as restored, and fail notices follow anyway. For example, a failed result for
		// noads with state PURCHASED produces RestoreSuccess(noads) and then PurchasedFail(noads).
		if (result.isSuccess) {
			OnProcessingPurchasedProduct (result.purchase);

		} else {
			string sku = result.purchase.SKU;
			if (sku == JBIAPUtil.armormasterrune || sku == JBIAPUtil.weaponmasterrune || sku== JBIAPUtil.limitedarmorpack || sku == JBIAPUtil.limitedweaponpack || sku == JBIAPUtil.noads
				     || sku == JBIAPUtil.skinmasterrune || sku == JBIAPUtil.christmaspack)
			{
				// restore
				if(result.purchase.state == GooglePurchaseState.PURCHASED)
				{
					// Unlike the fail calls below, this static call is made without checking
					// UIShopDirector.mInstance.
					UIShopDirector.RestoreSuccess(result.purchase.SKU);
				}
			}
			if (UIShopDirector.mInstance != null)
			{
				UIShopDirector.PurchasedFail(result.purchase.SKU);
			}
			
			if(UIQuickPurchaseManager.mInstance != null)
			{
				UIQuickPurchaseManager.PurchasedFail(result.purchase.SKU);
			}
		}

	
	}
	
	/// <summary>
	/// Consume results are passed on only when the plugin reports success.
	/// </summary>
	static void OnProductConsumed (BillingResult result)
	{		
		if (result.isSuccess) {
			OnProcessingConsumeProduct (result.purchase);
		}
	}
	
	static void OnBillingConnected (BillingResult result)
	{
		// Detaches itself first, so a second setup event cannot request product details again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if (result.isSuccess) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised; 	
		}
	}	
	
	static void OnRetrieveProductsFinised (BillingResult result)
	{		
		// Also detaches before it checks the result, so a failed retrieval leaves isInited false.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if (result.isSuccess) {
			_isInited = true;
		}
	}
	
	private static bool _isInited = false;


}
