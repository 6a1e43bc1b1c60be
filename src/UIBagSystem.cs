/*
 * Runs the in-game bag screen, which has three parts. An equipment handbook lets weapon and armor
 * collections be enabled, ranked up with gems and equipped with use cards. A goods view shows bag
 * and warehouse items. A four-slot synthesis area combines bag items by fixed recipes, or handbook
 * pieces by chance. Start builds every slot grid once, in the order equipment, synthesis, goods;
 * later refreshes only rebind data onto those slot objects. Counts live in UserdataController and
 * are read back through GameDataKit, so most handlers change a count and then call a Refresh
 * method, while the selected handbook entry, the rank dictionaries and the selected synthesis slot
 * are state shared between handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class UIBagSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; other scripts reach the bag through it, and it is
    /// null before Awake runs and after destruction.
    /// </summary>
    public static UIBagSystem mInstance;

    #region 整体

    /// <summary>
    /// Root panel of the bag; OnBagOpenBtnPressed shows it, and the close button and each potion
    /// use hide it again.
    /// </summary>
    public GameObject bagNode;

    /// <summary>
    /// The three top-level tab panels; OnTabToggleValueChanged activates one of them and
    /// deactivates the other two.
    /// </summary>
    public GameObject goodsNode;
    public GameObject equipNode;
    public GameObject synthesizeNode;

    #region 装备

    /// <summary>
    /// Parents for instantiated slots: weaponGrid and armorGrid get 16 handbook slots each, bagGrid
    /// 35, warehouseGrid 14, syntheBagGrid 35 and handbookGrid 30 synthesis handbook slots.
    /// </summary>
    public GameObject weaponGrid;
    public GameObject armorGrid;
    public GameObject capeGrid;
    public GameObject petGrid;
    public GameObject bagGrid;				
    public GameObject warehouseGrid;		
    public GameObject syntheBagGrid;		
    public GameObject syntheWarehouseGrid;  
    public GameObject handbookGrid;

    /// <summary>
    /// Top-level tab toggle that OnSmeltBtnPressed switches on to jump to the synthesis panel.
    /// </summary>
    public Toggle synthesizeToggle;

    /// <summary>
    /// Which of these views is active decides, in HandbookItemPressed, whether clicking a blank
    /// slot clears the weapon preview or the armor preview.
    /// </summary>
    public GameObject weaponScrollView;
    public GameObject armorScrollView;
    public GameObject capeScrollView;
    public GameObject petScrollView;

    /// <summary>
    /// Shows the logo sprite name and intro of the handbook entry last clicked.
    /// </summary>
    public Text pieceInstructionText;

    /// <summary>
    /// Action buttons for the selected handbook entry; HandbookItemPressed picks which are visible
    /// from the entry's enabled flag, its rank and whether it is already worn through a card.
    /// </summary>
    public Button enableBtn;
    public Button equipBtn;
    public Button upgradeBtn;

    /// <summary>
    /// Row of four rank toggles; RefreashHandbookRankToggle hides it whenever curHandBookTag is
    /// empty.
    /// </summary>
    public GameObject handbookRankToggleNode;
    public Text goodsInstructionText;

    /// <summary>
    /// The synthesis panel shows one of these two views at a time. CheckItemSynthesizeResult,
    /// RefreshResult and SynthesizeBtnPressed test them to choose recipe mode or handbook mode, and
    /// SynthesizeItemToggleClick tests them to know where a removed ingredient goes back.
    /// </summary>
    public GameObject syntheBagScrollView;
    public GameObject handbookScrollView;

    public Toggle syntheHandbookToggle;
    #endregion

    /// <summary>
    /// Slot prefab shared by every grid; its ItemPrefab component holds the bound data, the slot
    /// index, the logo image and the click button.
    /// </summary>
    public GameObject itemPrefab;

    #endregion

    #region Handbook-装备图鉴

    /// <summary>
    /// Entry last clicked in a handbook grid. OnEnableBtnPressed and the upgrade flow read it
    /// directly, so they depend on HandbookItemPressed having set it first.
    /// </summary>
    private HandbookData curHandbookData;
    private GameObject curHandbookObj;
    private int curHandbookIndex;
    private int onIndex;
    private int offIndex;
    private int isDouble;

    private int weaponNum = 10;
    private int armorNum = 10;
    private int capeNum = 10;
    private int petNum = 10;
    private int bagNum = 10;					//背包物品格数
    private int warehouseNum = 10;				//仓库格数
    private int syntheBagNum = 10;	            //合成背包格数
    private int syntheWarehouseNum = 10; 	    //合成仓库格数
    private int handbookNum = 10;

    /// <summary>
    /// Names passed to CharacterManagerInBag for the preview model. They start as the equipped
    /// items, change while the player browses entries and rank toggles, and RecoverBtnPressed
    /// resets them to the equipped items.
    /// </summary>
    private string curSkinName = string.Empty;
    private string curArmorName = string.Empty;
    private string curWeaponName = string.Empty;

    /// <summary>
    /// Base tag without a rank suffix and type string ("Weapon" or "Armor") of the selected entry.
    /// The rank toggles and EquipBtnPressed key on these two values.
    /// </summary>
    private string curHandBookTag = string.Empty;
    private string curHandBookType = string.Empty;

    /// <summary>
    /// One element per rank, 0 to 3, indexed by rank; RefreashHandbookRankToggle loops over
    /// handbookRankLogo.Length and uses the same index for the other three arrays.
    /// </summary>
    public Image[] handbookRankLogo = new Image[4];
    public Image[] handbookRankEquipLogo = new Image[4];
    public Text[] handbookRankTitle = new Text[4];
    public Toggle[] handbookRankToggle = new Toggle[4];

    /// <summary>
    /// Reassigned from GameDataKit on each GetHandbookData call rather than filled in place.
    /// </summary>
    private List<HandbookData> allHandbookDataList = new List<HandbookData>();
    private List<HandbookData> weaponHandbookDataList = new List<HandbookData>();
    private List<HandbookData> armorHandbookDataList = new List<HandbookData>();
    private List<GameObject> weaponHandbookObjectList = new List<GameObject>();
    private List<GameObject> armorHandbookObjectList = new List<GameObject>();

    /// <summary>
    /// allHandbookDataDictionary is keyed by handbook tag. The two Enabled dictionaries keep only
    /// entries that UserdataController reports as enabled, and PopCardUseNode builds its list of
    /// choices from them.
    /// </summary>
    private Dictionary<string, HandbookData> allHandbookDataDictionary = new Dictionary<string, HandbookData>();
    private Dictionary<string, HandbookData> weaponHandbookEnabledDataDic = new Dictionary<string, HandbookData>();
    private Dictionary<string, HandbookData> armorHandbookEnabledDataDic = new Dictionary<string, HandbookData>();

    /// <summary>
    /// Current rank, 0 to 3, per base handbook tag. GetHandbookData adds a tag at 0 only when it is
    /// missing, so ranks raised by the upgrade methods survive reloads. A full item key is the base
    /// tag plus "_" plus the rank, so base tag "Bow" at rank 2 looks up "Bow_2".
    /// </summary>
    public Dictionary<string, int> weaponCurRankDic = new Dictionary<string, int>();
    public Dictionary<string, int> armorCurRankDic = new Dictionary<string, int>();
    #endregion

    #region Goods-物品栏

    /// <summary>
    /// Replaced with fresh data by every bag refresh, and the warehouse list by every warehouse
    /// refresh.
    /// </summary>
    private List<ItemData> curBagItemDataList = new List<ItemData>();
    public List<ItemData> curWarehouseItemDataList = new List<ItemData>();

    /// <summary>
    /// Slot objects created once at start; later refreshes rebind their data and never add or
    /// remove slots.
    /// </summary>
    private List<GameObject> bagItemObjectList = new List<GameObject>();
    private List<GameObject> warehouseItemObjectList = new List<GameObject>();

    /// <summary>
    /// Weapon and armor handbook entries with at least one piece held. It is cleared and refilled
    /// on each handbook refresh, and its values fill the synthesis handbook grid.
    /// </summary>
    private Dictionary<string, HandbookData> curOwnHandbookDataDic = new Dictionary<string, HandbookData>();
    #endregion

    #region Synthesize-合成系统

    public Button synthesizeBtn;
    public Text resultNameText;
    public Image resultImage;

    private List<GameObject> synBagItemObjectList = new List<GameObject>();
    private List<GameObject> synWarehouseItemObjectList = new List<GameObject>();
    private List<GameObject> synHandbookObjectList = new List<GameObject>();
    /// <summary>
    /// The four ingredient slots. Each slot's SynthesizeItemPrefab has an empty itemTag while the
    /// slot is empty, and each toggle's name carries the one-based slot number after its first
    /// underscore.
    /// </summary>
    public GameObject[] synItemToggleArray = new GameObject[4];

    /// <summary>
    /// Zero-based index of the selected ingredient slot, or -1 when none is selected; items are
    /// placed only into the selected slot.
    /// </summary>
    private int curSynItemToggleIndex = -1;
    private int preSynItemToggleIndex = -1;
    private string preSynItemTag = string.Empty;
    private string preSynItemName = string.Empty;
    /// <summary>
    /// Result of the latest RefreshResult; SynthesizeBtnPressed grants it without computing it
    /// again.
    /// </summary>
    private ItemData synthesizeResultData = new ItemData();
    #endregion

    #region CardUse-使用物品卡牌Node

    public GameObject cardUseNode;
    /// <summary>
    /// Entry chosen in the card-use list. It is reset to null each time the list opens and after a
    /// successful use, so CardUseBtnPressed can refuse when nothing has been chosen.
    /// </summary>
    private ItemData curCardUseItemData;
    public GameObject cardUseGrid;
    public ToggleGroup cardUseToggleGroup;
    public GameObject cardUseItemPrefab;
    public List<GameObject> cardUseItemObjList = new List<GameObject>();
    public Text cardUseText;
    /// <summary>
    /// Base tags of weapons already equipped with a use card. They are left out of the card-use
    /// list and hide the equip button; ZeroWeaponData takes a tag back out.
    /// </summary>
    private List<string> usingWeaponList = new List<string>();
    private int weaponCardUseTimes;			//允许使用装备使用卡的最大次数，2次
    private int armorCardUseTimes;			//允许使用防具使用卡的最大次数，2次
    /// <summary>
    /// Base tag of the single armor equipped with a card; each armor card use replaces it instead
    /// of adding to a list.
    /// </summary>
    private string usingArmorTag = string.Empty;
    private bool isWeaponCard = true;		//是否是武器卡
    /// <summary>
    /// Set right after the card list opens, and read by CardUseBtnPressed to spend the card from
    /// the same store in which it was found.
    /// </summary>
    private bool isWarehouseForWeaponArmorCard;//武器/防具卡来自背包还是仓库
    #endregion

    public GameObject mapThumbnailTipNode;		//查看地形通知

    private void Awake()
    {
        // Only the first instance to wake claims the singleton; a later instance leaves mInstance
        // pointing at the first.
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    private void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Builds all grids once; every Refresh method later assumes these slot lists already
        // exist.
        InitUI();
    }

    // Update is called once per frame
    void Update()
    {

    }
    #region 初始化

    /// <summary>
    /// 初始化UI
    /// </summary>
    void InitUI()
    {
        // Order matters. InitEquipNode fills curOwnHandbookDataDic, which InitSynthesizeNode
        // copies into the synthesis handbook grid. InitSynthesizeNode also creates the synthesis
        // bag slots that each bag refresh in InitBagNode rebinds.
        InitEquipNode();
        InitSynthesizeNode();
        InitBagNode();
    }
    #endregion

    //背包开放按钮
    public void OnBagOpenBtnPressed()
    {
        UIGameManager.mInstance.OpenBagAdMobMove();
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        // Slots are rebound every time the bag opens, so counts changed while it was hidden show
        // up on opening.
        bagNode.SetActive(true);
        RefreshBagItemObjectList();
        RefreshAllHandbookObjectList();
    }

    //背包关闭按钮
    public void OnBagCloseBtnPressed()
    {
        UIGameManager.mInstance.CloseBagAdMobMove();
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        bagNode.SetActive(false);
    }

    #region 切换TabToggle

    //总表Tab切换
    public void OnTabToggleValueChanged(Toggle toggle)
    {
        // Only the toggle being switched on acts, so the toggle turning off in the same group does
        // not switch panels a second time.
        if (toggle.isOn)
        {
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

            string name = toggle.gameObject.name;

            // Tabs are matched by GameObject name; a toggle with any other name falls to the
            // default case and changes nothing.
            switch (name)
            {
                case "Toggle(Equip)":
                    goodsNode.SetActive(false);
                    equipNode.SetActive(true);
                    synthesizeNode.SetActive(false);
                    break;
                case "Toggle(Goods)":
                    goodsNode.SetActive(true);
                    equipNode.SetActive(false);
                    synthesizeNode.SetActive(false);
                    break;
                case "Toggle(Synthesize)":
                    goodsNode.SetActive(false);
                    equipNode.SetActive(false);
                    synthesizeNode.SetActive(true);
                    break;

                default:
                    break;
            }
        }
    }
    #endregion

    //还原装扮
    public void RecoverBtnPressed()
    {
        // Clearing the selected tag and type hides the rank row, and makes rank-toggle changes
        // leave the weapon and armor names as they are. The preview then returns to the equipped
        // skin, armor and weapon.
        curHandBookTag = string.Empty;
        curHandBookType = string.Empty;

        if (handbookRankToggleNode.activeSelf)
        {
            handbookRankToggleNode.SetActive(false);
        }

        RefreshPlayerInBag(GameDataKit.GetCurEquipSkin(), GameDataKit.GetCurArmorName(), GameDataKit.GetCurWeaponName());
    }

    public void RefreshPlayerInBag(string skinArg, string armorArg, string weaponArg)
    {
        // On the cop team the preview always uses "Skin_Cop" and skinArg is ignored; curSkinName
        // keeps that value for later calls that pass it back in.
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            curSkinName = "Skin_Cop";
        }
        else
        {
            curSkinName = skinArg;
        }

        curArmorName = armorArg;
        curWeaponName = weaponArg;

        CharacterManagerInBag.mInstance.RefreshCharacter(curSkinName, curArmorName, curWeaponName);
    }

    //刷新图鉴等级Toggle
    private void RefreashHandbookRankToggle()
    {
        // An empty tag means no weapon or armor entry is selected, so the rank row is hidden and
        // nothing else is drawn.
        if (curHandBookTag == string.Empty)
        {
            if (handbookRankToggleNode.activeSelf)
            {
                handbookRankToggleNode.SetActive(false);
            }
        }
        else
        {
            if (!handbookRankToggleNode.activeSelf)
            {
                handbookRankToggleNode.SetActive(true);
            }

            string name = string.Empty;
            int currentRank = -1;

            // For each rank i from 0 to 3, the item key is the base tag plus "_i", so "Bow_0" to
            // "Bow_3". Each key must exist in the weapon or armor table, or the dictionary indexer
            // throws KeyNotFoundException.
            for (int i = 0; i < handbookRankLogo.Length; i++)
            {
                string weaponTag;
                string armorTag;

                switch (curHandBookType)
                {
                    case "Weapon":
                        weaponTag = curHandBookTag + "_" + i.ToString();
                        name = GameDataKit.GetAllWeaponDataDictionary()[weaponTag].name;
                        currentRank = weaponCurRankDic[curHandBookTag];

                        // Shows the equip marker on the rank actually worn, comparing full ranked
                        // tags such as "Bow_1".
                        if (UserdataController.GetCurWeaponTag() == weaponTag)
                        {
                            handbookRankEquipLogo[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            handbookRankEquipLogo[i].gameObject.SetActive(false);
                        }
                        break;
                    case "Armor":
                        armorTag = curHandBookTag + "_" + i.ToString();
                        name = GameDataKit.GetAllArmorDataDictionary()[armorTag].name;
                        currentRank = armorCurRankDic[curHandBookTag];

                        if (UserdataController.GetCurArmorTag() == armorTag)
                        {
                            handbookRankEquipLogo[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            handbookRankEquipLogo[i].gameObject.SetActive(false);
                        }
                        break;
                    default:
                        break;
                }

                // The rank icon is loaded from Resources under Images/Item, using the item name
                // after ToolClass.SantaItemName converts it.
                handbookRankLogo[i].sprite = Resources.Load("Images/Item/" + ToolClass.SantaItemName(name), typeof(Sprite)) as Sprite;

                // For an enabled entry, the current rank's title turns green and its toggle is
                // switched on, and the other titles turn white. For a locked entry, rank 0's
                // toggle is switched on and every title stays white.
                if (UserdataController.GetHandbookEnabled(curHandBookTag))
                {
                    if (i == currentRank)
                    {
                        handbookRankTitle[i].color = Color.green;
                        handbookRankToggle[i].isOn = true;
                    }
                    else
                    {
                        handbookRankTitle[i].color = Color.white;
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        handbookRankToggle[i].isOn = true;
                    }
                    handbookRankTitle[i].color = Color.white;
                }
            }
        }
    }

    //图鉴等级Toggle
    public void HandbookRankToggleValueChanged(Toggle toggle)
    {
        // Rank index is the name segment after the first underscore, minus one, so a toggle named
        // "Rank_3" selects rank 2. It is parsed before the isOn check, so a name with no
        // underscore or no number throws on every change.
        int index = int.Parse(toggle.name.Split('_')[1]) - 1;

        if (toggle.isOn)
        {
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

            // A type other than Weapon or Armor, including the empty type after RecoverBtnPressed,
            // leaves both names unchanged.
            switch (curHandBookType)
            {
                case "Weapon":
                    curWeaponName = GameDataKit.GetAllWeaponDataDictionary()[curHandBookTag + "_" + index.ToString()].name;
                    break;
                case "Armor":
                    curArmorName = GameDataKit.GetAllArmorDataDictionary()[curHandBookTag + "_" + index.ToString()].name;
                    break;
                default:
                    break;
            }

            // Only the preview changes here; nothing is equipped or saved.
            RefreshPlayerInBag(curSkinName, curArmorName, curWeaponName);
        }
    }
    #region 装备栏

    /// <summary>
    /// 初始化装备栏
    /// </summary>
    void InitEquipNode()
    {
        // The action buttons and the description stay empty until a handbook entry is clicked.
        equipBtn.gameObject.SetActive(false);
        enableBtn.gameObject.SetActive(false);
        upgradeBtn.gameObject.SetActive(false);

        pieceInstructionText.text = string.Empty;

        // GetHandbookData must run first. InstantiateAllHandbookObjectList reads the weapon and
        // armor lists it loads, and HandbookItemPressed later indexes the rank dictionaries it
        // seeds.
        GetHandbookData();
        InstantiateAllHandbookObjectList();

        curSkinName = GameDataKit.GetCurEquipSkin();
        curArmorName = GameDataKit.GetCurArmorName();
        curWeaponName = GameDataKit.GetCurWeaponName();
    }

    #region 切换TabToggle

    //切换TabToggle
    public void OnEquipTabToggleValueChanged(Toggle toggle)
    {
        if (toggle.isOn)
        {
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

            string name = toggle.gameObject.name;

            // Picks the equipment sub-view by toggle name; an unmatched name leaves all four
            // scroll views as they are.
            switch (name)
            {
                case "Toggle(Weapon)":
                    weaponScrollView.SetActive(true);
                    armorScrollView.SetActive(false);
                    capeScrollView.SetActive(false);
                    petScrollView.SetActive(false);
                    break;
                case "Toggle(Armor)":
                    weaponScrollView.SetActive(false);
                    armorScrollView.SetActive(true);
                    capeScrollView.SetActive(false);
                    petScrollView.SetActive(false);
                    break;
                case "Toggle(Cape)":
                    weaponScrollView.SetActive(false);
                    armorScrollView.SetActive(false);
                    capeScrollView.SetActive(true);
                    petScrollView.SetActive(false);
                    break;
                case "Toggle(Pet)":
                    weaponScrollView.SetActive(false);
                    armorScrollView.SetActive(false);
                    capeScrollView.SetActive(false);
                    petScrollView.SetActive(true);
                    break;
            }
        }
    }
    #endregion

    //激活按钮
    public void OnEnableBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        // Enabling costs synthesizeNum pieces from the handbook count: 5 pieces held with
        // synthesizeNum 3 leaves 2. The new count is copied onto curHandbookData. An entry that is
        // already enabled makes the button do nothing.
        if (curHandbookData.isEnabled == false)
        {
            UserdataController.SubHandbookNum(curHandbookData.tag, curHandbookData.synthesizeNum);
            UserdataController.SetHandbookEnabled(curHandbookData.tag, true);
            curHandbookData.num = UserdataController.GetHandbookNum(curHandbookData.tag);
            enableBtn.gameObject.SetActive(false);
            upgradeBtn.gameObject.SetActive(true);
            equipBtn.gameObject.SetActive(true);
            // GetHandbookData rebuilds the enabled dictionaries, which adds the new entry to the
            // card-use choices; the grids and the rank toggles are then redrawn.
            GetHandbookData();
            RefreshAllHandbookObjectList();
            RefreashHandbookRankToggle();

        }
    }

    //装备
    public void EquipBtnPressed()
    {
        // Equipping needs a use card of the matching kind. The bag is checked before the
        // warehouse, and the flag set after the list opens tells CardUseBtnPressed which store to
        // charge. With no card anywhere, a purchase offer for both card kinds opens. Types other
        // than Weapon and Armor do nothing.
        if (curHandBookType == "Weapon")    //需要安装武器使用卡
        {
            if (weaponCardUseTimes < 2)     //使用次数少于两次
            {
                if (UserdataController.GetBagItemNum("Weapon Use Card") > 0)    //背包有装备使用卡
                {
                    // Only the selected entry is offered here, unlike PopCardUseNode, which lists
                    // every enabled weapon not yet worn.
                    PopCurHandbookCardUseNode(true);
                    isWarehouseForWeaponArmorCard = false;
                }
                else if (UserdataController.GetWarehouseItemNum("Weapon Use Card") > 0)  //仓库有装备使用卡
                {
                    PopCurHandbookCardUseNode(true);
                    isWarehouseForWeaponArmorCard = true;
                }
                else
                {
                    UIQuickPurchaseManager.mInstance.PopTwoItemQuickPurchaseNode("Sorry! You can't equip the weapon because of your lack of Weapon Use Card.", "Weapon Use Card *5", "Armor Use Card *5", "$ 0.99", "$ 0.99", "Weapon Use Card", "Armor Use Card");
                }
            }
            else
            {
                // The counter reaches 2 through CardUseBtnPressed; from then on only this tip is
                // shown.
                UIGameManager.mInstance.PopTipNode("Only twice chances for using Weapon Use Card in this round!");

            }
        }
        else if (curHandBookType == "Armor") //需要安装防具使用卡
        {
            if (armorCardUseTimes < 2)
            {
                if (UserdataController.GetBagItemNum("Armor Use Card") > 0)
                {
                    PopCurHandbookCardUseNode(false);
                    isWarehouseForWeaponArmorCard = false;
                }
                else if (UserdataController.GetWarehouseItemNum("Armor Use Card") > 0)
                {
                    PopCurHandbookCardUseNode(false);
                    isWarehouseForWeaponArmorCard = true;
                }
                else
                {
                    UIQuickPurchaseManager.mInstance.PopTwoItemQuickPurchaseNode("Sorry! You can't equip the armor because of your lack of Armor Use Card.", "Weapon Use Card *5", "Armor Use Card *5", "$ 0.99", "$ 0.99", "Weapon Use Card", "Armor Use Card");
                }
            }
            else
            {
                UIGameManager.mInstance.PopTipNode("Only twice chances for using Armor Use Cards in this round!");
            }
        }
    }

    //打造
    public void OnSmeltBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        // Switching these two toggles on selects the synthesis tab and its handbook sub-tab.
        synthesizeToggle.isOn = true;
        syntheHandbookToggle.isOn = true;
    }

    //升级
    public void OnUpgradeBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        // The gem tier follows the current rank. Rank 0 costs Gem-Lv1 and rank 1 costs Gem-Lv2.
        // Rank 2 costs Gem-Lv3 but first needs the weapon master rune, otherwise a rune purchase
        // offer opens. Rank 3 matches no case, and HandbookItemPressed hides the button at that
        // rank.
        if (curHandbookData.type == HandbookType.Weapon.ToString())
        {
            switch (weaponCurRankDic[curHandbookData.tag])
            {
                case 0:
                    UIGameManager.mInstance.PopGeneralTipNode("Cost a Gem-Lv1 to upgrade the weapon. Gems in bag cost priority.", "Upgrade");
                    // The upgrade itself waits until the shared tip button is pressed; the
                    // listener captures which gem tier to spend.
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        UpgradeWeaponWithGem("Gem-Lv1");
                    });
                    break;
                case 1:
                    UIGameManager.mInstance.PopGeneralTipNode("Cost a Gem-Lv2 to upgrade the weapon. Gems in bag cost priority.", "Upgrade");
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        UpgradeWeaponWithGem("Gem-Lv2");
                    });
                    break;
                case 2:
                    if (UserdataController.GetRuneWeaponMasterEnabled())
                    {
                        UIGameManager.mInstance.PopGeneralTipNode("Cost a Gem-Lv3 to upgrade the weapon. Gems in bag cost priority.", "Upgrade");
                        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                        {
                            UpgradeWeaponWithGem("Gem-Lv3");
                        });
                    }
                    else
                    {
                        UIQuickPurchaseManager.mInstance.PopMasterQuickPurchaseNode("Rune-WeaponMaster");
                    }
                    break;
            }
        }
        else if (curHandbookData.type == HandbookType.Armor.ToString())
        {
            // Same tiering for armor, with the armor master rune gating the step from rank 2 to
            // rank 3.
            switch (armorCurRankDic[curHandbookData.tag])
            {
                case 0:
                    UIGameManager.mInstance.PopGeneralTipNode("Cost a Gem-Lv1 to upgrade the armor. Gems in bag cost priority.", "Upgrade");
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        UpgradeArmorWithGem("Gem-Lv1");
                    });
                    break;
                case 1:
                    UIGameManager.mInstance.PopGeneralTipNode("Cost a Gem-Lv2 to upgrade the armor. Gems in bag cost priority.", "Upgrade");
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        UpgradeArmorWithGem("Gem-Lv2");
                    });
                    break;
                case 2:
                    if (UserdataController.GetRuneArmorMasterEnabled())
                    {
                        UIGameManager.mInstance.PopGeneralTipNode("Cost a Gem-Lv3 to upgrade the armor. Gems in bag cost priority.", "Upgrade");
                        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                        {
                            UpgradeArmorWithGem("Gem-Lv3");
                        });
                    }
                    else
                    {
                        UIQuickPurchaseManager.mInstance.PopMasterQuickPurchaseNode("Rune-ArmorMaster");
                    }
                    break;
            }
        }
    }

    private void UpgradeWeaponWithGem(string gemTag)
    {
        UIGameManager.mInstance.CloseGeneralTipNode();
        // Gems in the bag are spent before those in the warehouse, and each branch redraws only
        // the store it took from. At rank 1 with one Gem-Lv2 in the bag, the gem count drops by
        // one, the rank becomes 2, and the new data uses key "Bow_2".
        if (UserdataController.GetBagItemNum(gemTag) > 0)
        {
            UserdataController.SubBagItemNum(gemTag, 1);
            weaponCurRankDic[curHandbookData.tag]++;
            // Passes the props bar a copy of the selected entry with count 1 and the new rank's
            // tag and name; the remaining fields come from curHandbookData.
            HandbookData data = new HandbookData();
            data.tag = curHandbookData.tag + "_" + weaponCurRankDic[curHandbookData.tag].ToString();
            data.name = GameDataKit.GetAllWeaponDataDictionary()[data.tag].name;
            data.num = 1;
            data.synthesizeNum = curHandbookData.synthesizeNum;
            data.intro = curHandbookData.intro;
            data.isEnabled = curHandbookData.isEnabled;
            data.isHandbook = curHandbookData.isHandbook;

            UIPropsBarDirector.mInstance.UpdatePropBarAfterWeaponUpgrade(data);

            RefreshBagItemObjectList();
            // Redrawing the rank toggles moves the green title and the selected toggle to the new
            // rank.
            RefreashHandbookRankToggle();

            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.synthesizeSuccess);
            UIMessageManager.mInstance.PopOneMessage("Upgrade Success!", UIMessageManager.mInstance.popParentBag);
        }
        else if (UserdataController.GetWarehouseItemNum(gemTag) > 0)
        {
            UserdataController.SubWarehouseItemNum(gemTag, 1);
            weaponCurRankDic[curHandbookData.tag]++;
            HandbookData data = new HandbookData();
            data.tag = curHandbookData.tag + "_" + weaponCurRankDic[curHandbookData.tag].ToString();
            data.name = GameDataKit.GetAllWeaponDataDictionary()[data.tag].name;
            data.num = 1;
            data.synthesizeNum = curHandbookData.synthesizeNum;
            data.intro = curHandbookData.intro;
            data.isEnabled = curHandbookData.isEnabled;
            data.isHandbook = curHandbookData.isHandbook;

            UIPropsBarDirector.mInstance.UpdatePropBarAfterWeaponUpgrade(data);

            RefreshWarehouseItemObjectList();
            RefreashHandbookRankToggle();

            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.synthesizeSuccess);
            UIMessageManager.mInstance.PopOneMessage("Upgrade Success!", UIMessageManager.mInstance.popParentBag);
        }
        else
        {
            // A missing Gem-Lv3 only shows a tip; a missing Gem-Lv1 or Gem-Lv2 opens a gem
            // purchase offer.
            if (gemTag == "Gem-Lv3")
            {
                UIGameManager.mInstance.PopTipNode(gemTag + " Lack!");
            }
            else
            {
                UIQuickPurchaseManager.mInstance.PopGemQuickPurchaseNode(gemTag);
            }
        }
    }

    private void UpgradeArmorWithGem(string gemTag)
    {
        UIGameManager.mInstance.CloseGeneralTipNode();
        // Same flow as UpgradeWeaponWithGem, except that the props bar is not touched and the
        // player's attributes may be updated instead.
        if (UserdataController.GetBagItemNum(gemTag) > 0)
        {
            UserdataController.SubBagItemNum(gemTag, 1);
            armorCurRankDic[curHandbookData.tag]++;
            HandbookData data = new HandbookData();
            data.tag = curHandbookData.tag + "_" + armorCurRankDic[curHandbookData.tag].ToString();
            data.name = GameDataKit.GetAllArmorDataDictionary()[data.tag].name;
            data.num = 1;
            data.synthesizeNum = curHandbookData.synthesizeNum;
            data.intro = curHandbookData.intro;
            data.isEnabled = curHandbookData.isEnabled;
            data.isHandbook = curHandbookData.isHandbook;

            // Attributes are updated only when the worn armor has this base tag, which is the worn
            // tag's text before its first underscore, so "Coat_1" gives "Coat".
            if (UserdataController.GetCurArmorTag().Split('_')[0] == curHandbookData.tag)
            {
                JBRoomLogic.mInstance.UpdatePlayerAttributesAfterArmorChanged(data);
            }

            RefreshBagItemObjectList();
            RefreashHandbookRankToggle();

            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.synthesizeSuccess);
            UIMessageManager.mInstance.PopOneMessage("Upgrade Success!", UIMessageManager.mInstance.popParentBag);
        }
        else if (UserdataController.GetWarehouseItemNum(gemTag) > 0)
        {
            UserdataController.SubWarehouseItemNum(gemTag, 1);
            armorCurRankDic[curHandbookData.tag]++;
            HandbookData data = new HandbookData();
            data.tag = curHandbookData.tag + "_" + armorCurRankDic[curHandbookData.tag].ToString();
            data.name = GameDataKit.GetAllArmorDataDictionary()[data.tag].name;
            data.num = 1;
            data.synthesizeNum = curHandbookData.synthesizeNum;
            data.intro = curHandbookData.intro;
            data.isEnabled = curHandbookData.isEnabled;
            data.isHandbook = curHandbookData.isHandbook;

            if (UserdataController.GetCurArmorTag().Split('_')[0] == curHandbookData.tag)
            {
                JBRoomLogic.mInstance.UpdatePlayerAttributesAfterArmorChanged(data);
            }

            RefreshWarehouseItemObjectList();
            RefreashHandbookRankToggle();

            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.synthesizeSuccess);
            UIMessageManager.mInstance.PopOneMessage("Upgrade Success!", UIMessageManager.mInstance.popParentBag);
        }
        else
        {
            if (gemTag == "Gem-Lv3")
            {
                UIGameManager.mInstance.PopTipNode(gemTag + " Lack!");
            }
            else
            {
                UIQuickPurchaseManager.mInstance.PopGemQuickPurchaseNode(gemTag);
            }
        }
    }
    #region 合成

    //切换合成背包和图鉴TabToggle
    public void OnSynthesizeTabToggleValueChanged(Toggle toggle)
    {
        if (toggle.isOn)
        {
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

            string name = toggle.gameObject.name;

            switch (name)
            {
                // Switching sub-view empties all four ingredient slots. At that moment the slots
                // still hold items from the view being left, so moving to the bag view returns
                // them as handbook pieces, and moving to the handbook view returns them as bag
                // items. The activeSelf check skips this when the requested view is already
                // showing.
                case "Toggle(SyntheGoods)":
                    if (!syntheBagScrollView.activeSelf)
                    {
                        syntheBagScrollView.SetActive(true);
                        handbookScrollView.SetActive(false);

                        ClearSynItemToggleArray(true);
                    }

                    break;
                case "Toggle(SyntheHandbook)":
                    if (!handbookScrollView.activeSelf)
                    {
                        syntheBagScrollView.SetActive(false);
                        handbookScrollView.SetActive(true);

                        ClearSynItemToggleArray(false);
                    }
                    break;
            }
        }
    }

    //合成按钮
    public void OnSynthesizeBtnPressed()
    {
        // Only plays the click sound; granting a result is done by SynthesizeBtnPressed.
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
    }
    #endregion
    #endregion

    #region 装备图鉴

    //获取装备信息
    void GetHandbookData()
    {
        // The Nil list is scanned for both weapon and armor entries. Every tag in it must be
        // unique, because Dictionary.Add throws ArgumentException on a duplicate key.
        allHandbookDataList = GameDataKit.GetHandbookDataListByType(HandbookType.Nil);

        // The lookup dictionaries are rebuilt on each call, while the rank dictionaries are only
        // extended.
        allHandbookDataDictionary.Clear();
        weaponHandbookEnabledDataDic.Clear();
        armorHandbookEnabledDataDic.Clear();

        for (int i = 0; i < allHandbookDataList.Count; i++)
        {
            allHandbookDataDictionary.Add(allHandbookDataList[i].tag, allHandbookDataList[i]);

            if (allHandbookDataList[i].type == "Weapon")
            {
                if (UserdataController.GetHandbookEnabled(allHandbookDataList[i].tag))
                {
                    weaponHandbookEnabledDataDic.Add(allHandbookDataList[i].tag, allHandbookDataList[i]);
                }

                // New tags start at rank 0; existing ranks are kept.
                if (!weaponCurRankDic.ContainsKey(allHandbookDataList[i].tag))
                {
                    weaponCurRankDic.Add(allHandbookDataList[i].tag, 0);
                }
            }
            else if (allHandbookDataList[i].type == "Armor")
            {
                if (UserdataController.GetHandbookEnabled(allHandbookDataList[i].tag))
                {
                    armorHandbookEnabledDataDic.Add(allHandbookDataList[i].tag, allHandbookDataList[i]);
                }

                if (!armorCurRankDic.ContainsKey(allHandbookDataList[i].tag))
                {
                    armorCurRankDic.Add(allHandbookDataList[i].tag, 0);
                }
            }
        }

        // These per-type lists supply the weapon and armor handbook grids.
        weaponHandbookDataList = GameDataKit.GetHandbookDataListByType(HandbookType.Weapon);
        armorHandbookDataList = GameDataKit.GetHandbookDataListByType(HandbookType.Armor);
    }

    /// <summary>
    /// 角色重新选择后才能重置初始装备，此方法将解决该问题
    /// </summary>
    public void RefreshBagAfterRoleAllocated()
    {
        // Reloads data, redraws the handbook grids (which also redraws the synthesis handbook
        // grid), redraws the warehouse, and finally resets the preview through RecoverBtnPressed,
        // which reads the current team for the skin.
        GetHandbookData();
        RefreshAllHandbookObjectList();
        RefreshWarehouseItemObjectList();
        RecoverBtnPressed();
    }

    void InstantiateAllHandbookObjectList()
    {
        // Cleared once here so that the weapon call and the armor call add into one owned set.
        curOwnHandbookDataDic.Clear();

        InstantiateHandbookObjectList(weaponHandbookDataList, weaponHandbookObjectList, weaponGrid);
        InstantiateHandbookObjectList(armorHandbookDataList, armorHandbookObjectList, armorGrid);
    }

    void InstantiateHandbookObjectList(List<HandbookData> handbookDataList, List<GameObject> handbookObjectList, GameObject parent)
    {
        // Old slots are first copied to a separate list, because removing from a List while a
        // foreach runs over it throws InvalidOperationException. DestroyImmediate removes them at
        // once, before the 16 new slots are parented.
        List<GameObject> destroys = new List<GameObject>();

        foreach (var item in handbookObjectList)
        {
            destroys.Add(item);
        }

        foreach (var item in destroys)
        {
            handbookObjectList.Remove(item);
            DestroyImmediate(item);
        }

        // Always 16 slots. Entries past the sixteenth get no slot, and slots past the data count
        // are bound to null and show as blanks.
        for (int i = 0; i < 16; i++)
        {
            GameObject obj = Instantiate(itemPrefab);
            obj.transform.SetParent(parent.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);
            if (i < handbookDataList.Count)
            {
                obj.GetComponent<ItemPrefab>().ReadHandbookData(i, handbookDataList[i], false);

                // An entry counts as owned when its saved piece count is above zero and its type
                // is neither Cape nor Pet.
                if (UserdataController.GetHandbookNum(handbookDataList[i].tag) > 0 && handbookDataList[i].type != "Cape" && handbookDataList[i].type != "Pet")
                {
                    curOwnHandbookDataDic.Add(handbookDataList[i].tag, handbookDataList[i]);
                }
            }
            else
            {
                obj.GetComponent<ItemPrefab>().ReadHandbookData(i, null, false);
            }

            handbookObjectList.Add(obj);

            // obj is declared inside the loop, so each listener captures its own slot.
            obj.GetComponent<ItemPrefab>().btn.onClick.AddListener(delegate () { HandbookItemPressed(obj); });
        }
    }

    void RefreshHandbookObjectListByType(HandbookType type, List<HandbookData> handbookDataList, List<GameObject> handbookObjectList)
    {
        // The reloaded list is kept only in the parameter; the fields passed in were already
        // reloaded by GetHandbookData in RefreshAllHandbookObjectList. Ownership is read here from
        // the num field of the reloaded data.
        handbookDataList = GameDataKit.GetHandbookDataListByType(type);

        for (int i = 0; i < handbookObjectList.Count; i++)
        {
            if (i < handbookDataList.Count)
            {
                handbookObjectList[i].GetComponent<ItemPrefab>().ReadHandbookData(i, handbookDataList[i], false);

                if (handbookDataList[i].num > 0)
                {
                    // Add throws on a tag that is already present, so callers must clear
                    // curOwnHandbookDataDic first, as RefreshAllHandbookObjectList does.
                    curOwnHandbookDataDic.Add(handbookDataList[i].tag, handbookDataList[i]);
                }
            }
            else
            {
                handbookObjectList[i].GetComponent<ItemPrefab>().ReadHandbookData(i, null, false);
            }
        }
    }

    //刷新图鉴物品栏
    public void RefreshAllHandbookObjectList()
    {
        // Order: reload the data, clear the owned set, rebind the weapon slots and then the armor
        // slots (which refills the owned set), and then copy the owned set into the synthesis
        // handbook grid.
        GetHandbookData();
        curOwnHandbookDataDic.Clear();
        RefreshHandbookObjectListByType(HandbookType.Weapon, weaponHandbookDataList, weaponHandbookObjectList);
        RefreshHandbookObjectListByType(HandbookType.Armor, armorHandbookDataList, armorHandbookObjectList);
        RefreshSynHandbookObjectList();
    }

    //点击图鉴物品栏
    public void HandbookItemPressed(GameObject sender)
    {
        // A blank slot has null data; clicking it clears the selection and the preview for the
        // visible collection instead.
        if (sender.GetComponent<ItemPrefab>().handBookData != null)
        {
            curHandbookObj = sender;
            curHandbookIndex = sender.GetComponent<ItemPrefab>().index;
            curHandbookData = sender.GetComponent<ItemPrefab>().handBookData;

            // The title shown is the sprite name of the slot's logo, not the data's name field.
            string nameStr = sender.GetComponent<ItemPrefab>().logoImage.sprite.name;
            string tag = curHandbookData.tag;

            pieceInstructionText.text = nameStr + "\n" + curHandbookData.intro;

            // For an enabled entry, the upgrade button shows below rank 3, and the equip button
            // shows unless the entry is already worn through a card (usingWeaponList for weapons,
            // usingArmorTag for armor).
            if (curHandbookData.isEnabled)
            {
                enableBtn.gameObject.SetActive(false);

                if (curHandbookData.type == HandbookType.Weapon.ToString())
                {
                    if (weaponCurRankDic[curHandbookData.tag] < 3)
                    {
                        upgradeBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        upgradeBtn.gameObject.SetActive(false);
                    }

                    if (usingWeaponList.Contains(curHandbookData.tag))
                    {
                        equipBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        equipBtn.gameObject.SetActive(true);
                    }
                }
                else if (curHandbookData.type == HandbookType.Armor.ToString())
                {
                    if (armorCurRankDic[curHandbookData.tag] < 3)
                    {
                        upgradeBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        upgradeBtn.gameObject.SetActive(false);
                    }

                    if (usingArmorTag == curHandbookData.tag)
                    {
                        equipBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        equipBtn.gameObject.SetActive(true);
                    }
                }
                else
                {
                    upgradeBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                equipBtn.gameObject.SetActive(false);
                upgradeBtn.gameObject.SetActive(false);

                // For a locked entry, only the enable button can show, and only once the held
                // pieces reach synthesizeNum, such as 3 held against a synthesizeNum of 3.
                if (UserdataController.GetHandbookNum(tag) >= curHandbookData.synthesizeNum)
                {
                    enableBtn.gameObject.SetActive(true);
                }
                else
                {
                    enableBtn.gameObject.SetActive(false);
                }
            }

            // Previews the entry at its current rank, so base tag "Bow" at rank 1 previews the
            // "Bow_1" item. It also records the selection that the rank toggles and
            // EquipBtnPressed use. Other types keep the previous tag and type.
            switch (curHandbookData.type)//和非handbook部分联动
            {
                case "Weapon":
                    string weaponTag = curHandbookData.tag + "_" + weaponCurRankDic[curHandbookData.tag].ToString();

                    curWeaponName = GameDataKit.GetAllWeaponDataDictionary()[weaponTag].name;
                    curHandBookTag = curHandbookData.tag;
                    curHandBookType = "Weapon";
                    break;
                case "Armor":
                    string armorTag = curHandbookData.tag + "_" + armorCurRankDic[curHandbookData.tag].ToString();

                    curArmorName = GameDataKit.GetAllArmorDataDictionary()[armorTag].name;
                    curHandBookTag = curHandbookData.tag;
                    curHandBookType = "Armor";
                    break;
                default:
                    break;
            }

            // The rank row is shown for any entry that has data; RefreashHandbookRankToggle below
            // hides it again only when the tag is empty.
            if (!handbookRankToggleNode.activeSelf)
            {
                handbookRankToggleNode.SetActive(true);
            }
        }
        else
        {
            curHandBookTag = string.Empty;

            // Only the collection whose view is showing loses its preview item.
            if (weaponScrollView.activeSelf)
            {
                curWeaponName = string.Empty;
            }
            else if (armorScrollView.activeSelf)
            {
                curArmorName = string.Empty;
            }

            enableBtn.gameObject.SetActive(false);
            upgradeBtn.gameObject.SetActive(false);
            equipBtn.gameObject.SetActive(false);
        }

        // Runs for both branches, so the preview and the rank row always follow the latest click.
        RefreshPlayerInBag(curSkinName, curArmorName, curWeaponName);
        RefreashHandbookRankToggle();
    }
    #endregion

    #region 物品栏

    /// <summary>
    /// 初始化物品栏
    /// </summary>
    void InitBagNode()
    {
        goodsInstructionText.text = string.Empty;

        // Slots must exist before a refresh can bind data into them, and the same holds for the
        // warehouse pair below.
        InstantiateBagItemObjectList();
        RefreshBagItemObjectList();

        InstantiateWarehouseItemObjectList();
        RefreshWarehouseItemObjectList();
    }

    /// <summary>
    /// 初始化背包物品栏
    /// </summary>
    void InstantiateBagItemObjectList()
    {
        // Fixed at 35 bag slots, each starting blank; every listener captures its own iteration's
        // obj.
        for (int i = 0; i < 35; i++)
        {
            GameObject obj = Instantiate(itemPrefab);
            obj.transform.SetParent(bagGrid.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);

            obj.GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            bagItemObjectList.Add(obj);

            obj.GetComponent<ItemPrefab>().btn.onClick.AddListener(delegate ()
            {
                BagItemPressed(obj);
            });
        }
    }

    /// <summary>
    /// 刷新背包物品栏
    /// </summary>
    void RefreshBagItemObjectList()
    {
        curBagItemDataList.Clear();

        curBagItemDataList = GameDataKit.GetCurBagItemDataList();

        // Slots beyond the bag's item count are bound to null and show empty; items beyond the
        // 35th have no slot.
        int objectCount = bagItemObjectList.Count;

        for (int i = 0; i < objectCount; i++)
        {
            if (i < curBagItemDataList.Count)
            {
                bagItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, curBagItemDataList[i], true);
            }
            else
            {
                bagItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            }
        }

        // The synthesis bag grid shows the same bag data, so each bag refresh also redraws it.
        RefreshSynBagItemObjectList();
    }

    /// <summary>
    /// 按下背包物品
    /// </summary>
    public void BagItemPressed(GameObject sender)
    {
        ItemData data = sender.GetComponent<ItemPrefab>().itemData;

        if (data != null)
        {
            goodsInstructionText.text = data.name + "\n\n" + data.intro;

            bool success;

            // Special tags are handled by name. Any other item is moved onto the props bar slot
            // currently selected there; a curSelectIndex of -1 means none is selected, and the
            // click then only shows the description.
            switch (data.tag)
            {
                case "Weapon Use Card":
                    // A use card clicked in the bag opens the list of all enabled entries not yet
                    // worn, and the flag records that the card came from the bag.
                    if (weaponCardUseTimes < 2)
                    {
                        PopCardUseNode(true);
                        isWarehouseForWeaponArmorCard = false;
                    }
                    else
                    {
                        UIGameManager.mInstance.PopTipNode("Only twice chances for using Weapon Use Card in this round!");
                    }
                    break;
                case "Armor Use Card":
                    if (armorCardUseTimes < 2)
                    {
                        PopCardUseNode(false);
                        isWarehouseForWeaponArmorCard = false;
                    }
                    else
                    {
                        UIGameManager.mInstance.PopTipNode("Only twice chances for using Armor Use Card in this round!");
                    }
                    break;
                case "Insulating Gloves":

                    // The gloves are used up only when the tip's OK button is pressed, through
                    // EquipGlovesEvent.
                    UIGameManager.mInstance.PopGeneralTipNode("Equip Insulating Gloves to prevent from electrical shock.", "OK");
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        EquipGlovesEvent();
                    });
                    break;
                case "Map":
                    mapThumbnailTipNode.SetActive(true);
                    // A Map is spent as soon as it is clicked, and the map overview opens.
                    UserdataController.SubBagItemNum("Map", 1);
                    RefreshBagItemObjectList();
                    break;
                default:
                    if (UIPropsBarDirector.mInstance.curSelectIndex != -1)
                    {
                        success = UIPropsBarDirector.mInstance.UpdatePropBarByEquipBagItem(data);

                        if (success)
                        {
                            // On success the whole count of the item is removed, so a stack of 3
                            // subtracts 3.
                            UserdataController.SubItemNum(data.tag, data.num);
                            RefreshBagItemObjectList();
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 初始化仓库物品栏
    /// </summary>
    void InstantiateWarehouseItemObjectList()
    {
        // Fixed at 14 warehouse slots, built the same way as the bag slots.
        for (int i = 0; i < 14; i++)
        {
            GameObject obj = Instantiate(itemPrefab);
            obj.transform.SetParent(warehouseGrid.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);

            obj.GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            warehouseItemObjectList.Add(obj);

            obj.GetComponent<ItemPrefab>().btn.onClick.AddListener(delegate ()
            {
                WarehouseItemPressed(obj);
            });
        }
    }

    /// <summary>
    /// 刷新仓库物品栏
    /// </summary>
    void RefreshWarehouseItemObjectList()
    {
        // Slots past the warehouse item count are blanked, and items past the fourteenth are not
        // shown.
        curWarehouseItemDataList.Clear();

        curWarehouseItemDataList = GameDataKit.GetCurWarehouseItemDataList();

        int objectCount = warehouseItemObjectList.Count;

        for (int i = 0; i < objectCount; i++)
        {
            if (i < curWarehouseItemDataList.Count)
            {
                warehouseItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, curWarehouseItemDataList[i], true);
            }
            else
            {
                warehouseItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            }
        }
    }

    public void WarehouseItemPressed(GameObject sender)
    {
        ItemData itemData = new ItemData();
        // The new ItemData is replaced at once by the slot's data. The potion listeners below
        // capture itemData, so they act on the item that was clicked.
        itemData = sender.GetComponent<ItemPrefab>().itemData;

        if (itemData != null)
        {
            goodsInstructionText.text = itemData.name + "\n\n" + itemData.intro;

            switch (itemData.tag)
            {
                // Once confirmed, Cop and Spy cards set a flag on the local character through the
                // handlers below.
                case "Cop Card":
                    UIGameManager.mInstance.PopGeneralTipNode("Cost a Cop Card to act as a cop!", "Use Card");
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        CopCardUseBtnPressed();
                    });
                    break;
                case "Spy Card":
                    UIGameManager.mInstance.PopGeneralTipNode("Cost a Spy Card to act as a spy!", "Use Card");
                    UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                    {
                        SpyCardUseBtnPressed();
                    });
                    break;
                // Same use-card flow as in the bag, except that the flag records the warehouse as
                // the card's source.
                case "Weapon Use Card":
                    if (weaponCardUseTimes < 2)
                    {
                        PopCardUseNode(true);
                        isWarehouseForWeaponArmorCard = true;
                    }
                    else
                    {
                        UIGameManager.mInstance.PopTipNode("Only twice chances for using Weapon Use Card in this round!");
                    }
                    break;
                case "Armor Use Card":
                    if (armorCardUseTimes < 2)
                    {
                        PopCardUseNode(false);
                        isWarehouseForWeaponArmorCard = true;
                    }
                    else
                    {
                        UIGameManager.mInstance.PopTipNode("Only twice chances for using Armor Use Card in this round!");
                    }
                    break;
                case "Name Modify Card":

                    break;
                case "Sprint Potion":
                    // A potion cannot be started while the same effect is active; otherwise using
                    // it waits for confirmation on the tip button.
                    if (JBRoomLogic.mInstance.localCharacter.playerLogic.isSprintActive)
                    {
                        UIGameManager.mInstance.PopTipNode("The Sprint Potion is active! Please use later!");
                    }
                    else
                    {
                        UIGameManager.mInstance.PopGeneralTipNode("Use a Sprint Potion!", "Use");
                        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                        {
                            SprintPotionUseBtnPressed(itemData);
                        });
                    }
                    break;
                case "Rage Potion":
                    if (JBRoomLogic.mInstance.localCharacter.playerLogic.isRageActive)
                    {
                        UIGameManager.mInstance.PopTipNode("The Rage Potion is active! Please use later!");
                    }
                    else
                    {
                        UIGameManager.mInstance.PopGeneralTipNode("Use a Rage Potion!", "Use");
                        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                        {
                            RagePotionUseBtnPressed(itemData);
                        });
                    }
                    break;
                case "Recovery Potion":
                    if (JBRoomLogic.mInstance.localCharacter.playerLogic.isRecoveryActive)
                    {
                        UIGameManager.mInstance.PopTipNode("The Recovery Potion is active! Please use later!");
                    }
                    else
                    {
                        UIGameManager.mInstance.PopGeneralTipNode("Use a Recovery Potion!", "Use");
                        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate ()
                        {
                            RecoveryPotionUseBtnPressed(itemData);
                        });
                    }
                    break;
                default:
                    break;
            }
        }
    }

    #region 药水等道具卡使用

    public void SprintPotionUseBtnPressed(ItemData itemData)
    {
        // Closes the tip and the bag, spends one potion from the warehouse, redraws the warehouse
        // and then starts the effect on the local character; the two handlers below follow the
        // same steps.
        UIGameManager.mInstance.CloseBagAdMobMove();
        UIGameManager.mInstance.generalTipNode.SetActive(false);
        bagNode.SetActive(false);
        UserdataController.SubWarehouseItemNum(itemData.tag, 1);
        RefreshWarehouseItemObjectList();
        JBRoomLogic.mInstance.localCharacter.playerLogic.UsingSprintPotion();
    }

    public void RagePotionUseBtnPressed(ItemData itemData)
    {
        UIGameManager.mInstance.CloseBagAdMobMove();
        UIGameManager.mInstance.generalTipNode.SetActive(false);
        bagNode.SetActive(false);
        UserdataController.SubWarehouseItemNum(itemData.tag, 1);
        RefreshWarehouseItemObjectList();
        JBRoomLogic.mInstance.localCharacter.playerLogic.UsingRagePotion();
    }

    public void RecoveryPotionUseBtnPressed(ItemData itemData)
    {
        UIGameManager.mInstance.CloseBagAdMobMove();
        UIGameManager.mInstance.generalTipNode.SetActive(false);
        bagNode.SetActive(false);
        UserdataController.SubWarehouseItemNum(itemData.tag, 1);
        RefreshWarehouseItemObjectList();
        JBRoomLogic.mInstance.localCharacter.playerLogic.UsingRecoveryPotion();
    }
    #endregion

    public void CopCardUseBtnPressed()
    {
        UIGameManager.mInstance.generalTipNode.SetActive(false);
        // Only sets the flag on the local character after closing the tip.
        JBRoomLogic.mInstance.localCharacter.useCopCard = true;
    }

    public void SpyCardUseBtnPressed()
    {
        UIGameManager.mInstance.generalTipNode.SetActive(false);
        JBRoomLogic.mInstance.localCharacter.useSpyCard = true;
    }

    public void NameChangeBtnPressed()
    {

    }
    #endregion

    #region 合成系统

    /// <summary>
    /// 初始化合成系统
    /// </summary>
    void InitSynthesizeNode()
    {
        // Synthesis handbook slots are filled from curOwnHandbookDataDic, which InitEquipNode has
        // already filled.
        InstantiateSynHandbookObjectList();
        InstantiateSynBagItemObjectList();

        InitSynItemArea();
    }

    #region 合成图鉴

    /// <summary>
    /// 初始化合成图鉴物品栏
    /// </summary>
    void InstantiateSynHandbookObjectList()
    {
        synHandbookObjectList.Clear();

        List<HandbookData> curOwnHandBookDataList = new List<HandbookData>();

        foreach (var item in curOwnHandbookDataDic)
        {
            curOwnHandBookDataList.Add(item.Value);
        }

        // Always 30 slots. Owned entries fill the first ones in dictionary enumeration order, and
        // the rest are blank.
        for (int i = 0; i < 30; i++)
        {
            GameObject obj = Instantiate(itemPrefab);
            obj.transform.SetParent(handbookGrid.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);

            if (i < curOwnHandBookDataList.Count)
            {
                obj.GetComponent<ItemPrefab>().ReadHandbookData(i, curOwnHandBookDataList[i], true);
            }
            else
            {
                obj.GetComponent<ItemPrefab>().ReadHandbookData(i, null, false);
            }

            obj.GetComponent<ItemPrefab>().btn.onClick.AddListener(delegate () { SynHandbookItemPressed(obj); });

            synHandbookObjectList.Add(obj);
        }
    }

    /// <summary>
    /// 刷新合成图鉴物品栏
    /// </summary>
    void RefreshSynHandbookObjectList()
    {
        // Indexes slots 0 to 29 directly, so InstantiateSynHandbookObjectList must have created
        // them before this runs.
        List<HandbookData> curOwnHandBookDataList = new List<HandbookData>();

        foreach (var item in curOwnHandbookDataDic)
        {
            curOwnHandBookDataList.Add(item.Value);
        }

        for (int i = 0; i < 30; i++)
        {
            if (i < curOwnHandBookDataList.Count)
            {
                synHandbookObjectList[i].GetComponent<ItemPrefab>().ReadHandbookData(i, curOwnHandBookDataList[i], true);
            }
            else
            {
                synHandbookObjectList[i].GetComponent<ItemPrefab>().ReadHandbookData(i, null, false);
            }
        }
    }

    /// <summary>
    /// 按下合成图鉴
    /// </summary>
    public void SynHandbookItemPressed(GameObject sender)
    {
        // A piece goes only into the selected slot; while no slot is selected (-1) the click is
        // ignored.
        if (curSynItemToggleIndex != -1)
        {
            if (sender.GetComponent<ItemPrefab>().handBookData != null)
            {
                string tag = sender.GetComponent<ItemPrefab>().handBookData.tag;
                string nameStr = sender.GetComponent<ItemPrefab>().handBookData.name;

                string tempTag = synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().itemTag;

                // When the slot is already filled, its piece is returned before the new one is
                // taken. Each slot therefore holds one piece at most, and the counts stay
                // balanced.
                if (tempTag != string.Empty)
                {
                    UserdataController.AddHandbookNum(tempTag, 1);
                }

                UserdataController.SubHandbookNum(tag, 1);
                synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().ReadItemData(tag, nameStr);

                // The grids are redrawn first, and then the result is recomputed, which draws a
                // new random roll in handbook mode.
                RefreshAllHandbookObjectList();
                RefreshResult();
            }
        }
    }
    #endregion

    #region 合成背包

    /// <summary>
    /// 初始化合成背包物品栏
    /// </summary>
    void InstantiateSynBagItemObjectList()
    {
        // Fixed at 35 slots, matching the bag grid so both can show the same bag data.
        for (int i = 0; i < 35; i++)
        {
            GameObject obj = Instantiate(itemPrefab);
            obj.transform.SetParent(syntheBagGrid.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);

            obj.GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            obj.GetComponent<ItemPrefab>().btn.onClick.AddListener(delegate () { SynItemPressed(obj); });
            synBagItemObjectList.Add(obj);
        }
    }

    /// <summary>
    /// 刷新合成背包物品栏 
    /// </summary>
    void RefreshSynBagItemObjectList()
    {
        curBagItemDataList.Clear();
        curBagItemDataList = GameDataKit.GetCurBagItemDataList();

        int objectCount = synBagItemObjectList.Count;

        for (int i = 0; i < objectCount; i++)
        {
            if (i < curBagItemDataList.Count)
            {
                synBagItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, curBagItemDataList[i], true);
            }
            else
            {
                synBagItemObjectList[i].GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            }
        }
    }

    /// <summary>
    /// 按下合成背包
    /// </summary>
    public void SynItemPressed(GameObject sender)
    {
        // Swaps the clicked bag item into the selected slot: one of the new item is taken, and any
        // item the slot held is added back. Both the bag grid and the warehouse grid are redrawn
        // after the counts change.
        if (curSynItemToggleIndex != -1 && sender.GetComponent<ItemPrefab>().itemData != null)
        {
            string tag = sender.GetComponent<ItemPrefab>().itemData.tag;
            string nameStr = sender.GetComponent<ItemPrefab>().itemData.name;

            UserdataController.SubItemNum(tag, 1);

            if (synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().itemTag != string.Empty)
            {
                UserdataController.AddItemNum(synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().itemTag, 1);
            }

            synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().ReadItemData(tag, nameStr);

            RefreshBagItemObjectList();
            RefreshWarehouseItemObjectList();
            RefreshResult();
        }
    }
    #endregion

    #region 合成区域

    /// <summary>
    /// 初始化合成区域
    /// </summary>
    void InitSynItemArea()
    {
        // The result name is empty, the image is hidden and the button is disabled until
        // RefreshResult finds something.
        resultNameText.text = string.Empty;
        resultImage.gameObject.SetActive(false);

        synthesizeBtn.interactable = false;
    }

    /// <summary>
    /// 合成物品按钮被点击
    /// </summary>
    public void SynthesizeItemToggleClick(Toggle toggle)
    {
        // Clicking the slot that is already selected empties it. Its item goes back to the bag
        // while the bag view is showing, and otherwise back to the handbook counts. A click on a
        // slot that is not the selected one, or on an empty slot, changes nothing here.
        int index = int.Parse(toggle.name.Split('_')[1]) - 1;

        if (curSynItemToggleIndex == index)
        {
            if (toggle.GetComponent<SynthesizeItemPrefab>().itemTag != string.Empty)
            {
                if (syntheBagScrollView.activeSelf)
                {
                    UserdataController.AddBagItemNum(synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().itemTag, 1);
                    RefreshBagItemObjectList();
                }
                else
                {
                    UserdataController.AddHandbookNum(synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().itemTag, 1);
                    RefreshAllHandbookObjectList();
                }

                synItemToggleArray[curSynItemToggleIndex].GetComponent<SynthesizeItemPrefab>().ReadItemData(string.Empty, string.Empty);
                RefreshResult();
            }
        }
    }

    public void SynthesizeItemToggleValueChanged(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Slot index is the toggle name's number minus one, so "Slot_4" gives index 3. Turning
            // a toggle off sets -1, so placing items needs a toggle switched on.
            curSynItemToggleIndex = int.Parse(toggle.name.Split('_')[1]) - 1;
        }
        else
        {
            curSynItemToggleIndex = -1;
        }
    }

    /// <summary>
    /// 查看合成成分
    /// </summary>
    ItemData CheckItemSynthesizeResult()
    {
        // Recipe mode counts the slots by tag. Every recipe needs exactly two empty slots and two
        // given ingredients: Stick and Iron make a Spade, two Irons make Pliers, two Map Fragments
        // make a Map, two Sticks make a Ladder, and Handle and Iron make an Office Key. Placement
        // order does not matter.
        if (!handbookScrollView.activeSelf)
        {
            int stickNum = 0;
            int ironNum = 0;
            int mapFragmentsNum = 0;
            int handleNum = 0;
            int nilNum = 0;//代表为空的Toggle数量

            for (int i = 0; i < synItemToggleArray.Length; i++)
            {
                string tag = synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().itemTag;

                // Any other tag is counted nowhere. Stick plus some other item plus two empty
                // slots gives stickNum 1 and nilNum 2, which matches no recipe, and three filled
                // slots give nilNum 1, which also matches none.
                switch (tag)
                {
                    case "Stick":
                        stickNum++;
                        break;
                    case "Iron":
                        ironNum++;
                        break;
                    case "Map Fragments":
                        mapFragmentsNum++;
                        break;
                    case "Handle":
                        handleNum++;
                        break;
                    case "":
                        nilNum++;
                        break;
                    default:
                        break;
                }
            }

            if (stickNum == 1 && ironNum == 1 && nilNum == 2)
            {
                ItemData resultData = new ItemData();
                resultData.tag = "Spade";
                resultData.name = "Spade";
                resultData.num = 1;
                return resultData;
            }

            if (ironNum == 2 && nilNum == 2)
            {
                ItemData resultData = new ItemData();
                resultData.tag = "Pliers";
                resultData.name = "Pliers";
                resultData.num = 1;
                return resultData;
            }

            if (mapFragmentsNum == 2 && nilNum == 2)
            {
                ItemData resultData = new ItemData();
                resultData.tag = "Map";
                resultData.name = "Map";
                resultData.num = 1;
                return resultData;
            }

            if (stickNum == 2 && nilNum == 2)
            {
                ItemData resultData = new ItemData();
                resultData.tag = "Ladder";
                resultData.name = "Ladder";
                resultData.num = 1;
                return resultData;
            }

            if (handleNum == 1 && ironNum == 1 && nilNum == 2)
            {
                ItemData resultData = new ItemData();
                resultData.tag = "Office Key";
                resultData.name = "Office Key";
                resultData.num = 1;
                return resultData;
            }
        }
        else
        {
            // Handbook mode starts the draw pool as every handbook tag and name, minus the ones
            // placed in the slots.
            int filledSlot = 0;
            List<string> remainHandbookTagList = new List<string>();
            List<string> remainHandbooknameList = new List<string>();

            remainHandbookTagList.AddRange(GameDataKit.allHandbookTagArray);
            remainHandbooknameList.AddRange(GameDataKit.allHandbookNameArray);

            for (int i = 0; i < synItemToggleArray.Length; i++)
            {
                string tag = synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().itemTag;
                string name = synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().itemName;

                if (tag != string.Empty)
                {
                    // Each filled slot removes its tag and its name from the pool copies, so a
                    // piece put into synthesis cannot come back as the result.
                    if (remainHandbookTagList.Contains(tag))//玩家已经有的图鉴，合成的时候要除去这些
                    {
                        remainHandbookTagList.Remove(tag);
                        remainHandbooknameList.Remove(name);
                    }

                    filledSlot++;
                }
            }

            // The chance per mille depends on filled slots: 2 slots give 250, 3 give 500, 4 give
            // 800, and fewer give 0. Random.Range with int bounds excludes the maximum, so
            // randomValue is 1 to 999 and success needs randomValue < gainRate; with three slots,
            // 499 of the 999 values succeed.
            int gainRate = 0;
            switch (filledSlot)
            {
                case 2:
                    gainRate = 250;
                    break;
                case 3:
                    gainRate = 500;
                    break;
                case 4:
                    gainRate = 800;
                    break;
                default:
                    gainRate = 0;
                    break;
            }

            int randomValue = UnityEngine.Random.Range(1, 1000);

            if (randomValue < gainRate)//该套装里有没有的加入范围
            {
                // The result is one random remaining tag, paired with the name at the same index.
                int randomIndex = UnityEngine.Random.Range(0, remainHandbookTagList.Count);

                ItemData resultData = new ItemData();

                resultData.tag = remainHandbookTagList[randomIndex];
                resultData.name = remainHandbooknameList[randomIndex];
                resultData.num = 1;
                return resultData;
            }
        }

        // null means no recipe matched or the handbook roll failed.
        return null;
    }

    /// <summary>
    /// 刷新结果
    /// </summary>
    void RefreshResult()
    {
        // The roll happens here on every slot change, so the handbook outcome is fixed by the
        // latest refresh and shown only when SynthesizeBtnPressed runs.
        synthesizeResultData = CheckItemSynthesizeResult();

        if (!handbookScrollView.activeSelf)
        {
            if (synthesizeResultData != null)
            {
                resultImage.gameObject.SetActive(true);
                // A recipe result shows its item icon and name, and the button is enabled only in
                // that case.
                resultImage.sprite = Resources.Load("Images/Item/" + ToolClass.SantaItemName(synthesizeResultData.name), typeof(Sprite)) as Sprite;

                resultNameText.text = synthesizeResultData.name;
                synthesizeBtn.interactable = true;
            }
            else
            {
                resultImage.gameObject.SetActive(false);
                resultNameText.text = string.Empty;
                synthesizeBtn.interactable = false;
            }
        }
        else
        {
            // Handbook mode always shows the placeholder fragment and enables the button, even
            // when the stored result is null, so success is known only after pressing.
            resultImage.gameObject.SetActive(true);
            resultImage.sprite = Resources.Load("Images/DefaultFragment", typeof(Sprite)) as Sprite;

            resultNameText.text = string.Empty;
            synthesizeBtn.interactable = true;
        }
    }

    /// <summary>
    /// 按下合成按钮，生成新物品
    /// </summary>
    public void SynthesizeBtnPressed()
    {
        // The slots are emptied without returning their items, because those counts were already
        // taken when the items were placed.
        for (int i = 0; i < synItemToggleArray.Length; i++)
        {
            synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().ReadItemData(string.Empty, string.Empty);
        }

        resultImage.gameObject.SetActive(false);
        resultNameText.text = string.Empty;
        synthesizeBtn.interactable = false;

        // In bag mode the button is enabled only after RefreshResult found a recipe, so this
        // branch reads synthesizeResultData directly. In handbook mode a null result shows the
        // failure message, and the slot pieces are not returned.
        if (syntheBagScrollView.activeSelf)
        {
            UserdataController.AddBagItemNum(synthesizeResultData.tag, 1);
            RefreshBagItemObjectList();

            UIMessageManager.mInstance.PopOneMessage(synthesizeResultData.name + " + 1", UIMessageManager.mInstance.popParentBag);
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.synthesizeSuccess);
        }
        else
        {
            if (synthesizeResultData != null)
            {
                UserdataController.AddHandbookNum(synthesizeResultData.tag, 1);
                RefreshAllHandbookObjectList();

                UIMessageManager.mInstance.PopOneMessage(synthesizeResultData.name + " + 1", UIMessageManager.mInstance.popParentBag);
                UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.synthesizeSuccess);
            }
            else
            {
                UIMessageManager.mInstance.PopOneMessage("Synthesize Failed.", UIMessageManager.mInstance.popParentBag);
            }
        }
    }

    /// <summary>
    /// 清除合成区的所有物品
    /// </summary>
    void ClearSynItemToggleArray(bool isHandbook)
    {
        // Gives back one of each filled slot's item, to the handbook counts when isHandbook is
        // true and to the bag counts otherwise. It then empties the slot and the result area and
        // redraws the matching grids.
        for (int i = 0; i < synItemToggleArray.Length; i++)
        {
            if (synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().itemTag != string.Empty)
            {
                if (isHandbook)
                {
                    UserdataController.AddHandbookNum(synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().itemTag, 1);
                }
                else
                {
                    UserdataController.AddBagItemNum(synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().itemTag, 1);
                }

                synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().ReadItemData(string.Empty, string.Empty);
            }
        }

        resultImage.gameObject.SetActive(false);
        resultNameText.text = string.Empty;
        synthesizeBtn.interactable = false;

        if (isHandbook)
        {
            RefreshAllHandbookObjectList();
        }
        else
        {
            RefreshBagItemObjectList();
            RefreshWarehouseItemObjectList();
        }
    }
    #endregion

    #endregion

    #region 使用卡牌装备栏

    /// <summary>
    /// Rebuilds the card-use list each time it opens. Old entries are destroyed through a separate
    /// copy of the list, so the foreach never runs over the list being changed. For a weapon card
    /// there is one toggle per enabled weapon not in usingWeaponList; for an armor card, one per
    /// enabled armor other than usingArmorTag.
    /// </summary>
    private void PopCardUseNode(bool isWeapon)
    {
        isWeaponCard = isWeapon;
        cardUseNode.SetActive(true);
        curCardUseItemData = null;

        List<GameObject> destroys = new List<GameObject>();

        foreach (var item in cardUseItemObjList)
        {
            destroys.Add(item);
        }

        foreach (var item in destroys)
        {
            cardUseItemObjList.Remove(item);
            DestroyImmediate(item);
        }

        if (isWeapon)
        {
            foreach (var item in weaponHandbookEnabledDataDic)
            {
                bool isContain = false;

                for (int i = 0; i < usingWeaponList.Count; i++)
                {
                    if (item.Key == usingWeaponList[i])
                    {
                        isContain = true;
                        break;
                    }
                }

                if (!isContain)
                {
                    GameObject obj = Instantiate(cardUseItemPrefab);
                    obj.transform.SetParent(cardUseGrid.transform);
                    obj.transform.localScale = Vector3.one;

                    HandbookData data = new HandbookData();

                    // Each entry carries the ranked item key, so base tag "Bow" at rank 3 gives
                    // "Bow_3" and the weapon is equipped at its current rank.
                    data.tag = item.Value.tag + "_" + weaponCurRankDic[item.Value.tag].ToString();
                    data.name = GameDataKit.GetAllWeaponDataDictionary()[data.tag].name;
                    data.num = 1;
                    data.isHandbook = true;

                    obj.GetComponent<CardUseItemPrefab>().ReadItemData(data);
                    obj.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a) { CardUseItemToggleValueChanged(obj); });
                    // The toggles share one ToggleGroup, which allows one choice at a time, and
                    // the listener records the chosen entry's data.
                    obj.GetComponent<Toggle>().group = cardUseToggleGroup;

                    cardUseItemObjList.Add(obj);
                }
            }
        }
        else
        {
            foreach (var item in armorHandbookEnabledDataDic)
            {
                if (usingArmorTag != item.Key)
                {
                    GameObject obj = Instantiate(cardUseItemPrefab);
                    obj.transform.SetParent(cardUseGrid.transform);
                    obj.transform.localScale = Vector3.one;

                    HandbookData data = new HandbookData();
                    data.tag = item.Value.tag + "_" + armorCurRankDic[item.Value.tag].ToString();
                    data.name = GameDataKit.GetAllArmorDataDictionary()[data.tag].name;
                    // Armor entries copy the handbook num, while weapon entries use 1.
                    data.num = item.Value.num;
                    data.isHandbook = true;

                    obj.GetComponent<CardUseItemPrefab>().ReadItemData(data);
                    obj.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a) { CardUseItemToggleValueChanged(obj); });
                    obj.GetComponent<Toggle>().group = cardUseToggleGroup;

                    cardUseItemObjList.Add(obj);
                }
            }
        }
    }

    /// <summary>
    /// Same setup as PopCardUseNode, but with a single entry: the selected handbook entry at its
    /// current rank, taken from curHandBookTag.
    /// </summary>
    private void PopCurHandbookCardUseNode(bool isWeapon)
    {
        isWeaponCard = isWeapon;
        cardUseNode.SetActive(true);
        curCardUseItemData = null;

        List<GameObject> destroys = new List<GameObject>();

        foreach (var item in cardUseItemObjList)
        {
            destroys.Add(item);
        }

        foreach (var item in destroys)
        {
            cardUseItemObjList.Remove(item);
            DestroyImmediate(item);
        }

        if (isWeapon)
        {
            GameObject obj = Instantiate(cardUseItemPrefab);
            obj.transform.SetParent(cardUseGrid.transform);
            obj.transform.localScale = Vector3.one;

            HandbookData data = new HandbookData();

            data.tag = curHandBookTag + "_" + weaponCurRankDic[curHandBookTag].ToString();
            data.name = GameDataKit.GetAllWeaponDataDictionary()[data.tag].name;
            data.num = 1;
            data.isHandbook = true;

            obj.GetComponent<CardUseItemPrefab>().ReadItemData(data);
            obj.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a) { CardUseItemToggleValueChanged(obj); });
            obj.GetComponent<Toggle>().group = cardUseToggleGroup;

            cardUseItemObjList.Add(obj);
        }
        else
        {
            GameObject obj = Instantiate(cardUseItemPrefab);
            obj.transform.SetParent(cardUseGrid.transform);
            obj.transform.localScale = Vector3.one;

            HandbookData data = new HandbookData();
            data.tag = curHandBookTag + "_" + armorCurRankDic[curHandBookTag].ToString();
            data.name = GameDataKit.GetAllArmorDataDictionary()[data.tag].name;
            data.num = 1;
            data.isHandbook = true;

            obj.GetComponent<CardUseItemPrefab>().ReadItemData(data);
            obj.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a) { CardUseItemToggleValueChanged(obj); });
            obj.GetComponent<Toggle>().group = cardUseToggleGroup;

            cardUseItemObjList.Add(obj);
        }
    }

    public void CardUseItemToggleValueChanged(GameObject toggle)
    {
        // Only a toggle being switched on records its data; switching off keeps the previous
        // choice until another toggle is switched on.
        if (toggle.GetComponent<Toggle>().isOn)
        {
            curCardUseItemData = toggle.GetComponent<CardUseItemPrefab>().dataInfo;
        }
    }

    public void CardUseBtnPressed()
    {
        // Spends one card from the store recorded when the list opened, equips the chosen entry
        // and counts the use toward the limit of two.
        if (curCardUseItemData != null)
        {
            if (isWeaponCard)
            {
                if (isWarehouseForWeaponArmorCard)
                {
                    UserdataController.SubWarehouseItemNum("Weapon Use Card", 1);
                    RefreshWarehouseItemObjectList();
                }
                else
                {
                    UserdataController.SubItemNum("Weapon Use Card", 1);
                    RefreshBagItemObjectList();
                }

                // A weapon's base tag is its text before the first underscore, so "Bow_2" adds
                // "Bow"; this keeps it out of later card lists.
                usingWeaponList.Add(curCardUseItemData.tag.Split('_')[0]);
                UIPropsBarDirector.mInstance.UpdatePropBarByEquipWeapon(curCardUseItemData);
                weaponCardUseTimes++;
            }
            else
            {
                if (isWarehouseForWeaponArmorCard)
                {
                    UserdataController.SubWarehouseItemNum("Armor Use Card", 1);
                    RefreshWarehouseItemObjectList();
                }
                else
                {
                    UserdataController.SubItemNum("Armor Use Card", 1);
                    RefreshBagItemObjectList();
                }

                // Armor replaces the single worn tag and updates the player's attributes with the
                // chosen ranked data.
                usingArmorTag = curCardUseItemData.tag.Split('_')[0];
                UIMessageManager.mInstance.PopOneMessage(curCardUseItemData.name + " be equipped!", UIMessageManager.mInstance.popParentBag);

                JBRoomLogic.mInstance.UpdatePlayerAttributesAfterArmorChanged(curCardUseItemData);
                armorCardUseTimes++;
            }

            curCardUseItemData = null;
            cardUseNode.SetActive(false);
            // The equip button is hidden after any successful use, even when the chosen entry is
            // not the selected one.
            equipBtn.gameObject.SetActive(false);
        }
        else
        {
            UIMessageManager.mInstance.PopOneMessage("No item selected!", UIMessageManager.mInstance.popParentUseCardNode);
        }
    }

    public void ZeroWeaponData(string tag)
    {
        // Takes a base tag out of usingWeaponList, so that weapon can be listed and equipped with
        // a card again; List.Remove does nothing for a tag not in the list.
        usingWeaponList.Remove(tag);
    }

    public void CloseCardUseNodeBtnPressed()
    {
        // Closing does not clear curCardUseItemData; the next opening does.
        cardUseNode.SetActive(false);
    }
    #endregion

    #region 物品操作

    //指针放开
    public void ItemPointUp(ItemPrefab itemPrefab)
    {
    }

    //装备脱手防电手套
    void EquipGlovesEvent()
    {
        // Sets the saved gloves flag, spends one pair from the bag, redraws the bag and closes the
        // confirmation tip.
        UIMessageManager.mInstance.PopOneMessage("Insulating Gloves Equipped!", UIMessageManager.mInstance.popParentBag);
        UserdataController.SetHasEquipGloves(true);
        UserdataController.SubBagItemNum("Insulating Gloves", 1);
        RefreshBagItemObjectList();
        UIGameManager.mInstance.generalTipNode.SetActive(false);
    }
    #endregion

    public void CloseMapThumbnailTipNode()
    {
        // Closes the map overview that clicking a Map in the bag opens.
        mapThumbnailTipNode.SetActive(false);
    }
}
