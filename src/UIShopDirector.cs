/*
 * Drives a shop screen with three tabs: gear bought through in-app purchases, character skins
 * bought with coins, and a bag grid of owned warehouse items. Start builds the gear cells and a
 * fixed bag grid, then shows only the gear node, and the tab toggles swap nodes after that.
 * Selecting a gear cell stores its data in the static curGearData, which the static purchase and
 * restore callbacks read to decide which warehouse tag to credit, so a gear must be selected (or
 * OtherPurChase called) before a purchase starts. Those callbacks raise the static shopGearRefesh
 * flag, and Update redraws the gear panel while it is set and reloads the coin count every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShopDirector : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other scripts see null whenever no shop object is
    /// alive.
    /// </summary>
    public static UIShopDirector mInstance;
    [SerializeField]
    private List<ShopGearData> allShopGearDataList = new List<ShopGearData>();
    /// <summary>
    /// Filled only by GetShopSkinData; every skin handler indexes it with curShopSkin_index, so
    /// those handlers need it loaded and non-empty.
    /// </summary>
    private List<ShopSkinData> allShopSkinDataList = new List<ShopSkinData>();
    /// <summary>
    /// Holds the bag cells created once by InstantiateShopBagItemObjectList; refreshes reuse these
    /// cells instead of creating new ones.
    /// </summary>
    private List<GameObject> shopBagItemObjectList = new List<GameObject>();
    private List<ItemData> curShopBagItemDataList = new List<ItemData>();

    /// <summary>
    /// Tab content roots, matched by GameObject name ("Node(Skin)", "Node(Gear)", "Node(Bag)") in
    /// Start and in the tab toggle handler.
    /// </summary>
    public GameObject[] shopNodes;
    public GameObject shopGearGrid;
    public GameObject shopGearCellPrefab;
    public GameObject shopSkinBuyNode;
    public GameObject shopSkinEquipBtn;

    public GameObject shopBagItemPrefab;
    public GameObject shopBagGrid;

    public GameObject shopGearUnitNumObj;
    public GameObject shopGearUnitActiveObj;
    public GameObject weaponImgsObj;
    public GameObject armorImgsObj;

    public Text shopCoinT;
    public Text shopGearIntroT;
    public Text shopGearOwnT;

    public Image unitImg;
    public GameObject skinCamera;
    public Image equipStatusImg;
    public Text skinNameT;
    public Text shopSkinPriceT;
    public Text shopBagItemIntroT;
    public Text unitActiveT;

    /// <summary>
    /// Copied from UserdataController in every Update, so the skin buy check compares against the
    /// balance as of the last frame.
    /// </summary>
    private int coins;
    /// <summary>
    /// Position in allShopSkinDataList of the skin being shown; the left and right handlers wrap it
    /// into the range 0 to Count-1.
    /// </summary>
    private int curShopSkin_index = 0;
    /// <summary>
    /// The equipped skin; CheckSkinStatus compares it by name with the skin on display to show the
    /// equipped marker.
    /// </summary>
    private ShopSkinData curSkinData;

    private int curOwnNum;
    private Sprite curUnitSprite;
    /// <summary>
    /// Shared message buffer for tip texts, static because the static purchase callbacks also write
    /// to it.
    /// </summary>
    private static string s;
    /// <summary>
    /// Static so the static PurchasedSuccess can read the warehouse tag of the gear the purchase
    /// was started for; set by GearUpdate and OtherPurChase.
    /// </summary>
    private static ShopGearData curGearData;
    /// <summary>
    /// Raised by GearUpdate and by the purchase and restore callbacks; Update keeps calling
    /// ShopGearUnitRefresh while it is true, and that method clears it at its end.
    /// </summary>
    private static bool shopGearRefesh = false;
    private static GameObject curShopGearObj;

    /// <summary>
    /// Constant warehouse tags; the switches below compare against the same text written as
    /// literals.
    /// </summary>
    public struct ShopwarehouseTags
    {
        public const string WeaponUseCard = "WeaponUseCard";
        public const string ArmorUseCard = "ArmorUseCard";
        public const string RuneWeaponMaster = "Rune-WeaponMaster";
        public const string RuneArmorMaster = "Rune-ArmorMaster";
        public const string LimitedWeaponPack = "Limited Weapon Pack";
        public const string LimitedArmorPack = "Limited Armor Pack";
        public const string Gem_Lv1 = "Gem-Lv1";
        public const string Gem_Lv2 = "Gem-Lv2";
        public const string GemCombinedPack = "Gem Combined Pack";
        public const string SprintPotion = "Sprint Potion";
        public const string RagePotion = "Rage Potion";
        public const string RecoveryPotion = "Recovery Potion";
        public const string ConsumablesCombinedPack = "Consumables Combined Pack";
        public const string Coin = "Coin";
        public const string NoAds = "No Ads";
        public const string RuneSkinMaster = "Rune-SkinMaster";
        public const string ChristmasPack = "Christmas Pack";
    }

    #region MainMenu Part

    public void BackToMainmenu()
    {
        UIHomeDirector.mInstance.ToMainMenuView();
    }

    #endregion MainMenu Part

    #region Shop Data Initializations

    /// <summary>
    /// Order matters: gear data must be loaded before InitShopGearView builds one cell per entry,
    /// and the bag cells must exist before the bag refresh fills them.
    /// </summary>
    public void InitShopData()
    {
        GetShopGearData();
        InitShopGearView();
        InitShopBag();
    }

    private void GetShopGearData()
    {
        allShopGearDataList = GameDataKit.GetShopGearList();
    }

    private void GetShopSkinData()
    {
        allShopSkinDataList = GameDataKit.GetShopSkinList();
    }

    private void GetShopBagData()
    {
        curShopBagItemDataList = GameDataKit.GetCurBagItemDataList();
    }

    /// <summary>
    /// InitShopBag loads the bag list, creates the empty cells, then the refresh replaces that list
    /// with the current warehouse item list and fills the cells from it.
    /// </summary>
    private void InitShopBag()
    {
        GetShopBagData();
        InstantiateShopBagItemObjectList();
        RefreshShopBagItemObjectList();
    }

    /// <summary>
    /// Creates one toggle cell per gear entry under the grid and puts all of them in the grid's
    /// ToggleGroup, so only one gear can be selected at a time.
    /// </summary>
    private void InitShopGearView()
    {
        for (int i = 0; i < allShopGearDataList.Count; i++)
        {
            GameObject gearObj = GameObject.Instantiate(shopGearCellPrefab);
            gearObj.transform.SetParent(shopGearGrid.transform);
            // Reset to 1 after reparenting so the cell is not left with a scale carried over from
            // the grid's transform.
            gearObj.transform.localScale = Vector3.one;
            gearObj.GetComponent<Toggle>().group = shopGearGrid.GetComponent<ToggleGroup>();
            gearObj.GetComponent<GearPrefab>().InitGearInfo(allShopGearDataList[i]);

            // Switching the first cell on makes it the selected gear in the group when the view
            // opens; an empty gear list leaves nothing selected.
            if (i == 0)
            {
                gearObj.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    /// <summary>
    /// Starts browsing from index 0 and reads the equipped skin name, writing it back unchanged, so
    /// curSkinData holds the equipped entry, or null when no entry has that name.
    /// </summary>
    private void InitShopSkin()
    {
        curShopSkin_index = 0;
        GetShopSkinData();

        string curSkinName = UserdataController.GetCurSkinName();
        UserdataController.SetCurSkinName(curSkinName);
        curSkinData = FindSkinDataByName(curSkinName);
        CheckSkinStatus();
    }

    /// <summary>
    /// Shows name and price of the skin at curShopSkin_index, then picks the buy node or the equip
    /// button depending on whether the user already owns that skin.
    /// </summary>
    private void CheckSkinStatus()
    {
        skinNameT.text = allShopSkinDataList[curShopSkin_index].intro;
        shopSkinPriceT.text = allShopSkinDataList[curShopSkin_index].price;


        // Owned skins are kept as one ';'-separated string of names, e.g. "A;B" splits into "A"
        // and "B"; a skin counts as owned only on an exact name match.
        string[] userAllSkin = UserdataController.GetUserAllSkin().Split(';');
        bool hasExist = false;
        foreach (string i in userAllSkin)
        {
            if (i == allShopSkinDataList[curShopSkin_index].name.ToString())
            {
                shopSkinBuyNode.SetActive(false);
                shopSkinEquipBtn.SetActive(true);
                shopSkinEquipBtn.GetComponent<Button>().enabled = true;

                hasExist = true;
                break;
            }
        }

        // No name matched, so the buy node replaces the equip button.
        if (!hasExist)
        {
            shopSkinBuyNode.SetActive(true);
            shopSkinEquipBtn.SetActive(false);
        }

        // Without a known equipped skin the equipped marker keeps whatever state it had before.
        if (curSkinData == null)
            return;

        // The skin on display is the equipped one, so the marker shows and the equip button is
        // disabled so it cannot be equipped again.
        if (curSkinData.name == allShopSkinDataList[curShopSkin_index].name)
        {
            equipStatusImg.gameObject.SetActive(true);
            shopSkinEquipBtn.GetComponent<Button>().enabled = false;
        }
        else
        {
            equipStatusImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns false once the shop item for the selected warehouse tag has been enabled, which
    /// makes the buy button refuse a second purchase of one-time items.
    /// </summary>
    private bool CheckGearStatus()
    {
        bool usedStates = UserdataController.GetShopItemEnableStaus(curGearData.warehouseTag);
        if (usedStates)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Linear search by exact name; returns the first match, or null when no skin has that name.
    /// </summary>
    private ShopSkinData FindSkinDataByName(string _SkinName)
    {
        foreach (ShopSkinData i in allShopSkinDataList)
        {
            if (i.name == _SkinName)
                return i;
        }

        return null;
    }

    /// <summary>
    /// Turns an intro text into display text: each '^' becomes a line break, and the part after the
    /// first '+' is tinted green. Example: "ATK^+5" becomes "ATK\n+5\n", split on '+' into "ATK\n"
    /// and "5\n", giving "ATK\n" followed by green "+5\n".
    /// </summary>
    private string XmlStringParse(string s)
    {
        string result = null;
        string[] tempStrings = s.Split('^');
        for (int i = 0; i < tempStrings.Length; i++)
        {
            // Every piece, the last one included, gets a trailing newline, so the result always
            // ends with "\n".
            result += tempStrings[i] + "\n";
        }

        string[] tempStrings2 = result.Split('+');
        result = null;
        // Only the first two '+'-separated parts are used; text after a second '+' does not appear
        // in the result.
        if (tempStrings2.Length != 1)
        {
            result = tempStrings2[0] + ToolClass.ColorString("+" + tempStrings2[1], GameDataKit.greenColor);
        }
        else
        {
            result = tempStrings2[0];
        }

        return result;
    }

    #endregion Shop Data Initializations

    #region Equip Skin Part

    /// <summary>
    /// Applies the displayed skin to the character preview, records it as equipped both in memory
    /// and in user data, then redraws so the equipped marker and the disabled button show.
    /// </summary>
    public void OnShopSkinEquipBtnPressed()
    {
        UIShopCharacter.mInstance.ReflashCharacterSkin(allShopSkinDataList[curShopSkin_index].name);
        curSkinData = allShopSkinDataList[curShopSkin_index];
        UserdataController.SetCurSkinName(allShopSkinDataList[curShopSkin_index].name);
        CheckSkinStatus();
    }

    /// <summary>
    /// The price string is parsed as an integer and checked against the cached coin count; with
    /// enough coins the skin is added to the owned list first and the coins are subtracted after.
    /// </summary>
    public void OnShopSkinBuyBtnPressed()
    {
        if (coins < int.Parse(allShopSkinDataList[curShopSkin_index].price))
        {
            // Not enough coins: the coin pack gear entry is looked up by its "Coin" tag and
            // offered in a purchase tip; if no entry has that tag, the tip receives an empty
            // ShopGearData.
            s = "Need more coins. you can click on the following purchase!";
            ShopGearData data = new ShopGearData();
            List<ShopGearData> datas = GameDataKit.GetShopGearList();
            foreach (ShopGearData item in datas)
            {
                if (item.warehouseTag == "Coin")
                {
                    data = item;
                    break;
                }
            }

            UIHomeDirector.mInstance.TipsPurchase(s, data);
            // Old listeners are removed first so that one press of the tip button starts only this
            // coin purchase, followed by the button sound.
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.RemoveAllListeners();
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(delegate { OtherPurChase(data); });
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(delegate { UIAudios.mInstance.UIAudioButton(); });
            return;
        }
        UserdataController.SetUserALLSkin(allShopSkinDataList[curShopSkin_index].name.ToString());
        UserdataController.SubCoin(int.Parse(allShopSkinDataList[curShopSkin_index].price));
        CheckSkinStatus();
    }

    /// <summary>
    /// In C# the remainder keeps the sign of the dividend, so the value is moved back into range by
    /// adding Count. Example with 4 skins: index 0 becomes -1, -1 % 4 is -1, plus 4 gives 3, the
    /// last skin.
    /// </summary>
    public void OnShopSkinLeft()
    {
        curShopSkin_index--;
        curShopSkin_index %= allShopSkinDataList.Count;
        if (curShopSkin_index < 0)
            curShopSkin_index += allShopSkinDataList.Count;

        UIShopCharacter.mInstance.ReflashCharacterSkin(allShopSkinDataList[curShopSkin_index].name);
        CheckSkinStatus();
    }

    public void OnShopSkinRight()
    {
        curShopSkin_index++;
        // Wraps forward to the first skin; with 4 skins index 3 becomes 4 and 4 % 4 gives 0.
        curShopSkin_index = Mathf.Abs(curShopSkin_index % allShopSkinDataList.Count);

        UIShopCharacter.mInstance.ReflashCharacterSkin(allShopSkinDataList[curShopSkin_index].name);
        CheckSkinStatus();
    }

    #endregion Equip Skin Part

    #region Buy Weapon Option

    /// <summary>
    /// Called with a gear cell; stores its data, logo sprite and owned count, then redraws the
    /// detail panel at once and also raises the refresh flag.
    /// </summary>
    public void GearUpdate(GameObject obj)
    {
        curShopGearObj = obj;
        curGearData = obj.GetComponent<GearPrefab>().gearData;
        curUnitSprite = obj.GetComponent<GearPrefab>().logoImg.sprite;
        curOwnNum = UserdataController.GetWarehouseItemNum(curGearData.warehouseTag);
        shopGearRefesh = true;
        ShopGearUnitRefresh();
    }

    /// <summary>
    /// Reports the failure in a general tip and hides the loading indicator shown when the purchase
    /// started.
    /// </summary>
    public static void PurchasedFail(string productIdentifier)
    {
        Debug.Log("@@@@@ PurchasedFail");
        s = "Purchase Fail!";
        UIHomeDirector.mInstance.TipsGeneral(s);
        UIHomeDirector.mInstance.TipsNoShowLoading();
    }

    /// <summary>
    /// Maps the product identifier to a reward; most cases credit curGearData.warehouseTag, so
    /// curGearData must still be the gear the purchase was started for when this runs.
    /// </summary>
    public static void PurchasedSuccess(string productIdentifier)
    {
        switch (productIdentifier)
        {
            case "com.cnrjb2.copcardpack":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 5);
                    break;
                }
            case "com.cnrjb2.spycardpack":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 5);
                    break;
                }
            case "com.cnrjb2.weaponmasterrune":
                {
                    UserdataController.EnableShopItem(curGearData.warehouseTag);
                    UserdataController.SetRuneWeaponMasterEnabled();
                    break;
                }
            case "com.cnrjb2.armormasterrune":
                {
                    UserdataController.EnableShopItem(curGearData.warehouseTag);
                    UserdataController.SetRuneArmorMasterEnabled();
                    break;
                }
            case "com.cnrjb2.namemodifycard":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 1);
                    break;
                }
            case "com.cnrjb2.gemslv1pack":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 10);
                    break;
                }
            case "com.cnrjb2.gemslv2pack":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 10);
                    break;
                }
            // Combined packs credit fixed tags rather than the selected gear's tag, so they do not
            // depend on which gear is selected.
            case "com.cnrjb2.gemscombinedpack":
                {
                    UserdataController.AddWarehouseItemNum("Gem-Lv1", 20);
                    UserdataController.AddWarehouseItemNum("Gem-Lv2", 20);
                    break;
                }
            case "com.cnrjb2.limitedweaponpack":
                {
                    UserdataController.EnableShopItem(curGearData.warehouseTag);
                    UserdataController.SetHandbookNum("Sword2", 5);
                    break;
                }
            case "com.cnrjb2.limitedarmorpack":
                {
                    UserdataController.EnableShopItem(curGearData.warehouseTag);
                    UserdataController.SetHandbookNum("Armor2", 5);
                    break;
                }
            case "com.cnrjb2.sprintpotionpacksmall":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 5);
                    break;
                }
            case "com.cnrjb2.sprintpotionpackbig":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 18);
                    break;
                }
            case "com.cnrjb2.ragepotionpacksmall":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 5);
                    break;
                }
            case "com.cnrjb2.ragepotionpackbig":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 18);
                    break;
                }
            case "com.cnrjb2.recoverypotionpacksmall":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 5);
                    break;
                }
            case "com.cnrjb2.recoverypotionpackbig":
                {
                    UserdataController.AddWarehouseItemNum(curGearData.warehouseTag, 18);
                    break;
                }
            case "com.cnrjb2.consumablescombinedpack":
                {
                    UserdataController.AddWarehouseItemNum("Cop Card", 5);
                    UserdataController.AddWarehouseItemNum("Spy Card", 5);
                    UserdataController.AddWarehouseItemNum("Gem-Lv1", 10);
                    UserdataController.AddWarehouseItemNum("Gem-Lv2", 10);
                    UserdataController.AddWarehouseItemNum("Rage Potion", 5);
                    UserdataController.AddWarehouseItemNum("Sprint Potion", 5);
                    UserdataController.AddWarehouseItemNum("Recovery Potion", 5);
                    break;
                }
            case "com.cnrjb2.coinsx30":
                {
                    UserdataController.AddCoin(30);
                    break;
                }
            case "com.cnrjb2.coinsx160":
                {
                    UserdataController.AddCoin(160);
                    break;
                }
            case "com.cnrjb2.coinsx660":
                {
                    UserdataController.AddCoin(660);
                    break;
                }
            case "com.cnrjb2.weaponusecardpack":
                {
                    UserdataController.AddWarehouseItemNum("Weapon Use Card", 5);
                    break;
                }
            case "com.cnrjb2.armorusecardpack":
                {
                    UserdataController.AddWarehouseItemNum("Armor Use Card", 5);
                    break;
                }
            case "com.cnrjb2.noads":
                {
                    UserdataController.EnableShopItem(curGearData.warehouseTag);
                    UserdataController.SetAdMob(false);
                    break;
                }
            // Besides recording the purchase, this updates the skin store screen directly, hiding
            // its quick-purchase node and its lock logo.
            case "com.cnrjb2.skinmasterrune":
                {
                    UserdataController.EnableShopItem("Rune-SkinMaster");
                    UserdataController.SetSkinMasterEnableStaus(true);
                    if (UISkinManagerInStore.mInstance.skinMasterQuickPurchaseNode.activeSelf)
                    {
                        UISkinManagerInStore.mInstance.skinMasterQuickPurchaseNode.SetActive(false);
                    }
                    UISkinManagerInStore.mInstance.lockLogoObj.SetActive(false);
                    break;
                }
        }

        // Runs for every product identifier, matched or not, after the switch; the refresh flag
        // makes the next Update redraw the gear panel with the new counts.
        UserdataController.SetAdMob(false);
        shopGearRefesh = true;
        s = "successful purchase!";
        UIHomeDirector.mInstance.TipsGeneral(s);
        UIHomeDirector.mInstance.TipsNoShowLoading();
    }

    /// <summary>
    /// Restores only one-time items; these cases use fixed tags, so a restore does not depend on
    /// the currently selected gear.
    /// </summary>
    public static void RestoreSuccess(string productIdentifier)
    {
        switch (productIdentifier)
        {
            case "com.cnrjb2.weaponmasterrune":
                {
                    UserdataController.EnableShopItem("Rune-WeaponMaster");
                    UserdataController.SetRuneWeaponMasterEnabled();
                    break;
                }
            case "com.cnrjb2.armormasterrune":
                {
                    UserdataController.EnableShopItem("Rune-ArmorMaster");
                    UserdataController.SetRuneArmorMasterEnabled();
                    break;
                }
            case "com.cnrjb2.limitedweaponpack":
                {
                    UserdataController.EnableShopItem("Limited Weapon Pack");
                    UserdataController.SetHandbookNum("Sword2", 5);
                    break;
                }
            case "com.cnrjb2.limitedarmorpack":
                {
                    UserdataController.EnableShopItem("Limited Armor Pack");
                    UserdataController.SetHandbookNum("Armor2", 5);
                    break;
                }
            case "com.cnrjb2.noads":
                {
                    UserdataController.EnableShopItem("No Ads");
                    UserdataController.SetAdMob(false);
                    break;
                }
            case "com.cnrjb2.skinmasterrune":
                {
                    UserdataController.EnableShopItem("Rune-SkinMaster");
                    UserdataController.SetSkinMasterEnableStaus(true);
                    break;
                }
        }

        UserdataController.EnableShopItem("No Ads");
        UserdataController.SetAdMob(false);

        shopGearRefesh = true;
        UIHomeDirector.mInstance.TipsNoShowLoading();
    }

    /// <summary>
    /// All tab nodes are hidden first, and only the node named for the toggle that is turning on is
    /// shown; when a toggle turns off every node stays hidden. The skin camera is active only while
    /// the skin tab is open.
    /// </summary>
    public void OnShopTabToggleVualeChange(Toggle toggle)
    {
        foreach (GameObject i in shopNodes)
        {
            i.SetActive(false);
        }

        if (toggle.isOn)
        {
            switch (toggle.gameObject.name)
            {
                case "Toggle(Skin)":
                    foreach (GameObject i in shopNodes)
                    {
                        if (i.name == "Node(Skin)")
                        {
                            i.SetActive(true);
                        }
                    }

                    UISkinManagerInStore.mInstance.RefreshCharacterSkin();
                    skinCamera.SetActive(true);
                    break;

                case "Toggle(Gear)":
                    foreach (GameObject i in shopNodes)
                    {
                        if (i.name == "Node(Gear)")
                        {
                            i.SetActive(true);
                        }
                    }

                    skinCamera.SetActive(false);
                    break;

                case "Toggle(Bag)":
                    foreach (GameObject i in shopNodes)
                    {
                        if (i.name == "Node(Bag)")
                        {
                            i.SetActive(true);
                        }
                    }

                    skinCamera.SetActive(false);
                    // The bag is reloaded on each visit to this tab so items gained elsewhere
                    // appear.
                    RefreshShopBagItemObjectList();
                    break;
            }
        }
    }

    /// <summary>
    /// One-time items already enabled get a tip instead of a purchase; otherwise the loading
    /// indicator stays up until a purchase callback hides it.
    /// </summary>
    public void OnShopGearBuyBtnPressed()
    {
        if (!CheckGearStatus())
        {
            string s = "BUY ONLY ONCE";
            UIHomeDirector.mInstance.TipsGeneral(s);
            return;
        }
        Debug.Log("@@@@@ " + curGearData.iapbundleid);

        UIHomeDirector.mInstance.TipsShowLoading();
        JBPaymentDirector.mInstance.BuyItem(curGearData.iapbundleid);
    }

    /// <summary>
    /// Makes the given entry the current gear before buying, so PurchasedSuccess credits the tag of
    /// that entry rather than the gear selected in the list.
    /// </summary>
    public void OtherPurChase(ShopGearData data)
    {
        curGearData = data;
        UIHomeDirector.mInstance.InitTips();
        UIHomeDirector.mInstance.TipsShowLoading();
        JBPaymentDirector.mInstance.BuyItem(data.iapbundleid);
    }

    /// <summary>
    /// Resets the panel to the default layout (count visible, active state and preview images
    /// hidden) and then changes it per warehouse tag; unmatched tags keep the default layout and
    /// the cell's logo.
    /// </summary>
    public void ShopGearUnitRefresh()
    {
        armorImgsObj.SetActive(false);
        weaponImgsObj.SetActive(false);
        shopGearUnitNumObj.SetActive(true);
        shopGearUnitActiveObj.SetActive(false);
        shopGearOwnT.text = UserdataController.GetWarehouseItemNum(curGearData.warehouseTag).ToString();

        unitImg.sprite = curUnitSprite;

        // Runes and limited packs show an ACTIVE or INACTIVE label instead of a count; gems,
        // potions and coins load their sprite from Resources under "Images/Item/" plus the tag;
        // combined packs hide both count and label.
        switch (curGearData.warehouseTag)
        {
            case "WeaponUseCard":
                {
                    break;
                }
            case "ArmorUseCard":
                {
                    break;
                }
            case "Rune-WeaponMaster":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(true);
                    if (UserdataController.GetShopItemEnableStaus(curGearData.warehouseTag) == false)
                    {
                        unitActiveT.text = "INACTIVE";
                    }
                    else
                    {
                        unitActiveT.text = "ACTIVE";
                    }
                    break;
                }
            case "Rune-ArmorMaster":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(true);
                    if (UserdataController.GetShopItemEnableStaus(curGearData.warehouseTag) == false)
                    {
                        unitActiveT.text = "INACTIVE";
                    }
                    else
                    {
                        unitActiveT.text = "ACTIVE";
                    }
                    break;
                }
            case "Limited Armor Pack":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(true);
                    if (UserdataController.GetShopItemEnableStaus(curGearData.warehouseTag) == false)
                    {
                        unitActiveT.text = "INACTIVE";
                    }
                    else
                    {
                        unitActiveT.text = "ACTIVE";
                    }
                    armorImgsObj.SetActive(true);
                    break;
                }
            case "Limited Weapon Pack":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(true);
                    if (UserdataController.GetShopItemEnableStaus(curGearData.warehouseTag) == false)
                    {
                        unitActiveT.text = "INACTIVE";
                    }
                    else
                    {
                        unitActiveT.text = "ACTIVE";
                    }
                    weaponImgsObj.SetActive(true);
                    break;
                }
            case "Gem-Lv1":
                {
                    unitImg.sprite = Resources.Load("Images/Item/" + curGearData.warehouseTag, typeof(Sprite)) as Sprite;
                    break;
                }
            case "Gem-Lv2":
                {
                    unitImg.sprite = Resources.Load("Images/Item/" + curGearData.warehouseTag, typeof(Sprite)) as Sprite;
                    break;
                }
            case "Gem Combined Pack":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(false);
                    break;
                }
            case "Sprint Potion":
                {
                    unitImg.sprite = Resources.Load("Images/Item/" + curGearData.warehouseTag, typeof(Sprite)) as Sprite;
                    break;
                }
            case "Rage Potion":
                {
                    unitImg.sprite = Resources.Load("Images/Item/" + curGearData.warehouseTag, typeof(Sprite)) as Sprite;
                    break;
                }
            case "Recovery Potion":
                {
                    unitImg.sprite = Resources.Load("Images/Item/" + curGearData.warehouseTag, typeof(Sprite)) as Sprite;
                    break;
                }
            case "Consumables Combined Pack":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(false);
                    break;
                }
            case "Coin":
                {
                    // For coins the count shows the coin balance instead of a warehouse count.
                    shopGearOwnT.text = UserdataController.GetCoin().ToString();
                    unitImg.sprite = Resources.Load("Images/Item/" + curGearData.warehouseTag, typeof(Sprite)) as Sprite;
                    break;
                }
            case "No Ads":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(true);
                    // GetAdMob returns true while ads are on, so the label reads INACTIVE until No
                    // Ads has been applied.
                    if (UserdataController.GetAdMob())
                    {
                        unitActiveT.text = "INACTIVE";
                    }
                    else
                    {
                        unitActiveT.text = "ACTIVE";
                    }

                    break;
                }
            case "Rune-SkinMaster":
                {
                    shopGearUnitNumObj.SetActive(false);
                    shopGearUnitActiveObj.SetActive(true);
                    if (UserdataController.GetSkinMasterEnableStaus() == false)
                    {
                        unitActiveT.text = "INACTIVE";
                    }
                    else
                    {
                        unitActiveT.text = "ACTIVE";
                    }
                    break;
                }
        }

        // Clearing the flag here stops Update from redrawing again until a new request raises it.
        shopGearIntroT.text = XmlStringParse(curGearData.intro);
        shopGearRefesh = false;
    }

    /// <summary>
    /// The loading indicator stays up until RestoreSuccess or another tip call hides it.
    /// </summary>
    public void Restore()
    {
        JBPaymentDirector.mInstance.RestorePurchases();
        UIHomeDirector.mInstance.TipsShowLoading();
    }

    #endregion Buy Weapon Option

    #region Bag Option

    /// <summary>
    /// Creates 56 empty cells once; the bag never shows more than 56 items. Each listener captures
    /// its own cell, so a press reports the item shown in that cell at the time of the press.
    /// </summary>
    private void InstantiateShopBagItemObjectList()
    {
        for (int i = 0; i < 56; i++)
        {
            GameObject tempObj = GameObject.Instantiate(shopBagItemPrefab);
            tempObj.transform.SetParent(shopBagGrid.transform);
            tempObj.transform.localScale = Vector3.one;
            tempObj.GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            shopBagItemObjectList.Add(tempObj);

            tempObj.GetComponent<ItemPrefab>().btn.onClick.AddListener(delegate { ShopBagItemPressed(tempObj); });
        }
    }

    /// <summary>
    /// Cells without item data show " - None"; others show their item intro formatted by
    /// XmlStringParse.
    /// </summary>
    private void ShopBagItemPressed(GameObject obj)
    {
        if (obj.GetComponent<ItemPrefab>().itemData == null)
        {
            shopBagItemIntroT.text = " - None";
        }
        else
        {
            shopBagItemIntroT.text = XmlStringParse(obj.GetComponent<ItemPrefab>().itemData.intro);
        }
    }

    /// <summary>
    /// Fills the first cells with the current warehouse items in order and clears the rest.
    /// Example: with 3 items, cells 0 to 2 get data and cells 3 to 55 are set empty; items past the
    /// cell count are not shown.
    /// </summary>
    public void RefreshShopBagItemObjectList()
    {
        curShopBagItemDataList.Clear();
        curShopBagItemDataList = GameDataKit.GetCurWarehouseItemDataList();

        // Clears the intro text, since the selected cell may now show a different item.
        shopBagItemIntroT.text = string.Empty;
        int itemInstantiateCount = shopBagItemObjectList.Count;

        for (int i = 0; i < itemInstantiateCount; i++)
        {
            if (i < curShopBagItemDataList.Count)
            {
                shopBagItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, curShopBagItemDataList[i], true);
            }
            else
            {
                shopBagItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            }
        }
    }


    #endregion

    #region Unity builtin methods

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    // Use this for initialization
    void Start()
    {
        // Builds the gear view and the bag, then leaves only the gear node visible as the opening
        // tab.
        InitShopData();

        foreach (GameObject i in shopNodes)
        {
            if (i.name == "Node(Gear)")
            {
                i.SetActive(true);
            }
            else
            {
                i.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame while the flag is set, so purchase callbacks get the gear panel redrawn
        // on the next frame; the coin text is refreshed every frame regardless.
        if (shopGearRefesh == true)
        {
            ShopGearUnitRefresh();
        }
        coins = UserdataController.GetCoin();
        shopCoinT.text = coins.ToString();
    }

    #endregion Unity builtin methods
}
