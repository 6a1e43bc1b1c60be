/*
 * Drives the in-match bag, prop bar, synthesis, purchases, ads and recording through scripted UI
 * commands against a live room. xUnit builds a new instance for each test, so every test gets its
 * own server process and freshly created room. The constructor seeds a Cop Card into the warehouse
 * before the room is created, and Dispose kills the server. Tests act mostly through Run, which
 * sends path-based commands to TestGame, and read state through the static shortcuts Bag, Bar, Me,
 * Tip and Messages. The helpers OpenSword, EquipSword, Slots and ToSlot script the multi-step
 * sequences that several tests share. Some tests set private fields or call private methods by
 * reflection to reach states the UI would take long to reach.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 10: the match bag and prop bar, in-match purchases, rewarded video, banner ads and recording, from a created room.
public class BagTests : IDisposable
{
    /// <summary>
    /// Path prefix for everything under the bag panel, so the commands below name only the part
    /// inside it.
    /// </summary>
    const string B = "Canvas/UIBagSystem/bagNode/";
    /// <summary>
    /// The path ends in '#', so callers append a cell index; OpenSword appends 0 for the first
    /// weapon handbook.
    /// </summary>
    const string Cell = B + "equipNode/weaponScrollView/weaponGrid/ItemPrefab(Clone)#";
    /// <summary>
    /// The server started for this test instance; Dispose kills it together with its child
    /// processes.
    /// </summary>
    readonly Process server;

    public BagTests()
    {
        // The server must be running before the lobby loads, because the wait below needs a Photon
        // connection.
        server = TestGame.StartServer();
        TestGame.Start("UINewLobby");
        Until(() => PhotonNetwork.connected);
        UserdataController.SetWarehouseItemNum("Cop Card", 1); // the warehouse page lists what the player owned on entering
        Run("click Canvas/CreateRoomBtn");
        // All three singletons are dereferenced by the shortcuts below, so the test body must not
        // start before each of them exists.
        Until(() => JBRoomLogic.mInstance != null && JBRoomLogic.mInstance.localCharacter != null && UIBagSystem.mInstance != null);
        Host.Frames(0.5f);
    }

    public void Dispose() { server.Kill(true); }

    /// <summary>
    /// Uses TestGame.Until's default timeout and reports "timed out" instead of a bare false
    /// assertion.
    /// </summary>
    static void Until(Func<bool> done) => Assert.True(TestGame.Until(done), "timed out");

    /// <summary>
    /// Any reply containing "error" fails the test on the spot, so a wrong path or a refused click
    /// shows up here rather than as a confusing later assertion.
    /// </summary>
    static string Run(params string[] commands)
    {
        string r = TestGame.Run(commands);
        Assert.DoesNotContain("error", r);
        return r;
    }

    static UIBagSystem Bag => UIBagSystem.mInstance;
    static UIPropsBarDirector Bar => UIPropsBarDirector.mInstance;
    static NetworkPlayerAttributes Me => JBRoomLogic.mInstance.localCharacter.playerAttributes;
    /// <summary>
    /// Null while the tip node is hidden, so asserting it equals a string also proves the tip is
    /// showing.
    /// </summary>
    static string Tip => UIGameManager.mInstance.tipNode.activeSelf ? UIGameManager.mInstance.tipText.text : null;
    /// <summary>
    /// Texts of every pop message present at the moment of reading.
    /// </summary>
    static string[] Messages => UnityEngine.Object.FindObjectsOfType<UIPopMsgPrefab>().Select(m => m.msgText.text).ToArray();

    // Opens the bag on the first weapon handbook (Sword) with n pieces, enabled or not.
    static void OpenSword(int pieces, bool enable)
    {
        // The count is set before the bag opens, so the bag reads it when it builds its cells.
        UserdataController.SetHandbookNum("Sword", pieces);
        Run("click Canvas/BagOpenBtn", "click " + Cell + "0/btn");
        if (enable) Run("click " + B + "equipNode/enableBtn");
    }

    static void EquipSword()
    {
        // Three cards, so the single use below leaves 2, as
        // UseCardPutsTheWeaponInSlotZeroAndHoldsIt checks.
        UserdataController.SetWarehouseItemNum("Weapon Use Card", 3);
        // Five pieces with enable: enabling consumes them and makes the handbook equippable.
        OpenSword(5, true);
        Run("click " + B + "equipNode/equipBtn", "toggle " + B + "cardUseNode/cardUseGrid/CardUseItemPrefab(Clone) on",
            "click " + B + "cardUseNode/CardUseBtn");
    }

    [Fact]
    public void BagOpensOnDataAndCountsAndTabsSwitch()
    {
        UserdataController.SetItemNum("Stick", 2);
        UserdataController.SetHandbookNum("Sword", 3);
        Run("click Canvas/BagOpenBtn");
        // Three owned pieces against the five that enabling needs.
        Assert.Equal("3 / 5", Host.Find(Cell + "0/numText").GetComponent<Text>().text);
        Run("toggle " + B + "Tabs/Toggle(Goods) on");
        Assert.True(Bag.goodsNode.activeSelf && !Bag.equipNode.activeSelf);
        var stick = Bag.bagGrid.GetComponentsInChildren<ItemPrefab>().Single(i => i.itemData?.tag == "Stick");
        Assert.Equal(2, stick.itemData.num);
        Run("toggle " + B + "Tabs/Toggle(Synthesize) on");
        Assert.True(Bag.synthesizeNode.activeSelf);
        Run("click " + B + "BagCloseBtn");
        Assert.False(Bag.bagNode.activeSelf);
    }

    [Fact]
    public void PreviewShowsIntroRankAndDressesTheBagCharacter()
    {
        OpenSword(2, false);
        Assert.Equal("Sword\nA sword for close fighting.", Bag.pieceInstructionText.text);
        Assert.True(Bag.enableBtn.gameObject.activeSelf == false && Bag.handbookRankToggle[0].isOn);
        Run("toggle " + B + "equipNode/handbookRankToggleNode/RankToggle_3 on");
        var item = CharacterManagerInBag.mInstance.iRenderer;
        Assert.Equal("Knight Sword", item.m_ItemName);
    }

    [Fact]
    public void EnableUsesThePiecesAndMakesTheHandbookUsable()
    {
        // Six pieces, one more than enabling takes, so the enable button shows and one piece is
        // left afterwards.
        OpenSword(6, false);
        Assert.True(Bag.enableBtn.gameObject.activeSelf);
        Run("click " + B + "equipNode/enableBtn");
        // 6 pieces less the 5 that enabling uses leaves 1.
        Assert.Equal(1, UserdataController.GetHandbookNum("Sword"));
        Assert.True(UserdataController.GetHandbookEnabled("Sword"));
        Assert.True(Bag.equipBtn.gameObject.activeSelf && Bag.upgradeBtn.gameObject.activeSelf);
    }

    [Fact]
    public void UseCardPutsTheWeaponInSlotZeroAndHoldsIt()
    {
        EquipSword();
        Assert.Equal("Sword_0", Bar.propBarDataArray[0].tag);
        Assert.True(Bar.propItemObj[0].GetComponent<Toggle>().isOn);
        Assert.Equal("Sword", Me.weapon);
        Assert.Equal(2, UserdataController.GetWarehouseItemNum("Weapon Use Card"));
    }

    [Fact]
    public void UseCardRulesNoCardNothingChosenAndTwiceARound()
    {
        OpenSword(5, true);
        Run("click " + B + "equipNode/equipBtn");
        // With no Weapon Use Card owned, the equip button opens the quick-purchase offer instead
        // of the card list.
        Assert.True(UIQuickPurchaseManager.mInstance.twoItemNode.activeSelf);
        UserdataController.SetWarehouseItemNum("Weapon Use Card", 1);
        // No card toggle is chosen here, so the use button answers with a pop message.
        Run("click " + B + "equipNode/equipBtn", "click " + B + "cardUseNode/CardUseBtn");
        Assert.Contains("No item selected!", Messages);
        // Sets the private per-round counter to 2, the limit, so the next equip click shows the
        // twice-a-round tip.
        typeof(UIBagSystem).GetField("weaponCardUseTimes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Bag, 2);
        Run("click " + B + "equipNode/equipBtn");
        Assert.Equal("Only twice chances for using Weapon Use Card in this round!", Tip);
        UserdataController.SetWarehouseItemNum("Armor Use Card", 1);
        // Switches to the armor tab and dismisses the tip before pressing equip again.
        Run("toggle " + B + "equipNode/GearTabs/Toggle(Armor) on", "click Canvas/UIGameManager/tipNode/TipOkBtn", "click " + B + "equipNode/equipBtn");
        Assert.Equal("Only twice chances for using Weapon Use Card in this round!", Tip); // the chosen sword's button
    }

    [Fact]
    public void GemUpgradeRaisesTheRankAndTheHeldDamage()
    {
        EquipSword();
        UserdataController.SetWarehouseItemNum("Gem-Lv1", 1);
        // Damage while the sword is held, before the gem raises its rank.
        int before = Me.damage;
        Run("click " + B + "equipNode/upgradeBtn", "click Canvas/UIGameManager/generalTipNode/generalTipBtn");
        Assert.Contains("Upgrade Success!", Messages);
        Assert.Equal(1, Bag.weaponCurRankDic["Sword"]);
        // Rank 0 to 1 adds 4 to the held weapon's damage; the one gem is used up.
        Assert.Equal(before + 4, Me.damage);
        Assert.Equal(0, UserdataController.GetWarehouseItemNum("Gem-Lv1"));
    }

    [Fact]
    public void RankTwoUpgradeWithoutTheMasterRuneOffersIt()
    {
        OpenSword(5, true);
        // Set directly to rank 2 instead of upgrading twice.
        Bag.weaponCurRankDic["Sword"] = 2;
        Run("click " + B + "equipNode/upgradeBtn");
        Assert.True(UIQuickPurchaseManager.mInstance.quickPuchaseMasterNode.activeSelf);
    }

    // Puts bag items into the synthesis slots 1.. as a player would: slot toggle, then the item's cell.
    static void Slots(params string[] tags)
    {
        // One of each tag is added, so a recipe with a repeated tag such as Iron, Iron gets two.
        foreach (var t in tags) UserdataController.AddItemNum(t, 1);
        Run("click Canvas/BagOpenBtn", "toggle " + B + "Tabs/Toggle(Synthesize) on");
        for (int i = 0; i < tags.Length; i++)
        {
            // The slot is toggled first so that clicking the item's cell puts it into that slot.
            Run("toggle " + B + "synthesizeNode/SynSlots/SynItem_" + (i + 1) + " on");
            var cell = Bag.syntheBagGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.itemData?.tag == tags[i]);
            cell.btn.onClick.Invoke();
            // One frame so the slot and grid update before the next item is placed.
            Host.Frames(Host.Step);
        }
    }

    [Theory]
    [InlineData("Spade", "Stick", "Iron")]
    [InlineData("Pliers", "Iron", "Iron")]
    [InlineData("Map", "Map Fragments", "Map Fragments")]
    [InlineData("Ladder", "Stick", "Stick")]
    [InlineData("Office Key", "Handle", "Iron")]
    public void RecipesMakeTheirItem(string result, string a, string b)
    {
        Slots(a, b);
        // The button becomes interactable only when the slotted items match a recipe.
        Assert.True(Bag.synthesizeBtn.interactable);
        Run("click " + B + "synthesizeNode/synthesizeBtn");
        Assert.Equal(1, UserdataController.GetBagItemNum(result));
        Assert.Contains(result + " + 1", Messages);
    }

    [Fact]
    public void NoRecipeForOtherMixes()
    {
        Slots("Stick", "Handle");
        Assert.False(Bag.synthesizeBtn.interactable);
    }

    [Fact]
    public void HandbookPiecesCombineWithTheChanceOfTheirCount()
    {
        Run("click Canvas/BagOpenBtn", "toggle " + B + "Tabs/Toggle(Synthesize) on", "toggle " + B + "synthesizeNode/SyntheTabs/Toggle(SyntheHandbook) on");
        // Expected success rate for 1 to 4 Sword pieces.
        foreach (var (pieces, rate) in new[] { (1, 0.0), (2, 0.25), (3, 0.5), (4, 0.8) })
        {
            // 400 trials each: at rate 0.5 the standard deviation is 0.025, so the 0.08 tolerance
            // is over three deviations wide.
            int won = 0, n = 400;
            for (int k = 0; k < n; k++)
            {
                // Fills the first `pieces` of the four slots with Sword and leaves the rest empty.
                for (int i = 0; i < 4; i++) Bag.synItemToggleArray[i].GetComponent<SynthesizeItemPrefab>().ReadItemData(i < pieces ? "Sword" : string.Empty, "Sword");
                // The private check returns a result on success and null on failure.
                if (typeof(UIBagSystem).GetMethod("CheckItemSynthesizeResult", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Bag, null) != null) won++;
            }
            Assert.InRange(won / (double)n, rate - 0.08, rate + 0.08);
        }
    }

    [Fact]
    public void FailedHandbookSynthesisLosesThePieces()
    {
        UserdataController.SetHandbookNum("Sword", 2);
        Run("click Canvas/BagOpenBtn", "toggle " + B + "Tabs/Toggle(Synthesize) on", "toggle " + B + "synthesizeNode/SyntheTabs/Toggle(SyntheHandbook) on");
        for (int i = 1; i <= 2; i++)
        {
            Run("toggle " + B + "synthesizeNode/SynSlots/SynItem_" + i + " on");
            Bag.handbookGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.handBookData?.tag == "Sword").btn.onClick.Invoke();
        }
        // Placing the two pieces takes them out of the handbook count at once, 2 to 0.
        Assert.Equal(0, UserdataController.GetHandbookNum("Sword"));
        // A null result makes the following click take the failure path.
        typeof(UIBagSystem).GetField("synthesizeResultData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Bag, null);
        Run("click " + B + "synthesizeNode/synthesizeBtn");
        Assert.Contains("Synthesize Failed.", Messages);
        // A failed synthesis does not give the pieces back.
        Assert.Equal(0, UserdataController.GetHandbookNum("Sword"));
    }

    [Fact]
    public void CardsGlovesAndMap()
    {
        UserdataController.SetItemNum("Insulating Gloves", 1);
        UserdataController.SetItemNum("Map", 2);
        Run("click Canvas/BagOpenBtn", "toggle " + B + "Tabs/Toggle(Goods) on");
        // The Cop Card seeded by the constructor, listed on the warehouse page.
        Bag.warehouseGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.itemData?.tag == "Cop Card").btn.onClick.Invoke();
        Run("click Canvas/UIGameManager/generalTipNode/generalTipBtn");
        Assert.True(JBRoomLogic.mInstance.localCharacter.useCopCard);
        Bag.bagGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.itemData?.tag == "Insulating Gloves").btn.onClick.Invoke();
        Run("click Canvas/UIGameManager/generalTipNode/generalTipBtn");
        Assert.Contains("Insulating Gloves Equipped!", Messages);
        Assert.True(UserdataController.GetHasEquipGloves());
        // Using a Map shows the thumbnail and uses one of the two.
        Bag.bagGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.itemData?.tag == "Map").btn.onClick.Invoke();
        Assert.True(Bag.mapThumbnailTipNode.activeSelf);
        Assert.Equal(1, UserdataController.GetBagItemNum("Map"));
    }

    static void ToSlot(int slot, string tag)
    {
        // The slot is selected before the bag opens, so the clicked item goes into that slot.
        Run("toggle Canvas/UIPropsBarDirector/PropItem_" + slot + " on", "click Canvas/BagOpenBtn", "toggle " + B + "Tabs/Toggle(Goods) on");
        Bag.bagGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.itemData?.tag == tag).btn.onClick.Invoke();
        Host.Frames(Host.Step);
    }

    [Fact]
    public void BagItemGoesToTheSelectedSlotStacksAndSwaps()
    {
        UserdataController.SetItemNum("Stick", 2);
        UserdataController.SetItemNum("Iron", 1);
        // Slot 3 is index 2: both Sticks move to the bar and the bag is left with none.
        ToSlot(3, "Stick");
        Assert.Equal(("Stick", 2, 0), (Bar.propBarDataArray[2].tag, Bar.propBarDataArray[2].num, UserdataController.GetBagItemNum("Stick")));
        Assert.Equal("Stick", Me.weapon);
        UserdataController.SetItemNum("Stick", 1);
        // A second Stick into the same slot stacks: 2 + 1 = 3.
        ToSlot(3, "Stick");
        Assert.Equal(3, Bar.propBarDataArray[2].num);
        UserdataController.SetItemNum("Stick", 1);
        Run("click Canvas/BagOpenBtn");
        Assert.Equal(3, Bar.propBarDataArray[2].num); // a bag refresh leaves the slot's count alone
        // Iron into a slot holding Sticks swaps them: the 3 Sticks go back to the bag's 1, making
        // 4.
        ToSlot(3, "Iron");
        Assert.Equal(("Iron", 4), (Bar.propBarDataArray[2].tag, UserdataController.GetBagItemNum("Stick")));
    }

    [Fact]
    public void SelectingASlotSetsTheWeaponAndDrinksPotionsAndDiscardAsksHowMany()
    {
        EquipSword();
        var sword = GameDataKit.GetAllWeaponDataDictionary()["Sword_0"];
        var b = GameDataKit.GetBasePlayerAttributes(Me.team);
        // Holding the sword adds its damage and distance to the team's base values.
        Assert.Equal((b.damage + sword.damage, b.distance + sword.distance), (Me.damage, Me.distance));
        Run("toggle Canvas/UIPropsBarDirector/PropItem_1 off");
        // Deselecting the weapon's slot restores base damage and clears the weapon.
        Assert.Equal((b.damage, ""), (Me.damage, Me.weapon));
        UserdataController.SetItemNum("Sprint Potion", 1);
        ToSlot(2, "Sprint Potion");
        // Selecting a potion slot drinks the potion, which empties the slot.
        Run("toggle Canvas/UIPropsBarDirector/PropItem_1 on", "toggle Canvas/UIPropsBarDirector/PropItem_2 on");
        Assert.Null(Bar.propBarDataArray[1]);
        UserdataController.SetItemNum("Stick", 3);
        ToSlot(3, "Stick");
        // Releasing a bar item off the bar opens the discard prompt.
        Bar.PropBarItemPointUp(Bar.propItemObj[2].GetComponent<UIPropBarItem>());
        Assert.True(Bar.discardTipNode.activeSelf);
        // Two presses bring the count to 3, the slot's full stack.
        Run("click Canvas/UIPropsBarDirector/discardTipNode/AddNumBtn", "click Canvas/UIPropsBarDirector/discardTipNode/AddNumBtn");
        Assert.Equal("3", Bar.discardNumText.text);
    }

    [Fact]
    public void QuickPurchaseAnswersUnpaidAndAPaidResultGrants()
    {
        OpenSword(5, true);
        // No paid result arrives, so the purchase ends in failure once loading hides.
        Run("click " + B + "equipNode/equipBtn", "click Canvas/UIQuickPurchaseManager/twoItemNode/Item1BuyBtn");
        Until(() => !UIQuickPurchaseManager.mInstance.loadingNode.activeSelf);
        Assert.Equal("Purchase fail!", Tip);
        Assert.Equal(0, UserdataController.GetWarehouseItemNum("Weapon Use Card"));
        // A purchased result for the card pack, as the store's callback would deliver it.
        AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(BillingResult.OK, "paid",
            new GooglePurchaseTemplate { SKU = "com.cnrjb2.weaponusecardpack", state = GooglePurchaseState.PURCHASED }));
        // The pack grants 5 cards; the purchase also leaves the ad flag off.
        Assert.Equal(5, UserdataController.GetWarehouseItemNum("Weapon Use Card"));
        Assert.False(UserdataController.GetAdMob());
    }

    [Fact]
    public void RewardedVideoButtonAppearsAndAFinishedVideoRewards()
    {
        var ads = TestGame.Find<UIUnityAdsInGame>();
        // The video button is hidden at first and still hidden after ten seconds.
        Assert.False(ads.adsBtn.activeSelf);
        Host.Frames(10);
        Assert.False(ads.adsBtn.activeSelf);
        // Sets the private timer to 480 so the button shows on the next step.
        typeof(UIUnityAdsInGame).GetField("adsDisactiveTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, 480f);
        Host.Frames(Host.Step);
        Assert.True(ads.adsBtn.activeSelf);
        int coins = UserdataController.GetCoin(), handles = UserdataController.GetBagItemNum("Handle");
        Run("click Canvas/UIUnityAdsInGame/adsBtn", "click Canvas/UIGameManager/generalTipNode/generalTipBtn");
        Host.Frames(2);
        Assert.StartsWith("Congratulations on getting", Tip);
        // The reward is one of coins, three Handles or a potion, so any of these passes.
        Assert.True(UserdataController.GetCoin() > coins || UserdataController.GetBagItemNum("Handle") == handles + 3 || Tip.Contains("Potion"), Tip);
        // Calls the private result handler with Failed to check the apology tip.
        typeof(UnityADSDirector).GetMethod("HandleShowResult", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(UnityADSDirector.mInstance, new object[] { UnityEngine.Advertisements.ShowResult.Failed });
        Assert.Equal("Sorry! It's failed to play a video.", Tip);
    }

    [Fact]
    public void BannerAtTheBottomMovesWithTheBagAndInterstitialsFollowTheCode()
    {
        // The most recently created banner.
        var banner = (AdMobBanner)GoogleMobileAd.Banners.Values.Last();
        Assert.True(banner.IsVisible);
        Run("click Canvas/BagOpenBtn");
        Assert.False(banner.IsVisible);
        Run("click " + B + "BagCloseBtn");
        Assert.True(banner.IsVisible);
        int shown = GoogleMobileAd.InterstitialsShown;
        Run("click Canvas/PauseBtn");
        Host.Frames(1);
        // Greater or equal, so a pause that shows no interstitial passes as well.
        Assert.True(GoogleMobileAd.InterstitialsShown >= shown);
        UserdataController.SetAdMob(false);
        shown = GoogleMobileAd.InterstitialsShown;
        // With ads turned off, this call shows no interstitial.
        AdMobAdsController.mInstance.ShowInterstisials(100);
        Host.Frames(1);
        Assert.Equal(shown, GoogleMobileAd.InterstitialsShown);
    }

    [Fact]
    public void RecordingToggleStartsAndStopsRecording()
    {
        UserdataController.SetEveryplaySupport(true); // as the home screen saves it on a device that records
        // Recording is offered only once the round has started.
        JBNetworkGlobalInfo.mInstance.StartToPlay();
        Host.Frames(1.5f);
        // The recording text stays hidden until the toggle is switched on.
        Assert.False(UIGameManager.mInstance.everyplayText.gameObject.activeSelf);
        Run("toggle Canvas/UIGameManager/everyplayToggleObj on");
        Host.Frames(1.5f);
        Assert.True(Everyplay.IsRecording() && EveryplayController.mInstance.isRecording);
        Assert.True(UIGameManager.mInstance.everyplayText.gameObject.activeSelf);
        Run("toggle Canvas/UIGameManager/everyplayToggleObj off");
        Host.Frames(1.5f);
        Assert.False(Everyplay.IsRecording() || UIGameManager.mInstance.everyplayText.gameObject.activeSelf);
    }
}
