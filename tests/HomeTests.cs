/*
 * Drives the UIHome scene through typed commands sent to Host.Exec, then checks the scene objects,
 * the values saved by UserdataController and the lists from GameDataKit. Each test starts with
 * TestGame.Start. A later Start with keepPrefs: true reloads the scene but keeps saved prefs,
 * which is how the tests check what survives a relaunch. Paths name objects as Canvas(Name)/Child.
 * A #index suffix reaches one clone among cells that share a name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 3: the home screen, run through the UIHome scene builder and the commands a player types.
public class HomeTests
{
    /// <summary>
    /// Set and Skin end with '/', so a child name is appended directly. Pack gets "/Button(Get)"
    /// added where it is used.
    /// </summary>
    const string Pack = "Canvas(Tips)/tips_newPlayerPackObj", Set = "Canvas(Setting)/", Skin = "Canvas(Shop)/Node(Skin)/";

    /// <summary>
    /// Runs the commands in order. Each reply must begin with one of the confirmation words. Any
    /// other reply, such as for a missing object, fails the test at that command, so the later
    /// commands never run.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (var c in commands) Assert.Matches("^(clicked|toggle .* is|typed|called|waited)", Host.Exec(c));
    }

    /// <summary>
    /// Returns false both when Find returns null and when the object or any of its parents is
    /// inactive, since it reads activeInHierarchy. Txt and Grid below do no null check and throw on
    /// a missing path.
    /// </summary>
    static bool Shown(string path) { var g = Host.Find(path); return g != null && g.activeInHierarchy; }
    static string Txt(string path) => Host.Find(path).GetComponent<Text>().text;
    static Transform Grid(string path) => Host.Find(path).transform;
    /// <summary>
    /// Same route a player takes on first launch: fill the name field, then press Create.
    /// </summary>
    static void CreatePlayer(string name) => Do("type Canvas(First)/InputField(Name) " + name, "click Canvas(First)/Button(Create)");

    [Fact]
    public void FirstRunRefusesAnEmptyNameThenSavesANameAndOffersThePack()
    {
        TestGame.Start("UIHome");
        // The name field is still empty here, so Create must show the error and leave the main
        // menu closed.
        Do("click Canvas(First)/Button(Create)");
        Assert.True(Shown("Canvas(First)/Text(NameError)"));
        Assert.False(Shown("Canvas(MainMenu)"));
        CreatePlayer("Bob");
        // Checks the stored name and the main menu nickname together in one tuple comparison.
        Assert.Equal(("Bob", "Bob"), (UserdataController.GetUsername(), Txt("Canvas(MainMenu)/Text(NickName)")));
        Assert.False(Shown("Canvas(First)"));
        Assert.True(Shown(Pack));
    }

    [Fact]
    public void NamesAreFilteredAndIllegalOnesRefused()
    {
        // FilterString drops '^' and the line break, so "B^o\nb" becomes "Bob". By these cases,
        // letters, digits, underscore, space, dot and hyphen pass, while '!', markup brackets,
        // comma and semicolon fail.
        Assert.Equal("Bob", ToolClass.FilterString("B^o\nb"));
        Assert.True(ToolClass.CheckIllegalCharacter("Bob_1 .-"));
        Assert.All(new[] { "Bob!", "<b>x</b>", "a,b;c" }, s => Assert.False(ToolClass.CheckIllegalCharacter(s)));
        TestGame.Start("UIHome");
        // The input field applies the same filter while typing, so "Bo^b" is stored in the field
        // as "Bob".
        Do("type Canvas(First)/InputField(Name) Bo^b");
        Assert.Equal("Bob", Host.Find("Canvas(First)/InputField(Name)").GetComponent<InputField>().text);
        CreatePlayer("<Bob>");
        Assert.True(Shown("Canvas(First)/Text(NameError)"));
        // A refused name saves nothing, so the stored name keeps its unset value "empty".
        Assert.Equal("empty", UserdataController.GetUsername());
    }

    [Fact]
    public void NewPlayerPackFillsTheWarehouseAndTheNextStartOpensTheMainMenu()
    {
        TestGame.Start("UIHome");
        CreatePlayer("Bob");
        Do("click " + Pack + "/Button(Get)");
        var tags = new[] { "Cop Card", "Spy Card", "Sprint Potion", "Rage Potion", "Recovery Potion", "Gem-Lv1", "Gem-Lv2" };
        // Tags and counts line up by position: one of each card and potion, and two of each gem
        // level.
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 2 }, tags.Select(UserdataController.GetWarehouseItemNum));
        Assert.False(Shown(Pack));
        // A saved name and a claimed pack mean the next launch skips both the first-run screen and
        // the pack offer.
        TestGame.Start("UIHome", keepPrefs: true);
        Assert.True(Shown("Canvas(MainMenu)"));
        Assert.False(Shown("Canvas(First)") || Shown(Pack));
    }

    [Fact]
    public void EachHomeScreenShowsItsCanvasAndHidesTheOthers()
    {
        TestGame.Start("UIHome");
        // Spy Card is the only owned item, so it fills the first bag cell and the Shop pass can
        // read "3" there.
        UserdataController.SetWarehouseItemNum("Spy Card", 3);
        foreach (var view in new[] { "First", "MainMenu", "Shop", "Mystery", "WareHouse", "Setting", "Eula", "MoreGame" })
        {
            Do("call UIHomeDirector.To" + view + "View");
            // The shop canvas shows alone, and every other view also shows Canvas(HomeBG). Both
            // sides are sorted by name, so the order of allCanvas doesn't matter.
            var expected = view == "Shop" ? new[] { "Canvas(Shop)" } : new[] { "Canvas(" + view + ")", "Canvas(HomeBG)" };
            Assert.Equal(expected.OrderBy(s => s), UIHomeDirector.mInstance.allCanvas.Where(c => c.activeSelf).Select(c => c.name).OrderBy(s => s));
            if (view == "Shop") Assert.Equal("3", Grid("Canvas(Shop)/Node(Bag)/Grid(ShopBag)").GetChild(0).GetComponent<ItemPrefab>().numText.text);
        }
    }

    [Fact]
    public void SettingsSetTheVolumesAndComeBackAfterARestart()
    {
        TestGame.Start("UIHome");
        Do("call UIHomeDirector.ToSettingView", "toggle " + Set + "Toggle(Music) off", "toggle " + Set + "Toggle(Sound) off",
            "toggle " + Set + "Toggle(FirstView) off", "toggle " + Set + "FaceCameraSettingObj/Toggle(FaceCam) on");
        // Music and sound off set the background and UI audio sources to volume 0 right away.
        Assert.Equal((0f, 0f), (UIAudios.mInstance.audioSource_bgm.volume, UIAudios.mInstance.audioSource_UI.volume));
        // After the relaunch the volumes come back from the saved flags, with no toggle touched.
        TestGame.Start("UIHome", keepPrefs: true);
        Assert.Equal((0f, 0f), (UIAudios.mInstance.audioSource_bgm.volume, UIAudios.mInstance.audioSource_UI.volume));
        Assert.Equal((false, false, false, true), (UserdataController.GetMusic(), UserdataController.GetSoundFx(), UserdataController.GetFirstView(), UserdataController.GetFaceCamera()));
        Do("call UIHomeDirector.ToSettingView");
        // Reopening settings rebuilds each toggle from its saved flag, in the same order as the
        // flags checked above.
        Assert.Equal(new[] { false, false, false, true },
            new[] { "Toggle(Music)", "Toggle(Sound)", "Toggle(FirstView)", "FaceCameraSettingObj/Toggle(FaceCam)" }.Select(t => Host.Find(Set + t).GetComponent<Toggle>().isOn));
        Do("toggle " + Set + "Toggle(Music) on", "toggle " + Set + "Toggle(Sound) on");
        // Turning the toggles back on gives full volume 1 and saves true.
        Assert.Equal((1f, 1f, true, true), (UIAudios.mInstance.audioSource_bgm.volume, UIAudios.mInstance.audioSource_UI.volume, UserdataController.GetMusic(), UserdataController.GetSoundFx()));
    }

    [Fact]
    public void MailSocialAndMoreGamesOpenTheirAddresses()
    {
        TestGame.Start("UIHome");
        // Each click opens an address, which EngineHost.OpenedUrls records in click order.
        Do("call UIHomeDirector.ToMainMenuView", "click Canvas(MainMenu)/Button(Mail)", "click Canvas(MainMenu)/Button(Twitter)",
            "click Canvas(MainMenu)/Button(Facebook)", "click Canvas(MainMenu)/Button(MoreGame)");
        // Entries 0 and 3 are hidden, so only games 1, 2, 4 and 5 are clicked.
        Assert.False(Shown("Canvas(MoreGame)/Grid(MoreGame)/Game0") || Shown("Canvas(MoreGame)/Grid(MoreGame)/Game3"));
        foreach (int i in new[] { 1, 2, 4, 5 }) Do("click Canvas(MoreGame)/Grid(MoreGame)/Game" + i + "/Button(Get)");
        var urls = EngineHost.OpenedUrls;
        // 7 = one mail link + two social pages + four games, and no two of them are the same.
        Assert.Equal(7, urls.Distinct().Count());
        Assert.StartsWith("mailto:", urls[0]);
        Assert.Contains("twitter.com", urls[1]);
        Assert.Contains("facebook.com", urls[2]);
        Assert.All(urls.Skip(3), u => Assert.StartsWith("https://play.google.com/", u));
    }

    [Fact]
    public void MultiplayerGoesToTheLobbyThroughTheLoadingScreen()
    {
        TestGame.Start("UIHome");
        Do("call UIHomeDirector.ToMainMenuView", "click Canvas(MainMenu)/Button(MultiPlayer)");
        // MultiPlayer first loads the loading scene and saves the lobby as the scene to go to
        // next.
        Assert.Equal(("UILoadingScene", "UINewLobby"), (Application.loadedLevelName, UserdataController.GetSceneNameToGo()));
        Assert.Null(GameObject.Find("SkinManager"));
        // After 2.5 seconds of frames the loading scene has moved on to the saved target.
        Host.Frames(2.5f);
        Assert.Equal("UINewLobby", Application.loadedLevelName);
    }

    [Fact]
    public void ShopGearCellsListTheDataAndTheChosenOneShowsItsState()
    {
        TestGame.Start("UIHome");
        // Known values for the coin total and the Cop Card count, read back once that cell is
        // chosen.
        UserdataController.SetCoin(77);
        UserdataController.SetWarehouseItemNum("Cop Card", 4);
        Do("call UIHomeDirector.ToShopView");
        var grid = Grid("Canvas(Shop)/Node(Gear)/Grid(ShopGear)");
        var data = GameDataKit.GetShopGearList();
        // One cell per data entry, matched by position.
        Assert.Equal(data.Count, grid.childCount);
        for (int i = 0; i < data.Count; i++)
        {
            var gp = grid.GetChild(i).GetComponent<GearPrefab>();
            // A discount of "0" means no badge. Otherwise the fraction is scaled to a percent and
            // rounded, so "0.25" gives "25%". Parsing uses the invariant culture so the dot reads
            // the same in every locale.
            string badge = data[i].discount == "0" ? null : Math.Round(float.Parse(data[i].discount, CultureInfo.InvariantCulture) * 100) + "%";
            Assert.Equal((data[i].name, "$ " + data[i].cost, badge), (gp.nameT.text, gp.costT.text, gp.shopGear_discountObj.activeSelf ? gp.shopGear_discountT.text : null));
        }
        const string g = "Canvas(Shop)/Node(Gear)/";
        // Cop Card is an item that shows a count, and Rune-WeaponMaster shows an active state
        // instead.
        int cop = data.FindIndex(d => d.warehouseTag == "Cop Card"), rune = data.FindIndex(d => d.warehouseTag == "Rune-WeaponMaster");
        Do("toggle " + g + "Grid(ShopGear)/Toggle(ShopGearCell)(Clone)#" + cop + " on");
        Assert.Equal(("4", "77"), (Txt(g + "ShopGearUnitNumObj/Text(Own)"), Txt("Canvas(Shop)/Text(Coin)")));
        // The shown intro begins with the first '+'-separated part of the data intro, with each
        // '^' turned into a line break.
        Assert.StartsWith(data[cop].intro.Split('+')[0].Replace('^', '\n'), Txt(g + "Text(Intro)"));
        Do("toggle " + g + "Grid(ShopGear)/Toggle(ShopGearCell)(Clone)#" + rune + " on");
        // For the rune the count block is hidden and the active-state text is shown instead.
        Assert.False(Shown(g + "ShopGearUnitNumObj"));
        Assert.Equal("INACTIVE", Txt(g + "ShopGearUnitActiveObj/Text(Active)"));
    }

    [Fact]
    public void ShopBagShowsOwnedItemsWithCountsAndTheirIntro()
    {
        TestGame.Start("UIHome");
        UserdataController.SetWarehouseItemNum("Gem-Lv2", 5);
        UserdataController.SetWarehouseItemNum("Rage Potion", 1);
        Do("call UIHomeDirector.ToShopView", "toggle Canvas(Shop)/ShopTabs/Toggle(Bag) on");
        var owned = GameDataKit.GetCurWarehouseItemDataList();
        // Only the two items set above have a count, so the owned list has exactly two entries.
        Assert.Equal(2, owned.Count);
        var cells = Grid("Canvas(Shop)/Node(Bag)/Grid(ShopBag)");
        // The bag has more cells than owned items. Owned cells show their count and logo, and the
        // third cell is empty with its logo hidden.
        for (int i = 0; i < 3; i++)
        {
            var ip = cells.GetChild(i).GetComponent<ItemPrefab>();
            Assert.Equal(i < 2 ? owned[i].num.ToString() : "", ip.numText.text);
            Assert.Equal(i < 2, ip.logoImage.gameObject.activeSelf);
        }
        const string bag = "Canvas(Shop)/Node(Bag)/";
        Do("click " + bag + "Grid(ShopBag)/Button(ShopBagItem)(Clone)#1");
        // Only the text before the first '^' of the data intro is compared.
        Assert.StartsWith(owned[1].intro.Split('^')[0], Txt(bag + "Text(Intro)"));
        Do("click " + bag + "Grid(ShopBag)/Button(ShopBagItem)(Clone)#2");
        // An empty cell shows the fixed " - None" intro.
        Assert.Equal(" - None", Txt(bag + "Text(Intro)"));
    }

    [Fact]
    public void SkinsCycleThroughTheSystemSkinsThenTheCustomOnes()
    {
        TestGame.Start("UIHome");
        // The current skin and one custom skin are saved, then the scene is relaunched so both are
        // loaded from prefs.
        UserdataController.SetCurSkinName("Skin_1");
        SkinManager.mInstance.myCustomSkinEntityList.Add(new SkinEntity { name = "Custom_1", tex = new Texture2D(64, 32) });
        SkinManager.mInstance.SaveCustomSkins();
        TestGame.Start("UIHome", keepPrefs: true);
        Do("call UIHomeDirector.ToShopView", "toggle Canvas(Shop)/ShopTabs/Toggle(Skin) on");
        var skins = GameDataKit.GetShopSkinList();
        Assert.Equal(23, skins.Count);
        var sk = UISkinManagerInStore.mInstance;
        for (int i = 0; i < 23; i++)
        {
            Assert.Equal((skins[i].intro, skins[i].price), (Txt(Skin + "Text(SkinName)"), Txt(Skin + "Text(Price)")));
            // For the first two skins the equip button shows and the buy panel is hidden, and only
            // the first shows the equipped mark. From the third skin on, the buy panel shows.
            Assert.Equal((i >= 2, i < 2, i == 0), (sk.buyNode.activeSelf, sk.equipBtn.activeSelf, sk.equipStatusImg.gameObject.activeSelf));
            Do("click " + Skin + "Button(Right)");
        }
        // After 23 Right presses the list moves past the system skins to the custom one, which
        // offers edit and equip but no buy.
        Assert.Equal("Custom_1", Txt(Skin + "Text(SkinName)"));
        Assert.True(sk.customSkinEditNode.activeSelf && sk.equipBtn.activeSelf && !sk.buyNode.activeSelf);
        // Right from the last custom skin wraps to the first system skin, and Left wraps back.
        Do("click " + Skin + "Button(Right)");
        Assert.Equal(skins[0].intro, Txt(Skin + "Text(SkinName)"));
        Do("click " + Skin + "Button(Left)");
        Assert.Equal("Custom_1", Txt(Skin + "Text(SkinName)"));
    }

    /// <summary>
    /// Includes inactive cells and writes each one as name|cost|badge, with an empty badge when the
    /// badge object is hidden, so offers can be compared across a relaunch.
    /// </summary>
    static string[] MysteryCells() => Grid("Canvas(Mystery)/Grid(MysteryGear)").GetComponentsInChildren<GearPrefab>(true)
        .Select(g => g.nameT.text + "|" + g.costT.text + "|" + (g.mysteryGear_discountObj.activeSelf ? g.mysteryGear_discountT.text : "")).ToArray();

    [Fact]
    public void FourMysteryOffersAreDrawnSavedAndComeBackWhileTheRefreshTimeCountsDown()
    {
        TestGame.Start("UIHome");
        Do("call UIHomeDirector.ToMysteryView");
        var offers = MysteryCells();
        Assert.Equal(4, Grid("Canvas(Mystery)/Grid(MysteryGear)").GetComponentsInChildren<GearPrefab>().Select(g => g.mysteryItemData.tag).Distinct().Count());
        // The saved result ends with ';', so splitting leaves an empty piece that
        // RemoveEmptyEntries drops, leaving four offers.
        Assert.Equal(4, UserdataController.GetMysteryRefreshLastResult().Split(';', StringSplitOptions.RemoveEmptyEntries).Length);
        var left = TimeSpan.Parse(Txt("Canvas(Mystery)/Text(RefreshTime)"));
        Assert.InRange(left, TimeSpan.Zero, TimeSpan.FromDays(1));
        // The countdown follows the real clock, so the test sleeps just over a second and then
        // lets a frame step redraw the text.
        Thread.Sleep(1100);
        Host.Frames(Host.Step);
        Assert.True(TimeSpan.Parse(Txt("Canvas(Mystery)/Text(RefreshTime)")) < left);
        TestGame.Start("UIHome", keepPrefs: true);
        Do("call UIHomeDirector.ToMysteryView");
        // After the relaunch the same offers are rebuilt from the saved result rather than drawn
        // again.
        Assert.Equal(offers, MysteryCells());
    }

    [Fact]
    public void SavedMysteryOffersAreRebuiltUntilTheDailyRefresh()
    {
        TestGame.Start("UIHome");
        // Each entry has four comma-separated fields. As traced below, a count of 0 shows "-none",
        // a last field of 100 shows no badge, and 50 or 90 show 50% or 10%, which is 100 minus
        // that field.
        const string saved = "Spy Card,3,20,100;Gem-Lv2,1,9,50;Weapon Handbook,2,40,100;Sprint Potion,0,12,90;";
        UserdataController.SetMysteryRefreshLastResult(saved);
        UserdataController.SetMysteryRefreshIndex(3);
        TestGame.Start("UIHome", keepPrefs: true);
        Do("call UIHomeDirector.ToMysteryView");
        Assert.Equal(new[] { "Spy Card x 3|20|", "Gem-Lv2 x 1|9|50%", "Weapon Handbook x 2|40|", "Sprint Potion -none|12|10%" }, MysteryCells());
        // Rebuilding the offers rewrites neither the saved result nor the index.
        Assert.Equal((saved, 3), (UserdataController.GetMysteryRefreshLastResult(), UserdataController.GetMysteryRefreshIndex()));
        // Saving an earlier refresh day makes the next launch draw new offers and reset the index
        // to 0.
        PlayerPrefs.SetString("Mystery_Refresh_Day", "20000101");
        TestGame.Start("UIHome", keepPrefs: true);
        Assert.NotEqual(saved, UserdataController.GetMysteryRefreshLastResult());
        Assert.Equal(0, UserdataController.GetMysteryRefreshIndex());
    }
}
