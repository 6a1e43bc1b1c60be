/*
 * Runs the store's skin carousel. It merges the built-in shop skins with the player's custom skins
 * into one list, steps a selected index through that list, previews the selected skin on the store
 * character, and switches the buy, equip, edit and lock widgets to match. System skins sit at the
 * low indices and custom skins follow them, so comparing an index with the system count tells the
 * two kinds apart. Buying takes coins and records ownership in UserdataController. Equipping
 * stores the skin name there and passes the index to SkinManager. The skin master status gates
 * creating custom skins and equipping indices above 22.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class UISkinManagerInStore : MonoBehaviour {
	//CRUD skin (by user: Add, Equip, Buy, Edit, Delete
	public static UISkinManagerInStore mInstance = null;//singleton

	public GameObject customSkinEditNode;

	public Text skinNameText;
	public Text shopSkinPriceText;

	public GameObject buyNode;
	public GameObject equipBtn;
	public Image equipStatusImg;

	public GameObject lockLogoObj;

	public Toggle skinToggle;

	private List<ShopSkinData> systemSkinDataList = new List<ShopSkinData>();
	/// <summary>
	/// Holds the system skins first and then one generated entry per custom skin. An index i at or
	/// above systemSkinDataList.Count maps to customSkinEntityList[i - systemSkinDataList.Count].
	/// </summary>
	private List<ShopSkinData> allSkinDataList = new List<ShopSkinData>();

	/// <summary>
	/// curSelectedSkinIndex is the carousel position being previewed, and curSettedSkinIndex is the
	/// equipped one; the two differ while the player browses.
	/// </summary>
	private int curSelectedSkinIndex = 0;
	private int curSettedSkinIndex = 0;
	private ShopSkinData curSkinData;

	/// <summary>
	/// Records which button opened the skin master prompt, so BuyLaterBtnPressed opens the editor
	/// only when the new custom skin button asked for it.
	/// </summary>
	private bool isNewSkinBtnPressed = true;
	private List<SkinEntity> customSkinEntityList;

    public GameObject skinMasterQuickPurchaseNode;

    void Awake() {
		mInstance = this;
	}


	void OnDestroy() {
		mInstance = null;
	}

	void Start() {
		InitShopSkin();
	}

	// Update is called once per frame
	void Update () {
			
	}

	/// <summary>
	/// Coming back from the skin editor opens the shop with the skin tab switched on; any other
	/// return goes to the main menu. The flag is then cleared so the next return defaults to the
	/// main menu.
	/// </summary>
	public void ShowSkinView(){
		if (UserdataController.GetFromSkinEditorSceneToHome()) {
			UIHomeDirector.mInstance.ToShopView ();
			skinToggle.isOn = true;
			UIShopDirector.mInstance.OnShopTabToggleVualeChange (skinToggle);
		} else {
			UIHomeDirector.mInstance.ToMainMenuView ();
		}

		UserdataController.SetFromSkinEditorSceneToHome (false);
	}
		

	/// <summary>
	/// Gets the shop skin data. Need to be called before using skinDataList
	/// </summary>
	private void GetShopSkinData()
	{
		// Cleared first because DeleteSkin runs this again, and without the clear the entries
		// would be appended a second time.
		allSkinDataList.Clear ();

		systemSkinDataList = GameDataKit.GetShopSkinList();

		customSkinEntityList = SkinManager.mInstance.myCustomSkinEntityList;

		for (int i = 0; i < systemSkinDataList.Count; i++) {
			allSkinDataList.Add (systemSkinDataList [i]);
		}

		for (int i = 0; i < customSkinEntityList.Count; i++) {
			ShopSkinData cusSkinData = new ShopSkinData ();
			// Custom ids start at the system skin count: with 25 system skins, the custom skins
			// get ids 25, 26, 27 and so on.
			cusSkinData.id = systemSkinDataList.Count + i;
			cusSkinData.name = customSkinEntityList [i].name;
			// A price of "0" keeps int.Parse in the buy path valid, although the buy node stays
			// hidden for custom entries.
			cusSkinData.price = "0";
			cusSkinData.intro = customSkinEntityList [i].name;
			cusSkinData.isCustom = true;

			allSkinDataList.Add (cusSkinData);
		}
			
	}

	private void InitShopSkin()
	{
		curSelectedSkinIndex = 0;

		UIShopCharacter.mInstance.ReflashCharacterSkin (string.Empty);

		// FindSkinDataByName and CheckSkinStatus both index into allSkinDataList, which is empty
		// until this has run.
		GetShopSkinData ();//must be called first

		string skin = UserdataController.GetCurSkinName();

		UserdataController.SetCurSkinName (skin);

		// Moves both indices onto the equipped skin. If the name is not found it returns null and
		// the selection stays at 0.
		curSkinData = FindSkinDataByName (skin);
		CheckSkinStatus();
	}

	/// <summary>
	/// Refreshes the widgets for the selected skin. A system skin shows equip when owned and buy
	/// otherwise, while a custom skin always shows equip plus the edit node. The equipped marker
	/// appears, and equip is disabled, when the selected name matches curSkinData.
	/// </summary>
	private void CheckSkinStatus() {

		//check skin master dlc purchased
		if (!UserdataController.GetSkinMasterEnableStaus ()) {
			lockLogoObj.SetActive (true);
		} else {
			lockLogoObj.SetActive (false);
		}

		skinNameText.text = allSkinDataList[curSelectedSkinIndex].intro;
		shopSkinPriceText.text = allSkinDataList[curSelectedSkinIndex].price;

		if (curSelectedSkinIndex < systemSkinDataList.Count) {
			// The owned list is one semicolon-separated string such as "SkinA;SkinB"; an exact
			// match on the selected name marks the skin as owned.
			string[] isbuy = UserdataController.GetUserAllSkin().Split(new char[]{';'});
			bool isEquip = false;
			foreach (string element in isbuy){
				if (element == allSkinDataList [curSelectedSkinIndex].name.ToString()) {
					buyNode.SetActive (false);
					equipBtn.SetActive(true);
					equipBtn.GetComponent<Button>().interactable = true;
					isEquip = true;
					break;
				}
			}

			if (isEquip == false) {
				buyNode.SetActive(true);
				equipBtn.SetActive(false);
			}

			customSkinEditNode.SetActive (false);
		} else {
			buyNode.SetActive (false);
			equipBtn.SetActive (true);
			customSkinEditNode.SetActive (true);
		}

		// Without equipped skin data, the marker and the equip button keep the state set above.
		if (curSkinData == null) {
			return;
		}

		if (curSkinData.name == allSkinDataList[curSelectedSkinIndex].name){
			equipStatusImg.gameObject.SetActive(true);
			equipBtn.GetComponent<Button>().interactable = false;
		}else{
			equipStatusImg.gameObject.SetActive(false);
			equipBtn.GetComponent<Button>().interactable = true;
		}
	}


	/// <summary>
	/// Returns the first entry with the given name and, as a side effect, points both the selected
	/// and the equipped index at it.
	/// </summary>
	private ShopSkinData FindSkinDataByName(string _SkinName)
	{
		for (int i=0;i< allSkinDataList.Count;i++)
		{
			if (_SkinName == allSkinDataList [i].name) {
				curSelectedSkinIndex = i;

				curSettedSkinIndex = i;

				return allSkinDataList [i];
			}
		}

		return null; 
	}



	/// <summary>
	/// Indices above 22 need the skin master status; without it the quick purchase prompt opens
	/// instead of equipping. Lower indices equip directly.
	/// </summary>
	public void OnShopSkinEquipBtnPressed()
	{
		isNewSkinBtnPressed = false;

		//check skin master dlc purchased
		if (curSelectedSkinIndex > 22) {
			if (!UserdataController.GetSkinMasterEnableStaus ()) {
                skinMasterQuickPurchaseNode.SetActive(true);
			} else {
				EquipSkin ();
			}
		} else {
			EquipSkin ();
		}
	}

	/// <summary>
	/// Stores the equipped skin by name in user data and by index in SkinManager. curSkinData then
	/// drives the equipped marker in CheckSkinStatus.
	/// </summary>
	private void EquipSkin(){
		curSettedSkinIndex = curSelectedSkinIndex;//current character skin be setted

		curSkinData = allSkinDataList [curSelectedSkinIndex];
		UserdataController.SetCurSkinName(allSkinDataList[curSelectedSkinIndex].name);

		RefreshCharacterSkin();

		SkinManager.mInstance.SetCurSettedSkin(curSettedSkinIndex);
	}

	public void OnShopSkinBuyBtnPressed()
	{
		// When coins fall short, the first shop gear entry tagged "Coin" is offered instead. data
		// stays a blank ShopGearData when no entry matches.
		if(UserdataController.GetCoin() < int.Parse(allSkinDataList [curSelectedSkinIndex].price))
		{
            ShopGearData data = new ShopGearData();

            List<ShopGearData> giftDataList = GameDataKit.GetShopGearList();
            foreach (ShopGearData element in giftDataList)
            {
                if (element.warehouseTag == "Coin")
                {
                    data = element;
                    break;
                }
            }

            
            UIHomeDirector.mInstance.TipsPurchase("Lack of coins. You need buy some coins first.", data);
            // The tip button is shared, so its listeners are cleared before new ones are added;
            // otherwise repeated presses would stack purchase calls.
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.RemoveAllListeners();
            UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(() => { OtherPurChase(data); });
			UIHomeDirector.mInstance.tips_purchaseBtn.onClick.AddListener(() => { UIAudios.mInstance.UIAudioButton(); });
			return;
		}

		// Ownership is recorded before coins are subtracted. The refresh then swaps the buy node
		// for the equip button.
		UserdataController.SetUserALLSkin(allSkinDataList[curSelectedSkinIndex].name.ToString());
		UserdataController.SubCoin(int.Parse(allSkinDataList [curSelectedSkinIndex].price));

		CheckSkinStatus();
	}

    public void OtherPurChase(ShopGearData data)
    {
        UIShopDirector.mInstance.OtherPurChase(data);
    }

    public void OnShopSkinCustomBtnPressed()
	{
		print("enter skin edit scene");
	}

	public void OnShopSkinLeft()
	{
        // C# % keeps the sign of the dividend. From index 0 the decrement gives -1, -1 % n is
        // still -1, and adding the count wraps to the last skin.
        curSelectedSkinIndex--;
        curSelectedSkinIndex %= allSkinDataList.Count;

        if(curSelectedSkinIndex < 0 ){
			curSelectedSkinIndex += allSkinDataList.Count;
		}

		RefreshCharacterSkin();
    }

	public void OnShopSkinRight()
	{
        curSelectedSkinIndex++;
        // With 5 skins, index 4 becomes 5, and 5 % 5 wraps it to 0.
        curSelectedSkinIndex = Mathf.Abs(curSelectedSkinIndex % allSkinDataList.Count);

        RefreshCharacterSkin();
    }

    /// <summary>
    /// System skins are previewed by name and custom skins by the texture of their entity at the
    /// offset index. An index past the end is reset to 0, which matters after a deletion shortens
    /// the list.
    /// </summary>
    public void RefreshCharacterSkin() {
		if (curSelectedSkinIndex >= allSkinDataList.Count) {
			curSelectedSkinIndex = 0;
		}

		if (curSelectedSkinIndex < systemSkinDataList.Count) {
			UIShopCharacter.mInstance.ReflashCharacterSkin (allSkinDataList [curSelectedSkinIndex].name);
		} else {
			UIShopCharacter.mInstance.pRenderer.ChangeSkinByTexture (customSkinEntityList [curSelectedSkinIndex - systemSkinDataList.Count].tex) ;
		}

		CheckSkinStatus ();
	}


    #region edit and delete custom skin

	/// <summary>
	/// Opens the editor for the selected skin by its name; the edit node is shown only for custom
	/// entries.
	/// </summary>
	public void EditBtnPressed() {
		SkinManager.mInstance.LoadEditorForExistSkin (allSkinDataList [curSelectedSkinIndex].name);
    }

    /// <summary>
    /// The confirm button is shared, so its listeners are replaced each time before DeleteSkin is
    /// attached.
    /// </summary>
    public void DeleteBtnPressed()
	{
        UIHomeDirector.mInstance.TipsGeneralButton("Do you want to delete your custom skin?", "Delete");
		UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.RemoveAllListeners();
		UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.AddListener(() => { DeleteSkin(); });
		UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.AddListener(() => { UIAudios.mInstance.UIAudioButton(); });
	}
    #endregion

	/// <summary>
	/// Deletes the skin.
	/// </summary>
	private void DeleteSkin(){
		UIHomeDirector.mInstance.tips_generalButtonTipNodeObj.SetActive(false);

		// If the equipped skin is the one being deleted, the equipped skin first moves to index 0,
		// the first system skin, so the saved name does not point at the removed entry.
		if (allSkinDataList [curSelectedSkinIndex].name == UserdataController.GetCurSkinName ()) {
			SkinManager.mInstance.SetCurSettedSkin (0);
			UserdataController.SetCurSkinName (allSkinDataList [0].name);
			curSettedSkinIndex = 0;
			curSkinData = allSkinDataList [0];
		}

		SkinManager.mInstance.DeleteSkin (curSelectedSkinIndex);

		// The lists are rebuilt from SkinManager's custom list, and the preview refresh then
		// resets the selection if it now points past the end.
		GetShopSkinData ();
		RefreshCharacterSkin();
	}




	/// <summary>
	/// Creating a skin needs the skin master status and fewer than 30 custom skins; otherwise the
	/// purchase prompt or a tip is shown.
	/// </summary>
	public void CustomSkinrBtnPressed() {
		isNewSkinBtnPressed = true;

		//check skin master dlc purchased
		if (!UserdataController.GetSkinMasterEnableStaus ())
		{
			skinMasterQuickPurchaseNode.SetActive(true);
		}
		else if(SkinManager.mInstance.myCustomSkinEntityList.Count >= 30){
			UIHomeDirector.mInstance.TipsGeneral("You need delete some custom skins first.");
		}
		else
		{
			SkinManager.mInstance.LoadEditorForNewSkin();
		}
	}

    /// <summary>
    /// Closing the prompt still opens the editor when a new skin was requested; when the prompt
    /// came from the equip path, it only closes.
    /// </summary>
    public void BuyLaterBtnPressed() {
        skinMasterQuickPurchaseNode.SetActive(false);
        if (isNewSkinBtnPressed) {
            SkinManager.mInstance.LoadEditorForNewSkin();
        }
    }

    /// <summary>
    /// Shows a loading tip and starts the store purchase of the skin master item by its product id.
    /// </summary>
    public void BuySkinMasterBtnPressed() {
        UIHomeDirector.mInstance.TipsShowLoading();
        JBPaymentDirector.mInstance.BuyItem("com.cnrjb2.skinmasterrune");
    }
}
