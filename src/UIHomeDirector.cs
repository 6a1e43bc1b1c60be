/*
 * Drives the home scene's menus and popups. Each To...View method passes a canvas name to
 * ToSubCanvas, which hides every canvas in allCanvas, shows the home background and the named
 * canvas, and then does extra work for the shop and the main menu. A shared set of tip popups
 * (message, message with button, purchase, text input, loading, new-player pack) is closed by
 * InitTips and opened by the Tips... methods, which clear runtime listeners before binding new
 * actions. The nickname flow chains these popups: confirm first, then either text input or
 * purchase. Awake counts home visits and may show a rate prompt, and Start picks the first view or
 * the skin view and sets up the recording button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIHomeDirector : MonoBehaviour {

    /// <summary>
    /// Filled in the Inspector and matched by GameObject name against the strings given to
    /// ToSubCanvas, so renaming a canvas object breaks navigation to it.
    /// </summary>
    public GameObject[] allCanvas;//所有的主界面组成部分
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other scripts reach the live director through it
    /// only while this object exists.
    /// </summary>
    public static UIHomeDirector mInstance;
    /// <summary>
    /// Hands a mailto URI to the OS through Application.OpenURL, which opens the default mail
    /// client with the subject filled in and an empty body.
    /// </summary>
    public void SendMail()
    {
        string mailto = "mailto:feedback@studio.example?subject=FromCNRJailbreak2Android&body=";
        Application.OpenURL(mailto);
    }
    /// <summary>
    /// Each of these parameterless wrappers passes a name equal to a UIHomeTags.SubCanvasTags
    /// constant, so they can be used directly as button OnClick targets.
    /// </summary>
    public void ToFirstView()
    {
        ToSubCanvas("Canvas(First)");
    }
    public void ToMainMenuView()
    {
        ToSubCanvas("Canvas(MainMenu)");
    }
    public void ToShopView()
    {
        ToSubCanvas("Canvas(Shop)");
    }
    public void ToMysteryView()
    {
        ToSubCanvas("Canvas(Mystery)");
    }
    public void ToWareHouseView()
    {
        ToSubCanvas("Canvas(WareHouse)");
    }
    public void ToSettingView()
    {
        ToSubCanvas("Canvas(Setting)");
    }
    public void ToEulaView()
    {
        ToSubCanvas("Canvas(Eula)");
    }
    public void ToMoreGameView()
    {
        ToSubCanvas("Canvas(MoreGame)");
    }
    /// <summary>
    /// Works in three passes over allCanvas: hide everything while keeping Canvas(HomeBG) on, show
    /// the canvas whose name equals to, then run side effects for that canvas. If no entry matches,
    /// only the background is left visible. Example: to = "Canvas(Shop)" leaves only the shop
    /// canvas active, because the shop case turns the background off again.
    /// </summary>
    private void ToSubCanvas(string to)
    {
        foreach (var e in allCanvas)
        {
            if (e != null)
            {
                e.SetActive(false);
            }
            // The background is switched off in the step above and straight back on here, so it
            // stays under every sub-canvas unless a case below hides it.
            if(e != null && e.name == "Canvas(HomeBG)")
            {
                e.SetActive(true);
            }
        }
        foreach (var e in allCanvas)
        {
            if (e != null && e.name == to)
            {
                e.SetActive(true);
            }
        }
        curCanvas=to;
        switch (to)
        {
            case "Canvas(Shop)":
                {
                    foreach (var e in allCanvas)
                    {
                        if (e.name == "Canvas(HomeBG)")
                        {
                            e.SetActive(false);
                        }
                    }
                    // Called after the shop canvas is active, so the bag list is refreshed on
                    // every entry to the shop.
                    UIShopDirector.mInstance.RefreshShopBagItemObjectList();
                    break;
                }
            case "Canvas(Mystery)":
                {
                    break;
                }
            case "Canvas(MainMenu)":
                {
                    // While the first-play flag is still set, the new-player pack popup appears on
                    // every main-menu visit, until OnTipsNewPlayerPackBtnClicked clears that flag.
                    if (UserdataController.GetFirstPlay() == true)
                    {
                        tips_newPlayerPackObj.SetActive(true);

                        // Clearing first keeps repeated main-menu visits from stacking extra grant
                        // handlers on the same button.
                        tips_newPlayerPackBtn.onClick.RemoveAllListeners();
                        tips_newPlayerPackBtn.onClick.AddListener(() =>
                        {
                            UIAudios.mInstance.UIAudioButton();
                            OnTipsNewPlayerPackBtnClicked();
                        });
                    }
                    break;
                }
        }

    }
    /// <summary>
    /// Starts from the stored username and replaces it with the input text when that text is not
    /// empty. An empty field sets first_waring, which Update turns into the visible error label,
    /// and the method returns. Otherwise it stores the name, sets up first-play data through
    /// GameVersionController and opens the main menu, where ToSubCanvas checks the first-play flag.
    /// </summary>
    public void OnFirstCreateBtbPressed()
    {
        string name = UserdataController.GetUsername();
        // Hidden here, but Update shows it again on the next frame whenever first_waring is true.
        firstCanvasErrorT.gameObject.SetActive(false);
        if (firstnameIF.text != string.Empty)
        {
            name = firstnameIF.text;

        }
        else
        {
            first_waring = true;
        }
        if (first_waring == true)
        {
            return;
        }
        UserdataController.SetUsername(name);
        GameVersionController.InitFirstPlayUserData();
        nickNameT.text = UserdataController.GetUsername();
        ToMainMenuView();
    }
    /// <summary>
    /// Filters the field in place through ToolClass.FilterString, then sets first_waring from
    /// CheckIllegalCharacter; a false result from that check makes the create button return early.
    /// </summary>
    public void OnFirstInputFieldValueChanged()
    {
        string s = ToolClass.FilterString(firstnameIF.text);
        firstnameIF.text = s;
        if (ToolClass.CheckIllegalCharacter(firstnameIF.text) == false)
        {
            first_waring = true;
        }
        else
        {
            first_waring = false;
        }
    }
    /// <summary>
    /// The object is looked up by name and removed immediately, before ToolClass.LoadLevel switches
    /// to the UINewLobby scene.
    /// </summary>
    public void OnMultiPlayerBtnPressed()
    {
        GameObject skinManager = GameObject.Find("SkinManager");

        if (skinManager != null)
        {

            DestroyImmediate(skinManager);
        }
        ToolClass.LoadLevel("UINewLobby");
    }
    public void OpenURLTiwtter()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }
    public void OpenURLFacebook()
    {
        Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/000000000000000");
    }
    /// <summary>
    /// Music is turned on or off by setting the volume to 1 or 0, not by pausing. The setting is
    /// saved so UILobbyMusicManager can read it back through GetMusic.
    /// </summary>
    public void OnSetttingBGMToggleValueChanged(Toggle toggle)
    {
        if (toggle.isOn == true)
        {
            UIAudios.mInstance.audioSource_bgm.volume = 1;
        }
        if (toggle.isOn == false)
        {
            UIAudios.mInstance.audioSource_bgm.volume = 0;
        }
        UserdataController.SetMusic(toggle.isOn);
    }
    /// <summary>
    /// Same pattern for UI sound effects; UILobbyMusicManager reads GetSoundFx for its button
    /// source.
    /// </summary>
    public void OnSetttingUIToggleValueChanged(Toggle toggle)
    {
        if (toggle.isOn == true)
        {
            UIAudios.mInstance.audioSource_UI.volume = 1;
        }
        if (toggle.isOn == false)
        {
            UIAudios.mInstance.audioSource_UI.volume = 0;
        }
        UserdataController.SetSoundFx(toggle.isOn);
    }
    /// <summary>
    /// These two only save the toggle state through UserdataController.
    /// </summary>
    public void OnSetttingFirstViewToggleValueChanged(Toggle toggle)
    {
        UserdataController.SetFirstView(toggle.isOn);
    }
    public void OnSetttingFaceCamToggleValueChanged(Toggle toggle)
    {
        UserdataController.SetFaceCamera(toggle.isOn);
    }
    public void OnMoreGameGame0GetBtnPressed()
    {
    }
    public void OnMoreGameGame1GetBtnPressed()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.nortator.minestrikenew");
    }

    public void OnMoreGameGame2GetBtnPressed()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.nortator.survivalgamesnew");
    }

    public void OnMoreGameGame3GetBtnPressed()
    {
        Application.OpenURL("");
    }

    public void OnMoreGameGame4GetBtnPressed()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.velriza.gog");
    }

    public void OnMoreGameGame5GetBtnPressed()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.nortator.copsnrobbersJB");
    }
    //提示界面控制
    public void InitTips()
    {
        // Hides every popup node, including the loading overlay and the new-player pack. TipsExit
        // and the nickname flow call it to get back to a clean state before the next popup.
        tips_generalTipNodeObj.SetActive(false);
        tips_generalButtonTipNodeObj.SetActive(false);
        tips_generalInputFieldObj.SetActive(false);
        tips_purchaseTipNodeObj.SetActive(false);
        tips_loadingObj.SetActive(false);
        tips_newPlayerPackObj.SetActive(false);

    }
    /// <summary>
    /// The three message-style popups (general, with button, purchase) exclude each other: each
    /// shows its own node and hides the other two, while the input, loading and new-player nodes
    /// are left as they are.
    /// </summary>
    public void TipsGeneral(string s)
    {
        tips_generalTipNodeObj.SetActive(true);
        tips_generalButtonTipNodeObj.SetActive(false);
        tips_purchaseTipNodeObj.SetActive(false);
        tips_generalIntroT.text = s;
    }
    public void TipsGeneralButton(string s, string name_button)
    {
        tips_generalTipNodeObj.SetActive(false);
        tips_generalButtonTipNodeObj.SetActive(true);
        tips_purchaseTipNodeObj.SetActive(false);
        tips_generalButtonIntroT.text = s;
        tips_generalButtonT.text = name_button;
    }
    public void TipsPurchase(string s, ShopGearData data)
    {
        tips_generalTipNodeObj.SetActive(false);
        tips_generalButtonTipNodeObj.SetActive(false);
        tips_purchaseTipNodeObj.SetActive(true);

        tips_purchaseIIntroT.text = s;
        tips_purchaseNameT.text = data.name;
        tips_purchasePriceT.text = data.cost;

        // The sprite is looked up under Resources/Images/ShopGear by the gear's name, so the asset
        // must be named exactly like ShopGearData.name. If no asset matches, the as cast yields
        // null and the image has no sprite.
        string p = "Images/ShopGear/" + data.name;
        tips_purchaseLogoImg.sprite = Resources.Load(p,typeof(Sprite)) as Sprite;
    }
    public void TipsExit()
    {
        InitTips();
    }
    /// <summary>
    /// Stopping the coroutine by name before starting it restarts the 60-second timeout, so a
    /// second call does not leave an older timer that would hide the new overlay early.
    /// </summary>
    public void TipsShowLoading()
    {
        tips_loadingObj.SetActive(true);
        StopCoroutine("TiploadingUnknowError");
        StartCoroutine("TiploadingUnknowError");
    }
    /// <summary>
    /// Timeout for the loading overlay: after 60 seconds it hides itself even if nothing called
    /// TipsNoShowLoading.
    /// </summary>
    IEnumerator TiploadingUnknowError()
    {
        yield return new WaitForSeconds(60);
        TipsNoShowLoading();
    }
    public void TipsNoShowLoading()
    {
        tips_loadingObj.SetActive(false);
    }
    /// <summary>
    /// Clears the previous entry and hides the error label each time it opens;
    /// OnTipsInputFieldIFVauleChanged then updates the label and button as the user types.
    /// </summary>
    public void TipsGeneralInputField(string s)
    {
        tips_generalInputFieldObj.SetActive(true);
        tips_generalInputfieldIntroT.text = s;
        Tips_generalIF.text = string.Empty;
        Tips_generalInputFieldErrorT.gameObject.SetActive(false);
    }
    //按钮绑定及实现
    //home界面的nickname按钮点击
    public void OnHomeNickNameBtnClick()
    {
        // First step of the nickname flow. The confirm button is rebound by warehouse stock: with
        // one or more Name Modify Cards it leads to TipsNickNamePage, with none to
        // TipsNickNamePurchasePage. The shared field s carries the popup text.
        s = "consume one name modify card to change your nickname?";
        TipsGeneralButton(s, "use card");
        int itemNum = UserdataController.GetWarehouseItemNum("Name Modify Card");
        if (itemNum > 0)
        {
            // Both branches clear the runtime listeners before adding the action and the click
            // sound, so bindings left by earlier popups do not also fire.
            tips_generalButtonBtn.onClick.RemoveAllListeners();
            tips_generalButtonBtn.onClick.AddListener(() =>
            {
                TipsNickNamePage();
            });
            tips_generalButtonBtn.onClick.AddListener(() =>
            {
                UIAudios.mInstance.UIAudioButton();
            });
        }
        else
        {
            tips_generalButtonBtn.onClick.RemoveAllListeners();
            tips_generalButtonBtn.onClick.AddListener(() =>
            {
                TipsNickNamePurchasePage();
            });
            tips_generalButtonBtn.onClick.AddListener(() =>
            {
                UIAudios.mInstance.UIAudioButton();
            });
        }
    }
    void TipsNickNamePurchasePage()
    {
        s = "you currently dont have name modify card ,make a quick purchase now?";
        // Takes the first shop gear entry whose warehouseTag is Name Modify Card and shows it in
        // the purchase popup.
        ShopGearData data = new ShopGearData();

        List<ShopGearData> list = GameDataKit.GetShopGearList();
        foreach (var e in list)
        {
            if (e.warehouseTag == "Name Modify Card")
            {
                data = e;
                break;
            }
        }
        TipsPurchase(s, data);
        tips_purchaseBtn.onClick.RemoveAllListeners();
        // The listener captures data, so the purchase call gets the same entry the popup is
        // showing.
        tips_purchaseBtn.onClick.AddListener(() =>
        {
            TipsNickNamePurchase(data);
            UIAudios.mInstance.UIAudioButton();

        });

    }
    /// <summary>
    /// Closes all popups, then passes the entry to UIShopDirector.OtherPurChase, which handles the
    /// purchase from there.
    /// </summary>
    void TipsNickNamePurchase(ShopGearData data)
    {
        InitTips();
        UIShopDirector.mInstance.OtherPurChase(data);

    }
    /// <summary>
    /// InitTips closes the confirm popup before the input popup opens; the input button then
    /// submits the field's current text.
    /// </summary>
    void TipsNickNamePage()
    {
        s = "enter your new nickname";
        InitTips();
        TipsGeneralInputField(s);
        tips_generalInputFieldBtn.onClick.RemoveAllListeners();
        tips_generalInputFieldBtn.onClick.AddListener(() =>
        {
            OnTipsNickNameChangeBtnClicked(Tips_generalIF.text);
        });
        tips_generalInputFieldBtn.onClick.AddListener(() =>
        {
            UIAudios.mInstance.UIAudioButton();
        });
    }
    /// <summary>
    /// An empty field shows the error label, and an unchanged name returns without doing anything.
    /// Only a real change hides the input, takes one card off the warehouse count and saves the
    /// name. Example: with 3 cards and a new name, the count becomes 2 and the success message
    /// appears.
    /// </summary>
    void OnTipsNickNameChangeBtnClicked(string newName)
    {
        if (Tips_generalIF.text == string.Empty)
        {
            Tips_generalInputFieldErrorT.gameObject.SetActive(true);
            return;
        }
        string olderName = UserdataController.GetUsername();
        if (olderName == newName)
        {
            return;
        }
        tips_generalInputFieldObj.SetActive(false);
        int lastNum = UserdataController.GetWarehouseItemNum("Name Modify Card");
        UserdataController.SetWarehouseItemNum("Name Modify Card", lastNum - 1);
        UserdataController.SetUsername(newName);
        s = "nickname changed successfully! one name modify card has been consumed!";
        TipsGeneral(s);
        nickNameT.text = UserdataController.GetUsername();

    }
    /// <summary>
    /// Filters the text in place. Empty text, or text that fails CheckIllegalCharacter, shows the
    /// error label and disables the submit Button component; valid text hides the label and enables
    /// the button again.
    /// </summary>
    public void OnTipsInputFieldIFVauleChanged()
    {
        string s = ToolClass.FilterString(Tips_generalIF.text);
        Tips_generalIF.text = s;
        if (ToolClass.CheckIllegalCharacter(s) == false || s == string.Empty)
        {
            Tips_generalInputFieldErrorT.gameObject.SetActive(true);
            tips_generalInputFieldBtn.enabled = false;
        }
        else
        {
            Tips_generalInputFieldErrorT.gameObject.SetActive(false);
            tips_generalInputFieldBtn.enabled = true;
        }
    }
    /// <summary>
    /// Sets the starter item counts outright rather than adding to them, then clears the first-play
    /// flag. After that, ToSubCanvas stops showing this popup, and Start opens the skin view on
    /// later visits.
    /// </summary>
    void OnTipsNewPlayerPackBtnClicked()
    {
        UserdataController.SetWarehouseItemNum("Cop Card", 1);
        UserdataController.SetWarehouseItemNum("Spy Card", 1);
        UserdataController.SetWarehouseItemNum("Sprint Potion", 1);
        UserdataController.SetWarehouseItemNum("Rage Potion", 1);
        UserdataController.SetWarehouseItemNum("Recovery Potion", 1);
        UserdataController.SetWarehouseItemNum("Gem-Lv1", 2);
        UserdataController.SetWarehouseItemNum("Gem-Lv2", 2);
        UserdataController.SetFirstPlay(false);
        tips_newPlayerPackObj.SetActive(false);
    }


    //默认值：
    private string curCanvas;
    private int curCoins;
    /// <summary>
    /// Holds the popup message text for the nickname flow; each method sets it just before opening
    /// its popup.
    /// </summary>
    private string s;

    /// <summary>
    /// Popup root nodes used by InitTips and the Tips... methods; Start calls InitTips, so all of
    /// them need to be assigned.
    /// </summary>
    public GameObject tips_generalTipNodeObj;
    public GameObject tips_generalButtonTipNodeObj;
    public GameObject tips_purchaseTipNodeObj;
    public GameObject tips_loadingObj;
    public GameObject tips_generalInputFieldObj;
    public GameObject tips_newPlayerPackObj;
    public GameObject RestoreObj;

    public UnityEngine.UI.Text tips_generalIntroT;

    public UnityEngine.UI.Text tips_generalButtonIntroT;
    public GameObject moregame_grid;


    public UnityEngine.UI.Text tips_purchaseIIntroT;

    public UnityEngine.UI.Text tips_generalInputfieldIntroT;

    public UnityEngine.UI.Text tips_generalButtonT;
    public UnityEngine.UI.Text tips_purchasePriceT;
    public UnityEngine.UI.Text tips_purchaseNameT;

    public UnityEngine.UI.Image tips_purchaseLogoImg;

    public UnityEngine.UI.Button tips_generalButtonBtn;
    public UnityEngine.UI.Button tips_purchaseBtn;
    public UnityEngine.UI.Button tips_generalInputFieldBtn;
    public UnityEngine.UI.Button tips_newPlayerPackBtn;

    public UnityEngine.UI.InputField Tips_generalIF;
    public UnityEngine.UI.Text Tips_generalInputFieldErrorT;

    public UnityEngine.UI.Text firstCanvasErrorT;
    public UnityEngine.UI.InputField firstnameIF;
    public UnityEngine.UI.Text nickNameT;
    public Button kamcordShowBtn;
    public UnityEngine.UI.Image videoTipsImg;
    public GameObject myKamcordPrefab;
    public GameObject everyplayControllerPrefab;
    public GameObject tips_generalButtonTipCloseBtnObj;
    public GameObject skinManagerPrefab;

    public GameObject faceCameraSettingObj;
    public UnityEngine.UI.Toggle faceCameraToggle;

    /// <summary>
    /// Runs before Start: registers the singleton, raises the per-version home visit counter, and
    /// on a first play records the first-use version before the rate prompt check.
    /// </summary>
    void Awake()
    {
        mInstance = this;
        firstCanvasErrorT.gameObject.SetActive(false);
        // The increment comes before RateAppTip, which tests the new count.
        UserdataController.SetEnterHomeTimesCurVersion(UserdataController.GetEnterHomeTimesCurVersion() + 1);
        if (UserdataController.GetFirstPlay() == true)
        {
            UserdataController.SetFirstUseVersion();
        }
        if (UserdataController.GetFirstUseVersion() == string.Empty)
        {
            if (UserdataController.GetAdMob() == true)
            {
                UserdataController.SetAdMob(false);
            }
        }
        RateAppTip();
        RecommendAppTip();
    }
    /// <summary>
    /// Shared by the first-view handlers and Update: set by the input filter or by an empty submit,
    /// and copied every frame to the visibility of firstCanvasErrorT.
    /// </summary>
    bool first_waring;
    bool isPopRateTip = false;
    /// <summary>
    /// Runs only while a rate tip is still wanted for this version, and only on visits where the
    /// counter mod 5 is 4 (the 4th, 9th, 14th and so on). Random.Range(1, 1000) yields 1 to 999,
    /// and values 601 to 999 show the popup: 399 of 999 outcomes, about 40%.
    /// </summary>
    void RateAppTip()
    {
        if (UserdataController.GetNeedRateCurVersionTip() == true)
        {
            if ((UserdataController.GetEnterHomeTimesCurVersion() % 5) == 4)
            {
                int rRate = Random.Range(1, 1000);
                if (rRate > 600)
                {
                    JBRateUsPopUp.mInstance.ShowRateUsPopUp();
                    isPopRateTip = true;

                }
            }
        }
    }
    public GameObject recommendAppTipNode;
    void RecommendAppTip()
    {
    }
    /// <summary>
    /// Saves the recommend tag before opening the store page.
    /// </summary>
    public void OpenRecommendApp()
    {
        UserdataController.SetRecommendAppTag();
        
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.velriza.gog");
    }
    public void CloseRecommendAppTipNode()
    {
        recommendAppTipNode.SetActive(false);
    }
    void OnDestroy()
    {
        mInstance = null;
    }
    /// <summary>
    /// Returning players go straight to the skin view. First-time players get the name-entry
    /// canvas, and the Android unzip runs once per game version, guarded by a PlayerPrefs key built
    /// from the version string, so a new version runs it again.
    /// </summary>
    void Start()
    {

        if (UserdataController.GetFirstPlay() == false)
        {
            UISkinManagerInStore.mInstance.ShowSkinView();
        }
        else
        {
            ToFirstView();
            if (PlayerPrefs.GetInt("FLAF_V_" + GameVersionController.gameVersion, 0) == 0)
            {
                AndroidFileTransfer.UnZipFileOnAndroid();
                PlayerPrefs.SetInt("FLAF_V_" + GameVersionController.gameVersion, 1);
            }
        }
        InitTips();
        nickNameT.text = UserdataController.GetUsername();
        // Hides children by index (first and fourth), so reordering the grid's children changes
        // which entries disappear.
        moregame_grid.transform.GetChild(0).gameObject.SetActive(false);
        moregame_grid.transform.GetChild(3).gameObject.SetActive(false);
        RestoreObj.SetActive(false);//核对数据
        // Recording support is saved for use elsewhere. When it is supported, a controller is
        // created from the prefab only if none exists, and videoTipsImg is shown only when an
        // existing controller reports a finished recording.
        if (Everyplay.IsSupported() == false)
        {
            kamcordShowBtn.gameObject.SetActive(false);
            UserdataController.SetEveryplaySupport(false);
        }
        else
        {
            kamcordShowBtn.gameObject.SetActive(true);
            UserdataController.SetEveryplaySupport(true);
            if (EveryplayController.mInstance == null)
            {
                GameObject g = GameObject.Instantiate(everyplayControllerPrefab) as GameObject;

                videoTipsImg.gameObject.SetActive(false);
            }
            else
            {
                if (EveryplayController.mInstance.isRecordingFinished == true)
                {
                    videoTipsImg.gameObject.SetActive(true);
                }
                else
                {
                    videoTipsImg.gameObject.SetActive(false);
                }
            }
        }
      
        // Clears the first-play-this-version flag during the first home visit.
        if (UserdataController.GetFirstPlayCurVersion() == true)
        {
            UserdataController.SetFirstPlayCurVersion(false);
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Polls first_waring every frame so the error label follows the flag set by the input
        // handlers.
        if (first_waring == true)
        {

            firstCanvasErrorT.gameObject.SetActive(true);
        }
        else
        { 
            firstCanvasErrorT.gameObject.SetActive(false);
        
        }

    }
    /// <summary>
    /// Does nothing when no EveryplayController instance exists.
    /// </summary>
    public void EveryplayBtnPressed()
    {
        if (EveryplayController.mInstance != null)
        {
            EveryplayController.mInstance.ShowEveryplayBtnPressed();
        }
    }
}
/// <summary>
/// Name constants for home canvases, panels and toggles, grouped in nested structs. SubCanvasTags
/// values match the strings passed to ToSubCanvas and the object names in allCanvas.
/// </summary>
public class UIHomeTags : MonoBehaviour
{
    //子界面标签
    public struct SubCanvasTags
    {
        public const string firstCanvas = "Canvas(First)";
        public const string mainMenuCanvas = "Canvas(MainMenu)";
        public const string shopCanvas = "Canvas(Shop)";
        public const string mysteryCanvas = "Canvas(Mystery)";
        public const string wareHouseCanvas = "Canvas(WareHouse)";
        public const string settingCanvas = "Canvas(Setting)";
        public const string eulaCanvas = "Canvas(Eula)";
        public const string moreGameCanvas = "Canvas(MoreGame)";
        public const string homeBGCanvas = "Canvas(HomeBG)";
    }
    //商店界面的标签
    public struct ShopCanvasTags
    {
        public const string skinNode = "Node(Skin)";
        public const string gearNode = "Node(Gear)";
        public const string bagNode = "Node(Bag)";

        public const string skinToggle = "Toggle(Skin)";
        public const string gearToggle = "Toggle(Gear)";
        public const string bagToggle = "Toggle(Bag)";
    }
    //设置界面标签
    public struct SettingCanvasTags
    {
        public const string toggleOn = "Toggle(On)";
        public const string toggleOff = "Toggle(Off)";
    }
    public struct WareHouseCanvasTags
    {
        public const string weaponPlane = "Panel(Weapon)";
        public const string armorPlane = "Panel(Armor)";
        public const string capePlane = "Panel(Cape)";
        public const string petPlane = "Panel(Pet)";

        public const string equipToggle = "Toggle(Equip)";
        public const string goodsToggle = "Toggle(Goods)";
        public const string synthesizeToggle = "Toggle(Synthesize)";

        public const string weaponToggle = "Toggle(Weapon)";
        public const string armorToggle = "Toggle(Armor)";
        public const string capeToggle = "Toggle(Cape)";
        public const string petToggle = "Toggle(Pet)";

    }
}
