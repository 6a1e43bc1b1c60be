/*
 * Builds the home scene in code and hands the created objects to the home, shop, skin and mystery
 * scripts through their public fields. Build first creates the payment and rate-us objects, then
 * the UIAudios, SkinManager and ServerTimeDirector singletons only when none exists yet, then the
 * preview character and the empty canvases. After that it fills each canvas and assigns every
 * label, node and button to the matching field of UIHomeDirector, while BuildShop and BuildMystery
 * do the same for the shop and mystery directors. Every button made through B runs its handler and
 * then the shared click sound.
 */
using Assets.Scripts.Home.UI;
using ObveVo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The home scene: main menu, first run, shop (gear, skins, bag), mystery shop, settings, more games, tip dialogs.
// Roots are activated in the order the scripts need: payment and rate-us first, then the shared managers, the canvases
// (shop and skin directors awake and start before the home director), the home director last.
public static class UIHome
{
    // a scene button: its handler and the UI click sound, as the scene wires them
    static Button B(string name, Transform parent, UnityAction onClick)
    {
        // The handler is added first, so on a click it runs before the sound listener below.
        var b = Host.Btn(name, parent, onClick);
        // UIAudios.mInstance is read when the button is clicked, not when it is built, so this
        // works as long as an instance exists by then; Build creates one further down if none
        // exists.
        b.onClick.AddListener(() => UIAudios.mInstance.UIAudioButton());
        return b;
    }

    /// <summary>
    /// onChange receives the Toggle itself rather than the new bool, so one handler can serve a
    /// whole tab group and tell the tabs apart by the toggle it is given.
    /// </summary>
    static Toggle T(string name, Transform parent, bool isOn, UnityAction<Toggle> onChange, ToggleGroup group = null)
    {
        var t = Host.Tgl(name, parent);
        // The start state is set before the listener is added, so showing a saved or default value
        // never calls onChange.
        t.isOn = isOn;
        t.group = group;
        t.onValueChanged.AddListener(v => onChange(t));
        return t;
    }

