/*
 * Shows the quick-purchase popups and turns store results into game rewards. Start builds three
 * lookups keyed by each shop item's warehouse tag: bundle id, name and price. A Pop method fills
 * one of three popups from those lookups and remembers the chosen tag or tags. A buy button shows
 * the loading overlay and sends the remembered tag's bundle id to the payment director. The static
 * PurchasedSuccess and PurchasedFail callbacks reach the UI through mInstance. They hide the
 * overlay, show a tip, grant rewards on success and close the popups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuickPurchaseManager : MonoBehaviour
{

	/// <summary>
	/// Static handle used by the purchase callbacks; it must be set before either callback runs, or
	/// they throw on a null reference.
	/// </summary>
	public static UIQuickPurchaseManager mInstance;

	/// <summary>
	/// All three lookups share one key set, so any tag in one is also in the other two.
	/// </summary>
	private Dictionary<string, string> iapTagBundleidDic = new Dictionary<string, string>();
	private Dictionary<string, string> iapTagNameDic = new Dictionary<string, string>();
	private Dictionary<string, string> iapTagPriceDic = new Dictionary<string, string>();

	public GameObject quickPuchaseMasterNode;

	public Text nameTextMaster;
	public Text priceTextMaster;
	public Image logoImageMaster;
	public Text tipTextMaster;
	/// <summary>
	/// Shared by the master and gem popups, so the last Pop call decides what MasterBuyBtnPressed
	/// and GemBuyBtnPressed buy.
	/// </summary>
	private string curTag = string.Empty;

	public GameObject quickPuchaseGemNode;

	public Text nameTextGem;
	public Text priceTextGem;
	public Image logoImageGem;
	public Text tipTextGem;

	public GameObject loadingNode;

	public GameObject twoItemNode;

	public Text twoItemTipText;
	public Text twoItemTitleText1;
	public Text twoItemTitleText2;
	public Text twoItemPriceText1;
	public Text twoItemPriceText2;
	public Image itemLogo1;
	public Image itemLogo2;

	private string curTag1 = string.Empty;
	private string curTag2 = string.Empty;

	void Awake()
	{
		// Only the first instance to wake becomes the shared handle; later ones leave it
		// unchanged.
		if (mInstance == null) {
			mInstance = this;
		}
	}

	void OnDestroy()
	{
		if (mInstance != null) {
			mInstance = null;
		}
	}

	void Start()
	{
		List<ShopGearData> shopGearList = GameDataKit.GetShopGearList();
		for(int i = 0; i < shopGearList.Count; i++) {
			// If two shop entries share a warehouse tag, the first one wins for all three lookups,
			// because the later entry is skipped as a whole.
			if (!iapTagBundleidDic.ContainsKey(shopGearList[i].warehouseTag)) {
				iapTagBundleidDic.Add(shopGearList[i].warehouseTag, shopGearList[i].iapbundleid);
				iapTagNameDic.Add(shopGearList[i].warehouseTag, shopGearList[i].name);
				iapTagPriceDic.Add(shopGearList[i].warehouseTag, shopGearList[i].price);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void PopMasterQuickPurchaseNode(string itemTag)
	{
		curTag = itemTag;
		// Only the exact tag "Rune-WeaponMaster" produces "weapon"; any other tag, such as
		// "Rune-ArmorMaster", produces "armor". An unknown tag makes the dictionary indexer throw
		// before the popup is shown.
		tipTextMaster.text = "You can upgrade the " + (curTag == "Rune-WeaponMaster" ? "weapon" : "armor") + " from level 2 to level 3 after " + iapTagNameDic[curTag] + " enabled.";
		quickPuchaseMasterNode.SetActive(true);
		// The sprite path is built from the item's display name; for a name "X" it is
		// "Images/ShopGear/X". If no such sprite exists, the "as Sprite" cast leaves the logo
		// null.
		logoImageMaster.sprite = Resources.Load("Images/ShopGear/" + iapTagNameDic[curTag], typeof(Sprite)) as Sprite;
		nameTextMaster.text = iapTagNameDic[curTag];
		priceTextMaster.text = "$" + iapTagPriceDic[curTag].ToString();
	}

	public void MasterBuyBtnPressed()
	{
		loadingNode.SetActive(true);
		// Must follow a Pop call that set curTag; with the initial empty tag, the lookup throws
		// after the overlay is already showing.
		JBPaymentDirector.mInstance.BuyItem(iapTagBundleidDic[curTag]);
	}

	public void PopGemQuickPurchaseNode(string itemTag)
	{
		curTag = itemTag;
		tipTextGem.text = curTag + " Lack!";
		quickPuchaseGemNode.SetActive(true);
		logoImageGem.sprite = Resources.Load("Images/ShopGear/" + iapTagNameDic[curTag], typeof(Sprite)) as Sprite;
		nameTextGem.text = iapTagNameDic[curTag];
		priceTextGem.text = "$" + iapTagPriceDic[curTag].ToString();
	}

	public void GemBuyBtnPressed()
	{
		loadingNode.SetActive(true);
		JBPaymentDirector.mInstance.BuyItem(iapTagBundleidDic[curTag]);
	}

	public void GemCombinedBuyBtnPressed()
	{
		loadingNode.SetActive(true);
		// Uses the fixed tag "Gem Combined Pack" instead of curTag, so it works whatever gem popup
		// is open, as long as the shop list holds that tag.
		JBPaymentDirector.mInstance.BuyItem(iapTagBundleidDic["Gem Combined Pack"]);
	}

	public void CloseBtnPressed(GameObject objToClose)
	{
		if (objToClose.activeSelf) {
			objToClose.SetActive(false);
		}
	}

	public void HideLoadingNode()
	{
		loadingNode.SetActive(false);
	}

	/// <summary>
	/// Called with no instance argument, so it relies on mInstance. It closes every quick-purchase
	/// popup that is open, whichever one started the purchase.
	/// </summary>
	public static void PurchasedFail(string productIdentifier) {
		mInstance.HideLoadingNode();
		UIGameManager.mInstance.PopTipNode("Purchase fail!");
		if (mInstance.quickPuchaseMasterNode.gameObject.activeSelf) {
			mInstance.quickPuchaseMasterNode.gameObject.SetActive(false);
		}
		
		if (mInstance.quickPuchaseGemNode.gameObject.activeSelf) {
			mInstance.quickPuchaseGemNode.gameObject.SetActive(false);
		}

		if (mInstance.twoItemNode.gameObject.activeSelf)
		{
			mInstance.twoItemNode.gameObject.SetActive(false);
		}
	}

	public static void PurchasedSuccess(string productIdentifier) {
		mInstance.HideLoadingNode();
		UIGameManager.mInstance.PopTipNode("Purchase success!");
		// Rewards are chosen by store bundle id, not by warehouse tag. For example,
		// "com.cnrjb2.gemscombinedpack" adds 20 each of Gem-Lv1 and Gem-Lv2 and closes the gem
		// popup. An unlisted id grants nothing here but still reaches the steps after the switch.
		switch (productIdentifier) {
			case "com.cnrjb2.weaponmasterrune":
				UserdataController.EnableShopItem("Rune-WeaponMaster");
				UserdataController.SetRuneWeaponMasterEnabled();
				mInstance.quickPuchaseMasterNode.SetActive(false);
				break;
			case "com.cnrjb2.armormasterrune":
				UserdataController.EnableShopItem("Rune-ArmorMaster");
				UserdataController.SetRuneArmorMasterEnabled();
				mInstance.quickPuchaseMasterNode.SetActive(false);
				break;
			case "com.cnrjb2.gemslv1pack":
				UserdataController.AddWarehouseItemNum("Gem-Lv1", 10);
				mInstance.quickPuchaseGemNode.SetActive(false);
				break;
			case "com.cnrjb2.gemslv2pack":
				UserdataController.AddWarehouseItemNum("Gem-Lv2", 10);
				mInstance.quickPuchaseGemNode.SetActive(false);
				break;
			case "com.cnrjb2.gemscombinedpack":
				UserdataController.AddWarehouseItemNum("Gem-Lv1", 20);
				UserdataController.AddWarehouseItemNum("Gem-Lv2", 20);
				mInstance.quickPuchaseGemNode.SetActive(false);
				break;
			case "com.cnrjb2.copcardpack":
				UserdataController.AddWarehouseItemNum("Cop Card", 5);
				mInstance.twoItemNode.SetActive(false);
				break;
			case "com.cnrjb2.spycardpack":
				UserdataController.AddWarehouseItemNum("Spy Card", 5);
				mInstance.twoItemNode.SetActive(false);
				break;
			case "com.cnrjb2.weaponusecardpack":
				UserdataController.AddWarehouseItemNum("Weapon Use Card", 5);
				mInstance.twoItemNode.SetActive(false);
				break;
			case "com.cnrjb2.armorusecardpack":
				UserdataController.AddWarehouseItemNum("Armor Use Card", 5);
				mInstance.twoItemNode.SetActive(false);
				break;
			case "com.cnrjb2.noads":
				UserdataController.EnableShopItem("No Ads");
				UserdataController.SetAdMob(false);
				break;
			case "com.cnrjb2.skinmasterrune":
				UserdataController.EnableShopItem("Rune-SkinMaster");
				UserdataController.SetSkinMasterEnableStaus(true);
				break;
		}

		// These steps run after every successful purchase whatever its id. They enable the No Ads
		// item, turn AdMob off and call the bag system's upgrade handler.
		UserdataController.EnableShopItem("No Ads");
		UserdataController.SetAdMob(false);
		UIBagSystem.mInstance.OnUpgradeBtnPressed();
	}

	/// <summary>
	/// Texts are shown exactly as passed in. Only the two tags are looked up, to load the logos,
	/// and both must exist in iapTagNameDic or the call throws.
	/// </summary>
	public void PopTwoItemQuickPurchaseNode(string twoItemTipTextStr, string twoItemTitleText1Str, string twoItemTitleText2Str, string twoItemPriceText1Str, string twoItemPriceText2Str, string curTag1Str, string curTag2Str)
	{
		twoItemNode.gameObject.SetActive(true);
		twoItemTipText.text = twoItemTipTextStr;
		twoItemTitleText1.text = twoItemTitleText1Str;
		twoItemTitleText2.text = twoItemTitleText2Str;
		twoItemPriceText1.text = twoItemPriceText1Str;
		twoItemPriceText2.text = twoItemPriceText2Str;
		curTag1 = curTag1Str;
		curTag2 = curTag2Str;
		itemLogo1.sprite = Resources.Load("Images/ShopGear/" + iapTagNameDic[curTag1], typeof(Sprite)) as Sprite;
		itemLogo2.sprite = Resources.Load("Images/ShopGear/" + iapTagNameDic[curTag2], typeof(Sprite)) as Sprite;
	}

	public void Item1BuyBtnPressed()
	{
		loadingNode.SetActive(true);
		// Buys the first item of the two-item popup, so PopTwoItemQuickPurchaseNode must have run
		// first to set curTag1.
		JBPaymentDirector.mInstance.BuyItem(iapTagBundleidDic[curTag1]);
	}

	public void Item2BuyBtnPressed()
	{
		loadingNode.SetActive(true);
		JBPaymentDirector.mInstance.BuyItem(iapTagBundleidDic[curTag2]);
	}
}
