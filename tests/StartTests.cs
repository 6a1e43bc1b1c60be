/*
 * Tests start-up behaviour without a server. The loading scene shows a tip from the tip list and a
 * background, then switches to UIHome between 1.5 and 2.5 s of frames. A counter saved in prefs
 * survives a restart with keepPrefs. Player attributes add the equipped weapon and armour to each
 * team's base. Mystery draws and chest item lists are checked from GameDataKit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingScreenShowsATipThenLoadsTheSceneToGo()
    {
        TestGame.Start("UILoadingScene");
        var loading = TestGame.Find<UILoadingDirector>();
        Assert.Contains(loading.tipText.text, GameDataKit.GetTipList());
        Assert.StartsWith("LoadingSceneBg_", loading.bgImage.sprite.name);
        Host.Frames(1.5f);
        Assert.Equal("UILoadingScene", Application.loadedLevelName);
        Host.Frames(1f);
        Assert.Equal("UIHome", Application.loadedLevelName);
    }

    [Fact]
    public void SavedValuesComeBackOnTheNextStart()
    {
        TestGame.Start("UIHome");
        // A plain Start deletes prefs, so the count is 1. With keepPrefs the second entry raises
        // it to 2.
        Assert.Equal(1, UserdataController.GetEnterHomeTimesCurVersion());
        TestGame.Start("UIHome", keepPrefs: true);
        Assert.Equal(2, UserdataController.GetEnterHomeTimesCurVersion());
    }

    [Fact]
    public void PlayerAttributesAddTheCurrentWeaponAndArmourToTheTeamBase()
    {
        TestGame.Start("UILoadingScene");
        // The first weapon with damage above zero and the first armour with defense above zero are
        // chosen, so both additions change the sums. Their tags are found by looking up the
        // dictionary value in reverse.
        var weapon = GameDataKit.GetAllWeaponDataDictionary().Values.First(w => w.damage > 0);
        var armor = GameDataKit.GetAllArmorDataDictionary().Values.First(a => a.defense > 0);
        UserdataController.SetCurWeaponTag(GameDataKit.GetAllWeaponDataDictionary().First(p => p.Value == weapon).Key);
        UserdataController.SetCurArmorTag(GameDataKit.GetAllArmorDataDictionary().First(p => p.Value == armor).Key);
        foreach (var team in new[] { PunTeams.Team.cop, PunTeams.Team.robber, PunTeams.Team.spy })
        {
            var b = GameDataKit.GetBasePlayerAttributes(team);
            var a = GameDataKit.GetPlayerAttributes(team);
            Assert.Equal((team, b.damage + weapon.damage, b.defense + armor.defense, b.distance + weapon.distance), (a.team, a.damage, a.defense, a.distance));
            // A cop always wears Skin_Cop; the other teams wear the equipped skin.
            Assert.Equal(team == PunTeams.Team.cop ? "Skin_Cop" : GameDataKit.GetCurEquipSkin(), a.skin);
        }
    }

    [Fact]
    public void MysteryDrawGivesFourDistinctOffers()
    {
        TestGame.Start("UILoadingScene");
        // The draw is random, so it is repeated 20 times. Every draw must give four different
        // names.
        for (int i = 0; i < 20; i++)
            Assert.Equal(4, GameDataKit.GetMysteryItemList().Select(m => m.name).Distinct().Count());
    }

    [Fact]
    public void ChestItemListsAreReadAndWrittenByIndex()
    {
        var data = new ChestData();
        for (int i = 0; i < GameDataKit.chestNum; i++)
            GameDataKit.SetChestItemInfoListByIndex(data, i, new List<ChestItemInfo> { new ChestItemInfo() });
        var lists = Enumerable.Range(0, GameDataKit.chestNum).Select(i => GameDataKit.GetChestItemInfoListByIndex(data, i)).ToList();
        // List has no equality override, so Distinct compares by reference. A count of chestNum
        // means each index stored its own list.
        Assert.Equal(GameDataKit.chestNum, lists.Distinct().Count());
        Assert.All(lists, l => Assert.Single(l));
    }
}