    /// <summary>
    /// Active by default; passing false gives a hidden node whose children stay hidden until a
    /// script turns the node on.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = Host.Obj(name, parent);
        go.SetActive(active);
        return go;
    }

    public static void Build()
    {
        var pay = Host.Obj("JBPaymentDirector", null, typeof(JBPaymentDirector));
        // Set before SetActive(true), so the director's Awake and Start already see the Google
        // Play store type.
        pay.GetComponent<JBPaymentDirector>().mAndroidType = GooglePlayOrAmazon.GooglePlay;
        pay.SetActive(true);
        var rate = Host.Obj("JBRateUsPopUp", null, typeof(JBAndroidRateUsPopUP), typeof(JBRateUsPopUp));
        var android = rate.GetComponent<JBAndroidRateUsPopUP>();
        // The dialog starts inactive; its Rate, Later and Decline buttons call the three handlers
        // of the Android rate-us component.
        android.rateDialogObj = Node("RateDialog", rate.transform, false);
        Host.Label("Text", android.rateDialogObj.transform, "Like this game? Please rate to support future updates!");
        B("Button(Rate)", android.rateDialogObj.transform, android.OnRateBtnPressed);
        B("Button(Later)", android.rateDialogObj.transform, android.OnRemindLaterBtnPressed);
        B("Button(Decline)", android.rateDialogObj.transform, android.OnDeclineBtnPressed);
        rate.SetActive(true);
        // The singleton checks keep a return to this scene from adding a second UIAudios,
        // SkinManager or ServerTimeDirector.
        if (UIAudios.mInstance == null)
        {
            var audios = Host.Wire(Host.Obj("UIAudios", null, typeof(UIAudios)).GetComponent<UIAudios>());
            // The "as" cast leaves the clip null if the resource is missing or is not an
            // AudioClip.
            audios.audioClip_button = Resources.Load("Sounds/UIButton", typeof(AudioClip)) as AudioClip;
            audios.gameObject.SetActive(true);
        }
        if (SkinManager.mInstance == null) Host.Wire(Host.Obj("SkinManager", null, typeof(SkinManager)).GetComponent<SkinManager>()).gameObject.SetActive(true);
        if (ServerTimeDirector.mInstance == null) Host.Obj("ServerTimeDirector", null, typeof(ServerTimeDirector)).SetActive(true);

        // This preview character belongs to the shop; its camera is handed to BuildShop as the
        // shop's skin camera.
        var character = Host.Obj("ShopCharacter", null, typeof(UIShopCharacter));
        var sc = character.GetComponent<UIShopCharacter>();
        sc.pRenderer = PreviewCharacter(character.transform);
        sc.iRenderer = ItemRenderer(character.transform);
        var skinCamera = Host.Obj("SkinCamera", character.transform, typeof(Camera));
        character.SetActive(true);

        var bg = Host.Obj("Canvas(HomeBG)", null, typeof(Image));
        var first = Host.Obj("Canvas(First)", null);
        var menu = Host.Obj("Canvas(MainMenu)", null);
        var shop = Host.Obj("Canvas(Shop)", null);
        var mystery = Host.Obj("Canvas(Mystery)", null);
        var ware = Host.Obj("Canvas(WareHouse)", null);
        var setting = Host.Obj("Canvas(Setting)", null);
        var eula = Host.Obj("Canvas(Eula)", null);
        var more = Host.Obj("Canvas(MoreGame)", null);
        var tips = Host.Obj("Canvas(Tips)", null);
        var hdObj = Host.Obj("UIHomeDirector", null);
        var hd = hdObj.AddComponent<UIHomeDirector>();
        // Nine canvases in this order, with the background last; the tips canvas is left out of
        // the list.
        hd.allCanvas = new[] { first, menu, shop, mystery, ware, setting, eula, more, bg };
        // One action shared by the Back buttons of the settings, more-games, EULA and warehouse
        // canvases.
        UnityAction back = () => hd.ToMainMenuView();

        // first run
        hd.firstnameIF = Host.Field("InputField(Name)", first.transform, s => hd.OnFirstInputFieldValueChanged());
        // The error text is created with its message; the name-changed handler runs on every edit
        // of the input field.
        hd.firstCanvasErrorT = Host.Label("Text(NameError)", first.transform, "Illegal name!");
        B("Button(Create)", first.transform, hd.OnFirstCreateBtbPressed);

        // main menu
        hd.nickNameT = Host.Label("Text(NickName)", menu.transform);
        B("Button(NickName)", menu.transform, hd.OnHomeNickNameBtnClick);
        B("Button(MultiPlayer)", menu.transform, hd.OnMultiPlayerBtnPressed);
        B("Button(Shop)", menu.transform, hd.ToShopView);
        B("Button(Mystery)", menu.transform, hd.ToMysteryView);
        B("Button(WareHouse)", menu.transform, hd.ToWareHouseView);
        B("Button(Setting)", menu.transform, hd.ToSettingView);
        B("Button(Eula)", menu.transform, hd.ToEulaView);
        B("Button(MoreGame)", menu.transform, hd.ToMoreGameView);
        B("Button(Mail)", menu.transform, hd.SendMail);
        B("Button(Twitter)", menu.transform, hd.OpenURLTiwtter);
        B("Button(Facebook)", menu.transform, hd.OpenURLFacebook);
        // The Everyplay button is stored in the director's kamcordShowBtn field.
        hd.kamcordShowBtn = B("Button(Everyplay)", menu.transform, hd.EveryplayBtnPressed);
        hd.videoTipsImg = Host.Obj("VideoTipsImg", menu.transform, typeof(Image)).GetComponent<Image>();
        // Starts hidden; its Open and Close buttons live inside it, so both disappear with the
        // node.
        hd.recommendAppTipNode = Node("RecommendAppTipNode", menu.transform, false);
        B("Button(Open)", hd.recommendAppTipNode.transform, hd.OpenRecommendApp);
        B("Button(Close)", hd.recommendAppTipNode.transform, hd.CloseRecommendAppTipNode);

        // settings, more games, eula, warehouse
        // the toggles show the saved settings (no home script loads them)
        T("Toggle(Music)", setting.transform, UserdataController.GetMusic(), hd.OnSetttingBGMToggleValueChanged);
        T("Toggle(Sound)", setting.transform, UserdataController.GetSoundFx(), hd.OnSetttingUIToggleValueChanged);
        T("Toggle(FirstView)", setting.transform, UserdataController.GetFirstView(), hd.OnSetttingFirstViewToggleValueChanged);
        hd.faceCameraSettingObj = Node("FaceCameraSettingObj", setting.transform);
        // The face-camera toggle sits under faceCameraSettingObj, so hiding that node also hides
        // the toggle; the toggle is kept in a field as well.
        hd.faceCameraToggle = T("Toggle(FaceCam)", hd.faceCameraSettingObj.transform, UserdataController.GetFaceCamera(), hd.OnSetttingFaceCamToggleValueChanged);
        hd.moregame_grid = Host.Obj("Grid(MoreGame)", more.transform);
        // Six handlers in slot order: index i gets a child named "Game" + i with its own Get
        // button, so Game3's button calls OnMoreGameGame3GetBtnPressed.
        UnityAction[] games = { hd.OnMoreGameGame0GetBtnPressed, hd.OnMoreGameGame1GetBtnPressed, hd.OnMoreGameGame2GetBtnPressed,
            hd.OnMoreGameGame3GetBtnPressed, hd.OnMoreGameGame4GetBtnPressed, hd.OnMoreGameGame5GetBtnPressed };
        for (int i = 0; i < games.Length; i++) B("Button(Get)", Host.Obj("Game" + i, hd.moregame_grid.transform, typeof(Image)).transform, games[i]);
        // Each of the four canvases gets its own Back button, all calling the same shared action.
        foreach (var c in new[] { setting, more, eula, ware }) B("Button(Back)", c.transform, back);

        // tip dialogs
        hd.tips_generalTipNodeObj = Node("tips_generalTipNodeObj", tips.transform);
        hd.tips_generalIntroT = Host.Label("Text(Intro)", hd.tips_generalTipNodeObj.transform);
        B("Button(Close)", hd.tips_generalTipNodeObj.transform, hd.TipsExit);
        hd.tips_generalButtonTipNodeObj = Node("tips_generalButtonTipNodeObj", tips.transform);
        hd.tips_generalButtonIntroT = Host.Label("Text(Intro)", hd.tips_generalButtonTipNodeObj.transform);
        // No handler is passed for this OK button, and unlike the B buttons it gets no click
        // sound; the director holds it in a field along with its label.
        hd.tips_generalButtonBtn = Host.Btn("Button(OK)", hd.tips_generalButtonTipNodeObj.transform);
        hd.tips_generalButtonT = Host.Label("Text", hd.tips_generalButtonBtn.transform);
        // The close button's GameObject is stored so it can be shown or hidden apart from the rest
        // of the dialog.
        hd.tips_generalButtonTipCloseBtnObj = B("Button(Close)", hd.tips_generalButtonTipNodeObj.transform, hd.TipsExit).gameObject;
        hd.tips_purchaseTipNodeObj = Node("tips_purchaseTipNodeObj", tips.transform);
        var pt = hd.tips_purchaseTipNodeObj.transform;
        hd.tips_purchaseIIntroT = Host.Label("Text(Intro)", pt);
        hd.tips_purchaseNameT = Host.Label("Text(Name)", pt);
        hd.tips_purchasePriceT = Host.Label("Text(Price)", pt);
        hd.tips_purchaseLogoImg = Host.Obj("Image(Logo)", pt, typeof(Image)).GetComponent<Image>();
        // As with the other OK buttons, the Buy button is created without a handler and kept in a
        // field.
        hd.tips_purchaseBtn = Host.Btn("Button(Buy)", pt);
        B("Button(Close)", pt, hd.TipsExit);
        hd.tips_loadingObj = Node("tips_loadingObj", tips.transform);
        Host.Label("Text", hd.tips_loadingObj.transform, "Loading...");
        hd.tips_generalInputFieldObj = Node("tips_generalInputFieldObj", tips.transform);
        var it = hd.tips_generalInputFieldObj.transform;
        hd.tips_generalInputfieldIntroT = Host.Label("Text(Intro)", it);
        hd.Tips_generalIF = Host.Field("InputField(NickName)", it, s => hd.OnTipsInputFieldIFVauleChanged());
        hd.Tips_generalInputFieldErrorT = Host.Label("Text(Error)", it, "Illegal name!");
        hd.tips_generalInputFieldBtn = Host.Btn("Button(OK)", it);
        B("Button(Close)", it, hd.TipsExit);
        hd.tips_newPlayerPackObj = Node("tips_newPlayerPackObj", tips.transform);
        Host.Label("Text(Intro)", hd.tips_newPlayerPackObj.transform, "New player pack");
        hd.tips_newPlayerPackBtn = Host.Btn("Button(Get)", hd.tips_newPlayerPackObj.transform);
        // Built as a prefab and stored on the director rather than placed in the scene.
        hd.everyplayControllerPrefab = Host.Prefab("EveryplayController", typeof(EveryplayController));
        Host.Obj("UnityADSDirector", tips.transform, typeof(UnityADSDirector));
        // The free-coin component sits on the main-menu canvas, and its button calls the
        // component's own AdsBtnPressed.
        var ads = Host.Obj("UIUnityAdsInHome", menu.transform, typeof(UIUnityAdsInHome)).GetComponent<UIUnityAdsInHome>();
        ads.adsBtn = B("Button(FreeCoin)", ads.transform, ads.AdsBtnPressed).gameObject;
        Host.Label("Text", ads.adsBtn.transform, "Free coin");

        // Must run before the canvases are activated below, so the shop scripts find their fields
        // filled when they wake.
        BuildShop(hd, shop, skinCamera);
        BuildMystery(mystery);

        Host.Wire(hd, "myKamcordPrefab", "skinManagerPrefab");
        // The tips canvas is activated along with the others even though it is missing from
        // allCanvas.
        foreach (var c in new[] { bg, first, menu, shop, mystery, ware, setting, eula, more, tips }) c.SetActive(true);
        hdObj.SetActive(true);
    }

    static void BuildShop(UIHomeDirector hd, GameObject shop, GameObject skinCamera)
    {
        // Both components share the shop canvas object; the skin component's widgets are copied
        // into the shop director at the end of this method.
        var sd = shop.AddComponent<UIShopDirector>();
        var sk = shop.AddComponent<UISkinManagerInStore>();
        var s = shop.transform;
        sd.skinCamera = skinCamera;
        sd.shopCoinT = Host.Label("Text(Coin)", s);
        B("Button(Back)", s, sd.BackToMainmenu);
        var skinNode = Node("Node(Skin)", s);
        var gearNode = Node("Node(Gear)", s);
        var bagNode = Node("Node(Bag)", s);
        // Node order is skin, gear, bag, matching the order of the three tabs below.
        sd.shopNodes = new[] { skinNode, gearNode, bagNode };
        var tabs = Host.Obj("ShopTabs", s, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // Gear is the only tab that starts on; the skin tab is also kept on the skin component as
        // skinToggle.
        sk.skinToggle = T("Toggle(Skin)", tabs.transform, false, sd.OnShopTabToggleVualeChange, tabs);
        T("Toggle(Gear)", tabs.transform, true, sd.OnShopTabToggleVualeChange, tabs);
        T("Toggle(Bag)", tabs.transform, false, sd.OnShopTabToggleVualeChange, tabs);

        // gear
        var g = gearNode.transform;
        sd.shopGearGrid = Host.Obj("Grid(ShopGear)", g, typeof(ToggleGroup));
        sd.unitImg = Host.Obj("Image(Unit)", g, typeof(Image)).GetComponent<Image>();
        sd.shopGearUnitNumObj = Node("ShopGearUnitNumObj", g);
        sd.shopGearOwnT = Host.Label("Text(Own)", sd.shopGearUnitNumObj.transform);
        sd.shopGearUnitActiveObj = Node("ShopGearUnitActiveObj", g);
        sd.unitActiveT = Host.Label("Text(Active)", sd.shopGearUnitActiveObj.transform);
        sd.weaponImgsObj = Node("WeaponImgsObj", g);
        sd.armorImgsObj = Node("ArmorImgsObj", g);
        sd.shopGearIntroT = Host.Label("Text(Intro)", g);
        B("Button(Buy)", g, sd.OnShopGearBuyBtnPressed);
        // RestoreObj is a field of the home director even though it is placed under the shop's
        // gear node.
        hd.RestoreObj = Node("RestoreObj", g);
        B("Button(Restore)", hd.RestoreObj.transform, sd.Restore);
        // true selects the shop badge fields of the gear cell.
        sd.shopGearCellPrefab = GearCell("Toggle(ShopGearCell)", true);

        // bag
        sd.shopBagGrid = Host.Obj("Grid(ShopBag)", bagNode.transform);
        sd.shopBagItemIntroT = Host.Label("Text(Intro)", bagNode.transform);
        // The bag item prefab carries both a Button and an ItemPrefab, and the ItemPrefab is
        // pointed at the Button on the same object.
        sd.shopBagItemPrefab = Host.Prefab("Button(ShopBagItem)", typeof(Button), typeof(ItemPrefab));
        var ip = sd.shopBagItemPrefab.GetComponent<ItemPrefab>();
        ip.btn = sd.shopBagItemPrefab.GetComponent<Button>();
        Host.Wire(ip);

        // skins
        var k = skinNode.transform;
        sk.skinNameText = Host.Label("Text(SkinName)", k);
        sk.shopSkinPriceText = Host.Label("Text(Price)", k);
        sk.buyNode = Node("BuyNode", k);
        B("Button(Buy)", sk.buyNode.transform, sk.OnShopSkinBuyBtnPressed);
        sk.equipBtn = B("Button(Equip)", k, sk.OnShopSkinEquipBtnPressed).gameObject;
        Host.Label("Text", sk.equipBtn.transform, "EQUIP");
        sk.equipStatusImg = Host.Obj("Image(Equipped)", k, typeof(Image)).GetComponent<Image>();
        Host.Label("Text", sk.equipStatusImg.transform, "EQUIPPED");
        sk.lockLogoObj = Node("LockLogoObj", k);
        sk.customSkinEditNode = Node("CustomSkinEditNode", k);
        B("Button(Edit)", sk.customSkinEditNode.transform, sk.EditBtnPressed);
        B("Button(Delete)", sk.customSkinEditNode.transform, sk.DeleteBtnPressed);
        B("Button(Left)", k, sk.OnShopSkinLeft);
        B("Button(Right)", k, sk.OnShopSkinRight);
        B("Button(NewSkin)", k, sk.CustomSkinrBtnPressed);
        // Hidden at start; its two buttons call the skin component's buy-later and buy-skin-master
        // handlers.
        sk.skinMasterQuickPurchaseNode = Node("SkinMasterQuickPurchaseNode", k, false);
        B("Button(BuyLater)", sk.skinMasterQuickPurchaseNode.transform, sk.BuyLaterBtnPressed);
        B("Button(BuySkinMaster)", sk.skinMasterQuickPurchaseNode.transform, sk.BuySkinMasterBtnPressed);
        // The shop director gets the same five objects the skin component created rather than
        // copies, so both scripts act on one set of widgets.
        sd.shopSkinBuyNode = sk.buyNode;
        sd.shopSkinEquipBtn = sk.equipBtn;
        sd.equipStatusImg = sk.equipStatusImg;
        sd.skinNameT = sk.skinNameText;
        sd.shopSkinPriceT = sk.shopSkinPriceText;
    }

    static void BuildMystery(GameObject mystery)
    {
        var md = mystery.AddComponent<UIMysteryDirector>();
        var m = mystery.transform;
        md.mysteryCanvas = mystery;
        // An empty array, so the mystery director has no sub-nodes to switch between.
        md.MysteryNodes = new GameObject[0];
        md.MysteryGearGrid = Host.Obj("Grid(MysteryGear)", m, typeof(ToggleGroup));
        md.MysteryCoinT = Host.Label("Text(Coin)", m);
        md.refreshTimeT = Host.Label("Text(RefreshTime)", m);
        md.unitImg = Host.Obj("Image(Unit)", m, typeof(Image)).GetComponent<Image>();
        md.MysteryGearIntroT = Host.Label("Text(Intro)", m);
        md.unitNumberObj = Node("UnitNumberObj", m);
        md.MysteryGearOwnT = Host.Label("Text(Own)", md.unitNumberObj.transform);
        md.unitHandbookObj = Node("UnitHandbookObj", m);
        md.handbookT = Host.Label("Text(Handbook)", md.unitHandbookObj.transform);
        B("Button(Buy)", m, md.OnMysteryGearBuyBtnPressed);
        B("Button(Refresh)", m, md.OnMysteryGearRefreshBtnPressed);
        B("Button(Back)", m, md.BackToMainmenu);
        // false selects the mystery badge fields of the gear cell.
        md.MysteryGearCellPrefab = GearCell("Toggle(MysteryGearCell)", false);
    }

    // the voxel preview character: a renderer per bone (head, body, hands, legs) and the armour
    public static REPlayerRenderer PreviewCharacter(Transform parent)
    {
        // bones must hold at least BoneType.Length slots; each slot gets a child of Player that is
        // named after the enum value and has a MeshRenderer.
        var pr = Host.Obj("Player", parent, typeof(REPlayerRenderer)).GetComponent<REPlayerRenderer>();
        for (int i = 0; i < (int)BoneType.Length; i++)
            pr.bones[i] = Host.Obj(((BoneType)i).ToString(), pr.transform, typeof(MeshRenderer)).transform;
        pr.headRenderer = pr.bones[(int)BoneType.Head].GetComponent<Renderer>();
        pr.bodyRenderer = pr.bones[(int)BoneType.Body].GetComponent<Renderer>();
        // The hand renderers are kept in the order left, right.
        pr.handRenderers = new[] { pr.bones[(int)BoneType.LeftHand].GetComponent<Renderer>(), pr.bones[(int)BoneType.RightHand].GetComponent<Renderer>() };
        // The armour is a child of the body bone, so it follows that bone's transform.
        pr.armorRenderer = Host.Obj("Armor", pr.bones[(int)BoneType.Body], typeof(MeshRenderer)).GetComponent<Renderer>();
        return pr;
    }

    public static REItemRenderer ItemRenderer(Transform parent)
    {
        var ir = Host.Obj("Item", parent, typeof(REItemRenderer)).GetComponent<REItemRenderer>();
        // itemObj is an empty child transform under the Item object.
        ir.itemObj = Host.Obj("ItemMesh", ir.transform).transform;
        return ir;
    }

    // a shop or mystery cell: a Toggle whose onValueChanged(self) calls GearPrefab.OnGearToggleChoose
    static GameObject GearCell(string name, bool shop)
    {
        // The cell is built as a prefab with a Toggle and a GearPrefab on the same object.
        var cell = Host.Prefab(name, typeof(Toggle), typeof(GearPrefab));
        var gp = cell.GetComponent<GearPrefab>();
        var badge = Host.Obj("Badge(Discount)", cell.transform);
        var badgeT = Host.Label("Text(Discount)", badge.transform);
        // With shop true, the badge and its text go into the shopGear_ pair; with false, into the
        // mysteryGear_ pair, and the other pair is not set here.
        if (shop) { gp.shopGear_discountObj = badge; gp.shopGear_discountT = badgeT; }
        else { gp.mysteryGear_discountObj = badge; gp.mysteryGear_discountT = badgeT; }
        Host.Wire(gp, "shopGear_discountObj", "shopGear_discountT", "mysteryGear_discountObj", "mysteryGear_discountT");
        var toggle = cell.GetComponent<Toggle>();
        Host.Listen(toggle, gp, "OnGearToggleChoose", toggle);
        return cell;
    }
}
