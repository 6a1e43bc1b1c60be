/*
 * Runs a four-slot mystery shop screen. It loads the slot items either fresh from GameDataKit or
 * from a saved string in UserdataController, then builds one toggle cell per item in a grid.
 * Selecting a cell sets the current item. Buying subtracts its price and grants either a random
 * weapon or armor handbook entry or a warehouse item, then saves the remaining stock. A manual
 * refresh costs coins from an escalating table, asks for confirmation, then regenerates the items
 * and rebuilds the grid. Coins are read every frame in Update and used by both purchase paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Home.UI;
using Assets.Scripts.Home;

public class UIMysteryDirector : MonoBehaviour
{
    public static UIMysteryDirector mInstance;

    public GameObject[] MysteryNodes;

    public GameObject MysteryGearGrid;
     public GameObject MysteryGearCellPrefab;

    public GameObject mysteryCanvas;
    public Text MysteryCoinT;
    public Text MysteryGearIntroT;
    public Text MysteryGearOwnT;

    public Image unitImg;
    public Text refreshTimeT;

    private const int mysteryGearCount = 4;
    private List<MysteryItemData> curMysteryGearDataList = new List<MysteryItemData>();
    /// <summary>
    /// Refresh costs by refresh index. The index is clamped to 0..5, so costs run 20, 50, 100, 100,
    /// 200, then 300 from index 5 onward.
    /// </summary>
    private int[] refreshCoins = new int[]{20,50,100,100,200,300,300};
    private List<HandbookData> weaponList;
    private List<HandbookData> armorList;
    private int armor_random;
    private int weapon_random;
    private bool buy_armorchip = false;
    private bool buy_weaponchip = false;

    private string s;
    private int coins;
    private int curOwnNum;

    private GearPrefab curPrefab;
    private Sprite curUnitSprite;
    private MysteryItemData curGearData;

    public int refresh_index = 0;
    private string[] mutexNlist = new string[4] {
        "Weapon Commemorate Pack",
        "Armor Commemorate Pack",
        "Pet Commemorate Pack",
        "Cape Commemorate Pack"
    };

    private string mutex1list = "Combined Commemorative Pack";
    private bool mutexN = false;
    private bool mutex1 = false;

    /// <summary>
    /// Holds the per-slot state that is saved. It is sized to four slots, so the item lists read
    /// from data or from the save must not exceed four entries.
    /// </summary>
    private RefreshItem[] refreshItems = new RefreshItem[mysteryGearCount];

	/// <summary>
	/// When true, GetMysteryGearData regenerates items even if a saved result exists. That method
	/// resets it afterwards.
	/// </summary>
	public bool refresh_flag = false;
    private struct RefreshItem
    {
        public string tag;
        public int curnum;
        public int curprice;
        public int curdiscount;
    }
    #region Unit
    public struct MysteryShopItemTags
    {
        public const string WeaponHandbook = "Weapon Handbook";
        public const string ArmorHandbook = "Armor Handbook";
    }
    #endregion

    public GameObject unitNumberObj;
    public GameObject unitHandbookObj;

    public Text handbookT;

    public void BackToMainmenu()
    {
        UIHomeDirector.mInstance.ToMainMenuView();
    }

    public void InitMysteryData()
    {
        GetMysteryGearData();
        InitMysteryGearView();
        weaponList = GameDataKit.GetHandbookDataListByType(HandbookType.Weapon);
        armorList = GameDataKit.GetHandbookDataListByType(HandbookType.Armor);
    }

    /// <summary>
    /// Saved format is "tag,curnum,curprice,curdiscount;" per slot. A fresh list is both stored in
    /// refreshItems and written out in this format.
    /// </summary>
    public void GetMysteryGearData()
    {   
        string tlMysteryRefreshLastResult = UserdataController.GetMysteryRefreshLastResult();
        if (tlMysteryRefreshLastResult == string.Empty || refresh_flag)
        {
			string refreshLastResult = string.Empty;
            curMysteryGearDataList = GameDataKit.GetMysteryItemList();
            for (int i = 0; i < curMysteryGearDataList.Count; i++)
            {
                refreshItems[i].tag = curMysteryGearDataList[i].tag;
                refreshItems[i].curnum = curMysteryGearDataList[i].curnum;
                refreshItems[i].curprice = curMysteryGearDataList[i].curprice;
                refreshItems[i].curdiscount = curMysteryGearDataList[i].curdiscount;
                refreshLastResult += refreshItems[i].tag + ","
                    + refreshItems[i].curnum + "," + refreshItems[i].curprice + "," + refreshItems[i].curdiscount + ";";
            }
            UserdataController.SetMysteryRefreshLastResult(refreshLastResult);
			refresh_flag = false;
		
        }
        else
        {
            // The trailing ';' leaves an empty last piece, hence Length - 1. "A,1,20,0;B,2,50,10;"
            // splits into three pieces and yields two items.
            string[] mysteryRefreshLastStrings = tlMysteryRefreshLastResult.Split(';');
            List<MysteryItemData> mysteryItemDataList = new List<MysteryItemData>();
            mysteryItemDataList = JBXmlReader.mInstance.mysteryItemDataList;

            for (int i = 0; i < mysteryRefreshLastStrings.Length - 1; i++ )
            {
                string[] item = mysteryRefreshLastStrings[i].Split(',');
                refreshItems[i].tag = item[0];
                refreshItems[i].curnum = int.Parse(item[1]);
                refreshItems[i].curprice = int.Parse(item[2]);
                refreshItems[i].curdiscount = int.Parse(item[3]);
                // Writes the saved stock, price and discount into each matching entry of
                // JBXmlReader's list, then appends that entry. Every entry whose tag matches is
                // added.
                foreach (var j in mysteryItemDataList)
                {
                    if(j.tag == refreshItems[i].tag)
                    {
                        j.curnum = refreshItems[i].curnum;
                        j.curprice = refreshItems[i].curprice;
                        j.curdiscount = refreshItems[i].curdiscount;
                        curMysteryGearDataList.Add(j);
                    }
                }
                        
            }

        }

    }

    /// <summary>
    /// Cells are appended to the grid in list order, and the first is toggled on. The buy method
    /// later relies on child index i matching slot i.
    /// </summary>
    private void InitMysteryGearView()
    {
        for (int i = 0; i < curMysteryGearDataList.Count; i++)
        {
            GameObject curObj = (GameObject)GameObject.Instantiate(MysteryGearCellPrefab);
            curObj.transform.SetParent(MysteryGearGrid.transform);
            curObj.transform.localScale = Vector3.one;

            curObj.GetComponent<Toggle>().group = MysteryGearGrid.GetComponent<ToggleGroup>();

            curObj.GetComponent<GearPrefab>().InitGearInfo(curMysteryGearDataList[i]);

            if (i == 0)
            {
                curObj.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    /// <summary>
    /// Splits on '^' and appends a newline after each piece. Concatenating onto the initial null
    /// acts as an empty start, so "a^b" gives "a\nb\n".
    /// </summary>
    private string XmlStringParse(string s)
    {
        String result = null; 
        string[] words = s.Split('^'); ;
        for (int i = 0; i < words.Length; i++) {
            result = result + words[i] + "\n";
        }
        return result;
    }

    /// <summary>
    /// Takes the chosen cell's GearPrefab and item data, copies its logo sprite, then redraws the
    /// detail panel.
    /// </summary>
    public void GearUpdate(GameObject obj)
    {
        curPrefab = obj.GetComponent<GearPrefab>();
        curGearData = curPrefab.mysteryItemData;

            unitImg.sprite = curPrefab.logoImg.sprite;

        MysteryUnitRefresh();
    }

    public void OnMysteryGearBuyBtnPressed()
    {
        // Nothing is sold once the selected cell's stock reaches zero.
        if (curPrefab.mystertItem_num <= 0)
        {
            return;
        }

        // Too few coins opens the purchase tip for the shop's "Coin" entry. Old listeners are
        // removed first so repeated presses don't stack handlers.
        if (coins < curGearData.curprice)
        {
            s = "Lack of coins. Buy some coins now!";

            ShopGearData data = new ShopGearData();
            List<ShopGearData> dataList = GameDataKit.GetShopGearList();

            foreach (var j in dataList)
                if (j.warehouseTag == "Coin")
                {
                    data = j;
                    break;
                }
            UIHomeDirector.mInstance.TipsPurchase(s, data);
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.RemoveAllListeners();
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(() => { TipsMysteryPurchase(data); });
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(() => { UIAudios.mInstance.UIAudioButton(); });
            return;
        }


        UserdataController.SubCoin(curGearData.curprice);

        switch (curGearData.tag)
        {
            case MysteryShopItemTags.ArmorHandbook:
                // Rerolls until the pick is not named "Armor2", which needs at least one other
                // armor entry to end.
                armor_random = UnityEngine.Random.Range(0, armorList.Count);
                while (armorList[armor_random].name == "Armor2")
                {
                    armor_random = UnityEngine.Random.Range(0, armorList.Count);
                }
                UserdataController.AddHandbookNum(armorList[armor_random].tag,1);
                buy_armorchip = true;
                break;
            case MysteryShopItemTags.WeaponHandbook:
                // Same reroll for weapons, excluding "Sword2".
                weapon_random = UnityEngine.Random.Range(0, weaponList.Count);
                while(weaponList[weapon_random].name == "Sword2")
                {
                    weapon_random = UnityEngine.Random.Range(0, weaponList.Count);
                }
                UserdataController.AddHandbookNum(weaponList[weapon_random].tag, 1);
                buy_weaponchip = true;
                break;
            default:
                UserdataController.AddWarehouseItemNum(curGearData.tag, 1);
                buy_weaponchip = false;
                break;
        }

        s = "purchase successfully!";
        UIHomeDirector.mInstance.TipsGeneral(s);

        MysteryUnitRefresh();
        curPrefab.SubMysteryCurItemNum();

        // Saves all four slots, taking current stock from grid children 0 to 3 so the save
        // reflects this purchase.
        string refreshLastResult = string.Empty;
        for(int i = 0; i < mysteryGearCount; i++)
        {
           refreshItems[i].curnum = MysteryGearGrid.transform.GetChild(i).GetComponent<GearPrefab>().mystertItem_num;
			 refreshLastResult += refreshItems[i].tag + ","
                    + refreshItems[i].curnum + "," + refreshItems[i].curprice + "," + refreshItems[i].curdiscount + ";";
        }
        UserdataController.SetMysteryRefreshLastResult(refreshLastResult);
    }

    public void OnMysteryGearRefreshBtnPressed()
    {
        // The saved index is clamped before it indexes the cost table. It is then kept in the
        // field for TipsRefreshOkBtnPressed to charge after the player confirms.
        refresh_index = Mathf.Clamp(UserdataController.GetMysteryRefreshIndex(), 0, 5);

        if (coins < refreshCoins[refresh_index])
        {
            s = "Lack of coins, make a purchase now?\nYou need " + refreshCoins[refresh_index].ToString() + " coins to manually refresh the purchase items.";
            ShopGearData data = new ShopGearData();
            List<ShopGearData> dataList = GameDataKit.GetShopGearList();

            foreach (var j in dataList)
                if (j.warehouseTag == "Coin")
                {
                    data = j;
                    break;
                }
            UIHomeDirector.mInstance.TipsPurchase(s, data);
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.RemoveAllListeners();
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(() => { TipsMysteryPurchase(data); });
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(() => { UIAudios.mInstance.UIAudioButton(); });
            return;
        }

        s = "consume " + refreshCoins[refresh_index] + " coins ?";
        UIHomeDirector.mInstance.TipsGeneralButton(s, "refresh");

        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.RemoveAllListeners();
        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.AddListener(() => { TipsRefreshOkBtnPressed(); });
        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.AddListener(() => { UIAudios.mInstance.UIAudioButton(); });
    }

    public void TipsRefreshOkBtnPressed()
    {
        // Charges the cost and advances the saved index, so the next refresh costs the following
        // table entry. For example, the first confirm charges 20 and stores 1, making the next one
        // 50.
        UserdataController.SubCoin(refreshCoins[refresh_index]);
        UserdataController.SetMysteryRefreshIndex(refresh_index + 1);

        // The list is cleared and the flag set so GetMysteryGearData builds a fresh list. Old
        // cells are destroyed before new ones are built.
        curMysteryGearDataList.Clear();
        refresh_flag = true;
        GetMysteryGearData();
        DestroyCurMysteryGear();
        InitMysteryGearView();

        UIHomeDirector.mInstance.tips_generalButtonTipNodeObj.SetActive(false);
        // Clears the purchase flags so handbook slots show "?" again.
        buy_armorchip = false;
        buy_weaponchip = false;

    }

    public void TipsMysteryPurchase(ShopGearData data)
    {
        UIShopDirector.mInstance.OtherPurChase(data);
    }

    private void DestroyCurMysteryGear()
    {
        foreach (Transform child in MysteryGearGrid.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Handbook items hide the count and show the last random pick's name, or "?" before a
    /// purchase. Other items show the warehouse count owned.
    /// </summary>
    private void MysteryUnitRefresh()
    {
        MysteryGearIntroT.text = XmlStringParse(curGearData.intro);


        switch (curGearData.tag)
        {
            case MysteryShopItemTags.ArmorHandbook:
                unitNumberObj.SetActive(false);
                unitHandbookObj.SetActive(true);
                if (buy_armorchip) handbookT.text = armorList[armor_random].name;
                else handbookT.text = "?";
                break;
            case MysteryShopItemTags.WeaponHandbook:
                unitNumberObj.SetActive(false);
                unitHandbookObj.SetActive(true);
                if (buy_weaponchip) handbookT.text = weaponList[weapon_random].name;
                else handbookT.text = "?";
                    break;
            default:
                unitNumberObj.SetActive(true);
                unitHandbookObj.SetActive(false);

                MysteryGearOwnT.text = UserdataController.GetWarehouseItemNum(curGearData.tag).ToString();
                break;

        }
    }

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
        // Clears any existing cells before building. The first item's intro is then shown, which
        // requires at least one item.
        curMysteryGearDataList.Clear();
        DestroyCurMysteryGear();
        InitMysteryData();

        MysteryGearIntroT.text = XmlStringParse(curMysteryGearDataList[0].intro);

        refresh_index = Mathf.Clamp(UserdataController.GetMysteryRefreshIndex(), 0, 5);
    }

    float time_refesh = 0;

    // Update is called once per frame
    void Update()
    {
        // Coins are refreshed every frame, and the purchase buttons compare prices against this
        // cached value.
        coins = UserdataController.GetCoin();
        MysteryCoinT.text = coins.ToString();

        time_refesh += Time.deltaTime;
        // While the canvas is active, the remaining-time text is set every frame. The counter
        // resets once it passes 60 seconds.
        if (mysteryCanvas.activeInHierarchy) 
        {
            refreshTimeT.text = ServerTimeDirector.mInstance.GetRemainTime();
            if (time_refesh > 60)
            {
                refreshTimeT.text = ServerTimeDirector.mInstance.GetRemainTime();
                time_refesh = 0;
            }
        }

    }

}
