/*
 * Exercises the home screen's shop flows with no real store: an ordinary buy can only fail, while
 * Pay calls the billing plug-in's purchased callback directly with a chosen SKU, state and
 * response code. Home writes saved values in the loading scene and then loads the home scene
 * keeping those prefs, so each test starts from a known returning player. Select marks a shop cell
 * as current so that later buy handlers act on it, and Tip reads the general tip text only while
 * that tip is shown.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Issue 4: home purchases (unpaid from the stand-in store; paid only by invoking the billing plug-in's callbacks here),
// coins, mystery shop, nickname card, restore, rewarded video, rate-us, Everyplay and AdMob at home.
public class PurchaseTests
{
    // The home screen of a returning player (main menu, ads on), after the given saved values.
    public static UIHomeDirector Home(Action saved = null)
    {
        TestGame.Start("UILoadingScene");
        // Marking the first play done and the first-use version set lets the home scene open as
        // for a returning player.
        UserdataController.SetFirstPlay(false);
        UserdataController.SetFirstUseVersion();
        UserdataController.SetCurSkinName("Skin_1");
        // Written before the home scene loads, along with the caller's values, because the second
        // Start keeps prefs and the home scene reads them.
        PlayerPrefs.SetString("Mystery_Refresh_Day", DateTime.UtcNow.ToString("yyyyMMdd"));
        saved?.Invoke();
        TestGame.Start("UIHome", keepPrefs: true);
        return UIHomeDirector.mInstance;
    }

    /// <summary>
    /// Calls the purchased callback as the billing plug-in would; the defaults, a PURCHASED state
    /// with an OK response, make grants follow without any store.
    /// </summary>
    static void Pay(string sku, GooglePurchaseState state = GooglePurchaseState.PURCHASED, int response = BillingResult.OK) =>
        AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(response, "test", new GooglePurchaseTemplate { SKU = sku, state = state }));

    static ShopGearData Select(string tag)
    {
        // Finds the shop cell by warehouse tag and passes it to GearUpdate, which makes it the
        // gear that buy handlers act on; First throws if no cell has the tag.
        var cell = UIShopDirector.mInstance.shopGearGrid.GetComponentsInChildren<GearPrefab>().First(g => g.gearData.warehouseTag == tag);
        UIShopDirector.mInstance.GearUpdate(cell.gameObject);
        return cell.gearData;
    }

    /// <summary>
    /// Null while the general tip is hidden, so an old text can never pass a check.
    /// </summary>
    static string Tip(UIHomeDirector hd) => hd.tips_generalTipNodeObj.activeSelf ? hd.tips_generalIntroT.text : null;

    [Fact]
    public void UnpaidGearPurchaseShowsLoadingThenFailAndGrantsNothing()
    {
        var hd = Home();
        hd.ToShopView();
        Select("Coin");
        UIShopDirector.mInstance.OnShopGearBuyBtnPressed();
        // A buy shows loading at once; within 0.1 s the unpaid purchase fails, loading hides, no
        // coins are granted and ads stay on.
        Assert.True(hd.tips_loadingObj.activeSelf);
        Host.Frames(0.1f);
        Assert.Equal("Purchase Fail!", Tip(hd));
        Assert.False(hd.tips_loadingObj.activeSelf);
        Assert.Equal(0, UserdataController.GetCoin());
        Assert.True(UserdataController.GetAdMob());
    }

    [Fact]
    public void PaidResultsGrantAsTheTableSays()
    {
        var hd = Home();
        hd.ToShopView();
        // Three coin packs: 30 + 160 + 660 = 850 coins.
        foreach (var sku in new[] { "com.cnrjb2.coinsx30", "com.cnrjb2.coinsx160", "com.cnrjb2.coinsx660" }) Pay(sku);
        Assert.Equal(850, UserdataController.GetCoin());
        // The Cop Card count of 5 + 5 comes from the card pack and the combined pack together.
        Select("Cop Card"); Pay("com.cnrjb2.copcardpack");
        Select("Name Modify Card"); Pay("com.cnrjb2.namemodifycard");
        Pay("com.cnrjb2.consumablescombinedpack");
        Assert.Equal((5 + 5, 1, 5, 10), (UserdataController.GetWarehouseItemNum("Cop Card"), UserdataController.GetWarehouseItemNum("Name Modify Card"),
            UserdataController.GetWarehouseItemNum("Recovery Potion"), UserdataController.GetWarehouseItemNum("Gem-Lv2")));
        // The limited weapon pack gives 5 Sword2 pieces and also enables the pack itself, checked
        // below.
        Select("Limited Weapon Pack"); Pay("com.cnrjb2.limitedweaponpack");
        Assert.Equal(5, UserdataController.GetHandbookNum("Sword2"));
        // No Ads turns ads off, and the last paid result leaves the success tip.
        Select("No Ads"); Pay("com.cnrjb2.noads");
        Assert.True(UserdataController.GetShopItemEnableStaus("No Ads"));
        Assert.True(UserdataController.GetShopItemEnableStaus("Limited Weapon Pack"));
        Assert.False(UserdataController.GetAdMob());
        Assert.Equal("successful purchase!", Tip(hd));
    }

    [Fact]
    public void ABuyOnceItemAlreadyOwnedSaysBuyOnlyOnce()
    {
        // The item is marked owned before the home loads; buying it again shows "BUY ONLY ONCE"
        // without starting a purchase, so loading stays hidden.
        var hd = Home(() => UserdataController.EnableShopItem("Rune-WeaponMaster"));
        hd.ToShopView();
        Select("Rune-WeaponMaster");
        UIShopDirector.mInstance.OnShopGearBuyBtnPressed();
        Assert.Equal("BUY ONLY ONCE", Tip(hd));
        Assert.False(hd.tips_loadingObj.activeSelf);
    }

    [Fact]
    public void SkinMasterBoughtFromTheSkinTabEnablesSkinMasterNotTheSelectedGear()
    {
        var hd = Home();
        hd.ToShopView();
        // A different gear is selected first, so the checks below show the skin tab buys Skin
        // Master regardless of the shop selection.
        Select("Rune-WeaponMaster");
        var sk = UISkinManagerInStore.mInstance;
        sk.CustomSkinrBtnPressed();
        Assert.True(sk.skinMasterQuickPurchaseNode.activeSelf);
        sk.BuySkinMasterBtnPressed();
        // The unpaid attempt fails; the paid callback then enables Skin Master, closes the
        // quick-purchase node and removes the lock logo, leaving Weapon Master off.
        Host.Frames(0.1f);
        Assert.Equal("Purchase Fail!", Tip(hd));
        Pay("com.cnrjb2.skinmasterrune");
        Assert.True(UserdataController.GetSkinMasterEnableStaus() && UserdataController.GetShopItemEnableStaus("Rune-SkinMaster"));
        Assert.False(UserdataController.GetShopItemEnableStaus("Rune-WeaponMaster"));
        Assert.False(sk.skinMasterQuickPurchaseNode.activeSelf || sk.lockLogoObj.activeSelf);
    }

    [Fact]
    public void AnOwnedUnlockAnsweredAsFailedIsRestoredAndAConsumableIsNot()
    {
        var hd = Home();
        // An ERROR response with a PURCHASED state still restores an owned unlock, though the tip
        // reports failure; the same answer for coins grants none.
        Pay("com.cnrjb2.armormasterrune", GooglePurchaseState.PURCHASED, BillingResult.ERROR);
        Assert.True(UserdataController.GetShopItemEnableStaus("Rune-ArmorMaster"));
        Assert.Equal("Purchase Fail!", Tip(hd));
        Pay("com.cnrjb2.coinsx30", GooglePurchaseState.PURCHASED, BillingResult.ERROR);
        Assert.Equal(0, UserdataController.GetCoin());
    }

    [Fact]
    public void ShortOfCoinsEverywhereTheCoinOfferLeadsIntoTheCoinPurchase()
    {
        var hd = Home();
        hd.ToShopView();
        var sk = UISkinManagerInStore.mInstance;
        // Three steps right reach a skin priced 30 coins, which a zero balance cannot pay.
        sk.OnShopSkinRight(); sk.OnShopSkinRight(); sk.OnShopSkinRight();
        // FindMystery runs twice while the array is built, before any buy, so the mystery view is
        // already open when the loop starts.
        Action[] shortOf = { sk.OnShopSkinBuyBtnPressed, FindMystery().OnMysteryGearBuyBtnPressed, FindMystery().OnMysteryGearRefreshBtnPressed };
        foreach (var buy in shortOf)
        {
            // InitTips resets the tips between attempts, so each check sees only this attempt's
            // offer.
            hd.InitTips();
            buy();
            Assert.True(hd.tips_purchaseTipNodeObj.activeSelf);
            Assert.StartsWith("Lack of coins", hd.tips_purchaseIIntroT.text);
            Assert.Equal("Coins x30", hd.tips_purchaseNameT.text);
            // Accepting the "Coins x30" offer starts a coin purchase, which fails unpaid.
            hd.tips_purchaseBtn.onClick.Invoke();
            Assert.True(hd.tips_loadingObj.activeSelf);
            Host.Frames(0.1f);
            Assert.Equal("Purchase Fail!", Tip(hd));
        }
        Assert.Equal(0, UserdataController.GetCoin());
    }

    static UIMysteryDirector FindMystery()
    {
        // Opens the mystery view and runs one frame step so its director exists before the lookup.
        UIHomeDirector.mInstance.ToMysteryView();
        Host.Frames(Host.Step);
        return TestGame.Find<UIMysteryDirector>();
    }

    [Fact]
    public void BuyASkinWithCoinsThenEquipIt()
    {
        Home(() => UserdataController.SetCoin(100));
        UIHomeDirector.mInstance.ToShopView();
        var sk = UISkinManagerInStore.mInstance;
        sk.OnShopSkinRight(); sk.OnShopSkinRight(); sk.OnShopSkinRight();
        // Three steps right from Skin_1 reach Skin_4 at 30 coins; buying it from 100 leaves 70 and
        // appends "Skin_4;" to the owned list.
        Assert.Equal("30", sk.shopSkinPriceText.text);
        sk.OnShopSkinBuyBtnPressed();
        Assert.Equal(70, UserdataController.GetCoin());
        Assert.Contains("Skin_4;", UserdataController.GetUserAllSkin());
        // After buying, equip replaces buy, and the equipped mark appears only once the skin is
        // equipped; stepping left to another skin hides it.
        Assert.True(sk.equipBtn.activeSelf && !sk.buyNode.activeSelf && !sk.equipStatusImg.gameObject.activeSelf);
        sk.OnShopSkinEquipBtnPressed();
        Assert.Equal("Skin_4", UserdataController.GetCurSkinName());
        Assert.Equal("Skin_4", SkinManager.mInstance.myCharacterSkinEntity.name);
        Assert.True(sk.equipStatusImg.gameObject.activeSelf);
        sk.OnShopSkinLeft();
        Assert.False(sk.equipStatusImg.gameObject.activeSelf);
    }

    [Fact]
    public void EquippingACustomSkinWithoutSkinMasterOpensTheOffer()
    {
        // A custom skin is owned without Skin Master: one step left from Skin_1 lands on it, and
        // equip opens the Skin Master offer while Skin_1 stays current.
        Home(() => PlayerPrefs.SetString("CustomSkinNames", "Custom_1;"));
        var sk = UISkinManagerInStore.mInstance;
        sk.OnShopSkinLeft();
        Assert.Equal("Custom_1", sk.skinNameText.text);
        sk.OnShopSkinEquipBtnPressed();
        Assert.True(sk.skinMasterQuickPurchaseNode.activeSelf);
        Assert.Equal("Skin_1", UserdataController.GetCurSkinName());
    }

    /// <summary>
    /// Saved mystery offers, each ended by ';': a name, a count, a price and a last field; a buy
    /// lowers the count, so "Spy Card,2,20,100" becomes "Spy Card,1,20,100".
    /// </summary>
    const string offers = "Armor Handbook,2,40,100;Spy Card,2,20,100;Sprint Potion,1,10,100;Weapon Handbook,2,40,100;";

    [Fact]
    public void BuyAMysteryItemWithCoins()
    {
        var hd = Home(() => { UserdataController.SetCoin(100); UserdataController.SetMysteryRefreshLastResult(offers); });
        var md = FindMystery();
        // Cell #1 is the Spy Card offer: 100 − 20 = 80 coins. Cell #0, the Armor Handbook at 40,
        // then leaves 40 and gives one piece of either Armor1 or Armor3.
        Host.Exec("toggle Canvas(Mystery)/Grid(MysteryGear)/Toggle(MysteryGearCell)(Clone)#1 on");
        md.OnMysteryGearBuyBtnPressed();
        Assert.Equal((80, 1, "purchase successfully!"), (UserdataController.GetCoin(), UserdataController.GetWarehouseItemNum("Spy Card"), Tip(hd)));
        Assert.Contains("Spy Card,1,20,100;", UserdataController.GetMysteryRefreshLastResult());
        Host.Exec("toggle Canvas(Mystery)/Grid(MysteryGear)/Toggle(MysteryGearCell)(Clone)#0 on");
        md.OnMysteryGearBuyBtnPressed();
        Assert.Equal(40, UserdataController.GetCoin());
        Assert.Equal(1, new[] { "Armor1", "Armor3" }.Sum(UserdataController.GetHandbookNum));
    }

    [Fact]
    public void TheHandbookDrawReachesEveryHandbookButTheLimitedOneAndAddsPieces()
    {
        Home(() => { UserdataController.SetCoin(10000); UserdataController.SetMysteryRefreshLastResult(offers); });
        var md = FindMystery();
        Host.Exec("toggle Canvas(Mystery)/Grid(MysteryGear)/Toggle(MysteryGearCell)(Clone)#3 on");
        var cell = md.MysteryGearGrid.transform.GetChild(3).GetComponent<GearPrefab>();
        // The cell's stock is raised to 100 so eighty draws cannot run out.
        cell.mystertItem_num = 100;
        // Bow starts at 3, so with one piece per draw the weapon total after 80 draws is 3 + 80 =
        // 83; every weapon but Sword2 must have been drawn at least once.
        UserdataController.SetHandbookNum("Bow", 3);
        for (int i = 0; i < 80; i++) md.OnMysteryGearBuyBtnPressed();
        var weapons = GameDataKit.GetHandbookDataListByType(HandbookType.Weapon).Select(h => h.tag).ToList();
        Assert.All(weapons.Where(t => t != "Sword2"), t => Assert.True(UserdataController.GetHandbookNum(t) > 0, t));
        Assert.Equal(0, UserdataController.GetHandbookNum("Sword2"));
        Assert.Equal(83, weapons.Sum(UserdataController.GetHandbookNum));
        Host.Exec("toggle Canvas(Mystery)/Grid(MysteryGear)/Toggle(MysteryGearCell)(Clone)#0 on");
        md.MysteryGearGrid.transform.GetChild(0).GetComponent<GearPrefab>().mystertItem_num = 100;
        // Forty armor draws must reach every armor handbook but Armor2.
        for (int i = 0; i < 40; i++) md.OnMysteryGearBuyBtnPressed();
        var armors = GameDataKit.GetHandbookDataListByType(HandbookType.Armor).Select(h => h.tag).ToList();
        Assert.All(armors.Where(t => t != "Armor2"), t => Assert.True(UserdataController.GetHandbookNum(t) > 0, t));
        Assert.Equal(0, UserdataController.GetHandbookNum("Armor2"));
    }

    [Fact]
    public void ReRollingTheMysteryOffersCostsMoreEachTime()
    {
        var hd = Home(() => UserdataController.SetCoin(1100));
        var md = FindMystery();
        int coins = 1100;
        // Seven refreshes cost 20, 50, 100, 100, 200, 300 and 300, 1070 in all, leaving 30 of
        // 1100; each confirmed refresh keeps four offers.
        foreach (int price in new[] { 20, 50, 100, 100, 200, 300, 300 })
        {
            md.OnMysteryGearRefreshBtnPressed();
            Assert.Equal("consume " + price + " coins ?", hd.tips_generalButtonIntroT.text);
            hd.tips_generalButtonBtn.onClick.Invoke();
            Assert.Equal(coins -= price, UserdataController.GetCoin());
            Assert.Equal(4, UserdataController.GetMysteryRefreshLastResult().Split(';', StringSplitOptions.RemoveEmptyEntries).Length);
            Host.Frames(Host.Step);
        }
        // The eighth refresh can't be paid from 30 coins and opens the coin offer; the refresh
        // index stands at 6.
        md.OnMysteryGearRefreshBtnPressed();
        Assert.StartsWith("Lack of coins", hd.tips_purchaseIIntroT.text);
        Assert.Equal(6, UserdataController.GetMysteryRefreshIndex());
    }

    [Fact]
    public void ANameModifyCardRenamesAndWithoutOneItsPurchaseOpens()
    {
        var hd = Home(() => { UserdataController.SetUsername("Bob"); UserdataController.SetWarehouseItemNum("Name Modify Card", 1); });
        hd.OnHomeNickNameBtnClick();
        // With one card in stock, confirming the nickname tip opens the input dialog; pressing OK
        // on the empty field shows the error.
        hd.tips_generalButtonBtn.onClick.Invoke();
        Assert.True(hd.tips_generalInputFieldObj.activeSelf);
        hd.tips_generalInputFieldBtn.onClick.Invoke();
        Assert.True(hd.Tips_generalInputFieldErrorT.gameObject.activeSelf);
        const string dialog = "Canvas(Tips)/tips_generalInputFieldObj/";
        Host.Exec("type " + dialog + "InputField(NickName) Bad!Name"); // refused as on the first run: OK does nothing
        Assert.True(hd.Tips_generalInputFieldErrorT.gameObject.activeSelf);
        // Host.Exec returns the click's outcome; a refused name leaves OK not interactable, so the
        // name and the card are unchanged.
        Assert.EndsWith("not interactable", Host.Exec("click " + dialog + "Button(OK)"));
        Assert.Equal(("Bob", 1), (UserdataController.GetUsername(), UserdataController.GetWarehouseItemNum("Name Modify Card")));
        // A valid name renames at once, updates the home label and uses up the card.
        Host.Exec("type " + dialog + "InputField(NickName) Alice");
        Host.Exec("click " + dialog + "Button(OK)");
        Assert.Equal(("Alice", "Alice", 0), (UserdataController.GetUsername(), hd.nickNameT.text, UserdataController.GetWarehouseItemNum("Name Modify Card")));
        Host.Exec("call UIHomeDirector.ToShopView"); // the shop's bag no longer lists the used card
        Assert.Equal("", UIShopDirector.mInstance.shopBagGrid.transform.GetChild(0).GetComponent<ItemPrefab>().numText.text);
        // Without a card, the nickname tip leads to the card's purchase offer, which fails unpaid.
        hd.OnHomeNickNameBtnClick();
        hd.tips_generalButtonBtn.onClick.Invoke();
        Assert.Equal("Name Modify Card", hd.tips_purchaseNameT.text);
        hd.tips_purchaseBtn.onClick.Invoke();
        Host.Frames(0.1f);
        Assert.Equal("Purchase Fail!", Tip(hd));
    }

    [Fact]
    public void RestoreShowsLoadingUntilItsTimeOutAndGrantsNothing()
    {
        var hd = Home();
        // Restore keeps loading shown past 59 s and hides it by 61 s, granting nothing and leaving
        // ads on.
        UIShopDirector.mInstance.Restore();
        Assert.True(hd.tips_loadingObj.activeSelf);
        Host.Frames(59);
        Assert.True(hd.tips_loadingObj.activeSelf);
        Host.Frames(2);
        Assert.False(hd.tips_loadingObj.activeSelf);
        Assert.True(UserdataController.GetAdMob());
    }

    [Fact]
    public void AWatchedRewardedVideoAtHomeAddsOneCoin()
    {
        UIUnityAdsInHome ads = null;
        // The video button is not shown on every load, so the home is reloaded up to 40 times
        // until it appears.
        for (int i = 0; i < 40 && (ads == null || !ads.adsBtn.activeSelf); i++)
        {
            Home(() => UserdataController.SetIsFreeCoins(true));
            ads = TestGame.Find<UIUnityAdsInHome>();
        }
        Assert.True(ads.adsBtn.activeSelf);
        // Showing the button clears the free-coins flag.
        Assert.False(UserdataController.GetIsFreeCoins());
        var hd = UIHomeDirector.mInstance;
        ads.adsBtn.GetComponent<Button>().onClick.Invoke();
        // Confirming the tip plays the video; after 1.5 s one coin is credited and the tip says
        // so. A later home load, with the flag now false, hides the button.
        hd.tips_generalButtonBtn.onClick.Invoke();
        Host.Frames(1.5f);
        Assert.Equal((1, "Congratulations on getting 1 coin."), (UserdataController.GetCoin(), Tip(hd)));
        Home();
        Assert.False(TestGame.Find<UIUnityAdsInHome>().adsBtn.activeSelf);
    }

    [Fact]
    public void TheRatePromptShowsOnTheFourthEntryAndItsAnswerDecidesWhetherItAsksAgain()
    {
        JBAndroidRateUsPopUP rate = null;
        // An entry count of 3 makes this the fourth entry; the prompt does not show on every such
        // load, so up to 40 reloads are tried.
        for (int i = 0; i < 40 && (rate == null || !rate.rateDialogObj.activeSelf); i++)
        {
            Home(() => UserdataController.SetEnterHomeTimesCurVersion(3));
            rate = JBAndroidRateUsPopUP.mInstance;
        }
        Assert.True(rate.rateDialogObj.activeSelf);
        // Remind later keeps the flag set; Rate clears it and opens the rate URL, which the engine
        // host records.
        rate.OnRemindLaterBtnPressed();
        Assert.True(UserdataController.GetNeedRateCurVersionTip());
        rate.OnRateBtnPressed();
        Assert.False(UserdataController.GetNeedRateCurVersionTip());
        Assert.Contains(JBAndroidRateUsPopUP.rateUrl, EngineHost.OpenedUrls);
        // With the flag cleared, ten fourth entries never show the prompt.
        for (int i = 0; i < 10; i++)
        {
            Home(() => { UserdataController.SetEnterHomeTimesCurVersion(3); UserdataController.SetNeedRateCurVersionTip(false); });
            Assert.False(JBAndroidRateUsPopUP.mInstance.rateDialogObj.activeSelf);
        }
    }

    [Fact]
    public void TheRecordingButtonOpensEverplayOrPlaysTheLastRecordingAndFaceCamIsSaved()
    {
        var hd = Home();
        Host.Frames(0.1f);
        // Opened is cleared after home start-up so only the button's calls count: with no
        // recording it opens Show, and after a start and stop it plays the last recording.
        Everyplay.Opened.Clear();
        hd.kamcordShowBtn.onClick.Invoke();
        Everyplay.StartRecording();
        Everyplay.StopRecording();
        Host.Frames(0.1f);
        hd.kamcordShowBtn.onClick.Invoke();
        Assert.Equal(new[] { "Show", "PlayLastRecording" }, Everyplay.Opened);
        hd.ToSettingView();
        // Setting the toggle saves the face camera setting at once.
        hd.faceCameraToggle.isOn = true;
        Assert.True(UserdataController.GetFaceCamera());
    }

    [Fact]
    public void TheLoadingScreenShowsInterstitialsOnlyWhileAdsAreOn()
    {
        int shown = GoogleMobileAd.InterstitialsShown;
        // Loading-scene starts repeat up to 40 times until an interstitial is shown, and exactly
        // one must be; then ten starts with ads saved off must show none.
        for (int i = 0; i < 40 && GoogleMobileAd.InterstitialsShown == shown; i++)
        {
            TestGame.Start("UILoadingScene");
            Host.Frames(0.1f);
        }
        Assert.Equal(shown + 1, GoogleMobileAd.InterstitialsShown);
        for (int i = 0; i < 10; i++)
        {
            // Each of these starts resets the engine host and prefs, then saves ads off before a
            // start that keeps prefs.
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            UserdataController.SetAdMob(false);
            TestGame.Start("UILoadingScene", keepPrefs: true);
            Host.Frames(0.1f);
        }
        Assert.Equal(shown + 1, GoogleMobileAd.InterstitialsShown);
    }

    [Fact]
    public void TheAdTestScreenShowsItsButtonsAndPlaysAnAd()
    {
        TestGame.Start("UnityADSDemo");
        // The demo scene's GUI lists both of its buttons; pressing "Show ads" starts an ad that
        // wasn't showing before.
        Assert.Contains("gui: IsADSReady, Show ads", TestGame.Run("show"));
        var played = Advertisement.isShowing;
        TestGame.Run("gui Show ads");
        Assert.True(Advertisement.isShowing && !played);
    }
}
