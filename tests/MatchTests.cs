/*
 * Drives the match scene end to end: each test starts a game server, launches any other players as
 * separate scripted processes, brings this process's player from the lobby into room R, and
 * asserts on the match singletons. Run owns the server and process lifetimes and kills them even
 * when an assertion throws. Inside each body, EnterMatch or AloneAs must run first, because the
 * static shortcuts Net, Gm and Me read singletons that exist only after the room is entered.
 * Remote players are found by scanning for character views this process does not own, so their
 * number settles only after the network delivers them, which is why tests poll with Until instead
 * of asserting at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 7, the match scene: each job from the lobby into "GameScene_1", other players as example processes.
public class MatchTests
{
    static JBNetworkGlobalInfo Net => JBNetworkGlobalInfo.mInstance;
    static UIGameManager Gm => UIGameManager.mInstance;
    static RENetworkCharacter Me => JBRoomLogic.mInstance.localCharacter;
    /// <summary>
    /// Recomputed on every read by a scene-wide search, so an array taken earlier can miss players
    /// who arrive later; remote characters are those whose photon view is not owned here.
    /// </summary>
    static RENetworkCharacter[] Others => UnityEngine.Object.FindObjectsOfType<RENetworkCharacter>().Where(c => !c.photonView.isMine).ToArray();

    // Frames (the server answering meanwhile) until cond holds or the time is up.
    static bool Until(Func<bool> cond, float seconds = 20) => TestGame.Until(cond, seconds);

    // This process's player goes from the lobby into room R (creating it, or joining once it is listed).
    static void EnterMatch(string user, bool create = true)
    {
        TestGame.Start("UINewLobby");
        UserdataController.SetUsername(user);
        // A joiner must wait until room R appears in the room list, since a join click before the
        // listing arrives finds no room; a creator only needs the connection.
        Assert.True(Until(() => PhotonNetwork.connected && (create || PhotonNetwork.GetRoomList().Any(r => r.name == "R"))));
        TestGame.Run("type Canvas/RoomNameInput R", create ? "click Canvas/CreateRoomBtn" : "click Canvas/JoinRoomBtn");
        // Entry is complete once the room logic, its local character and the global network info
        // all exist; the half second afterwards lets their first updates run.
        Assert.True(Until(() => JBRoomLogic.mInstance != null && JBRoomLogic.mInstance.localCharacter != null && Net != null));
        Host.Frames(0.5f);
    }

    // Another player's program: first-run name, multiplayer, then create or join room R, then the given commands.
    static Process Player(string name, bool create, float wait, params string[] then) => TestGame.StartPlayer(new[] { "wait 3",
        "type Canvas(First)/InputField(Name) " + name, "click Canvas(First)/Button(Create)", "click Canvas(MainMenu)/Button(MultiPlayer)",
        "wait " + wait, "type Canvas/RoomNameInput R", create ? "click Canvas/CreateRoomBtn" : "click Canvas/JoinRoomBtn" }.Concat(then).ToArray());

    // The role the master deals, through the real RPC to the view's owner.
    static void Deal(PunTeams.Team team, PhotonView view) => JBRPC.mInstance.AllocatePlayerRole(GameDataKit.GetPlayerAttributes(team), view);

    /// <summary>
    /// Sends a damage event through the real RPC as if a robber had hit the target; the attacker
    /// name and id are fixed values no test checks.
    /// </summary>
    static void Damage(PhotonView target, int damage) =>
        JBRPC.mInstance.DamageToPlayer(new JBDamageEventArgs { name = "Zed", id = 99, team = PunTeams.Team.robber, damage = damage }, target);

    /// <summary>
    /// Starts the server, then each player factory in order, then the body; the finally block kills
    /// each launched process tree and the server whether the body passed or threw.
    /// </summary>
    static void Run(Action body, params Func<Process>[] players)
    {
        using var server = TestGame.StartServer();
        var procs = new List<Process>();
        // Players start before the body so their scripted waits overlap this player's entry; if a
        // later factory throws, the processes already in procs are still killed.
        try { foreach (var p in players) procs.Add(p()); body(); }
        finally { foreach (var p in procs) p.Kill(true); server.Kill(true); }
    }

    [Fact]
    public void SetupSpawnsThePlayerAndTheMasterLaysTwentyChests() => Run(() =>
    {
        EnterMatch("Alice");
        // Before any deal the player has no team and stands near one of the start-room spawn
        // points.
        Assert.Equal(PunTeams.Team.none, Me.playerAttributes.team);
        Assert.Contains(GameDataKit.bornPosStartRoom, p => Vector3.Distance(p, Me.transform.position) < 0.5f);
        // The chests are laid after entry, so the count is polled rather than read once.
        Assert.True(Until(() => Net.chestData.chestViewIdList.Count == 20));
        var chests = Net.chestData.chestViewIdList.Select(PhotonView.Find).ToList();
        Assert.All(chests, v => Assert.NotNull(v.GetComponent<ChestPrefab>()));
        // All twenty status entries are false right after the chests are laid.
        Assert.Equal(20, Net.chestData.chestStatusList.Count(s => !s));
        // Indexes 18 and 19, the last two chests, must hold the gloves and the helicopter key.
        Assert.Contains(GameDataKit.GetChestItemInfoListByIndex(Net.chestData, 18), i => i.tag == "Insulating Gloves");
        Assert.Contains(GameDataKit.GetChestItemInfoListByIndex(Net.chestData, 19), i => i.tag == "Helicopter Key");
    });

    [Fact]
    public void StartDealsOneCopOneSpyAndRobbersCardVolunteersFirst()
    {
        string[] names = { "Bob", "Cat", "Dan", "Eve" };
        // Each other player joins room R after a 4-second wait and then idles 60 seconds, long
        // enough for the deal and the re-deals below.
        var players = names.Select(n => (Func<Process>)(() => Player(n, false, 4, "wait 60"))).ToList();
        Run(() =>
        {
            EnterMatch("Alice");
            // The card is stocked before the tip is pressed; pressing the cop tip and confirming
            // the general tip must leave useCopCard set.
            UserdataController.AddWarehouseItemNum("Cop Card", 1);
            TestGame.Run("click Canvas/UIGameManager/copSpyCardTipButtonNode/CopTipBtn", "click Canvas/UIGameManager/generalTipNode/generalTipBtn");
            Assert.True(Me.useCopCard);
            UserdataController.AddWarehouseItemNum("Spy Card", 1);
            TestGame.Run("click Canvas/UIGameManager/copSpyCardTipButtonNode/SpyTipBtn", "click Canvas/UIGameManager/generalTipNode/generalTipBtn");
            Assert.True(Me.useSpyCard); // the spy tip's card; with both, the cop card wins below
            // Pressed once the others are seen (their names shown), as a player would.
            Assert.True(Until(() => Gm.startBtn.gameObject.activeSelf && Others.Length == 4 && Others.All(o => o.playerAttributes.name != ""), 40));
            TestGame.Run("click Canvas/UIGameManager/startBtn");
            // With five players and the local one holding the cop card, the deal must give exactly
            // one spy and three robbers among the four others.
            Assert.True(Until(() => Others.Count(o => o.playerAttributes.team == PunTeams.Team.spy) == 1 && Others.Count(o => o.playerAttributes.team == PunTeams.Team.robber) == 3));
            Assert.Equal(PunTeams.Team.cop, Me.playerAttributes.team);
            // Any of the four others may be chosen as spy, so the pattern accepts each of their
            // names.
            Assert.Matches("^Cop Card activate successfully!\nYou are the cop this round. And (Bob|Cat|Dan|Eve) is the spy.", Gm.tipText.text);
            Assert.True(Net.isPlaying);
            // A cop starts exactly at the cop spawn, not just near it.
            Assert.Equal(GameDataKit.copBornPos, Me.transform.position);

            // A spy volunteer who is not the cop is the spy; a player with both cards is never both.
            var bob = Others.Single(o => o.playerAttributes.name == "Bob");
            // Setting the flag on this client's copy and re-dealing from here checks that a spy
            // volunteer who is not the cop is given the spy role.
            bob.useSpyCard = true;
            JBRoomLogic.mInstance.AllocateAllPlayerRole();
            Assert.True(Until(() => bob.playerAttributes.team == PunTeams.Team.spy, 5));
            // Now the cop also volunteers as spy; across three re-deals the cop card keeps
            // winning, so the local player is never moved to spy.
            Me.useSpyCard = true;
            for (int i = 0; i < 3; i++)
            {
                JBRoomLogic.mInstance.AllocateAllPlayerRole();
                Host.Frames(0.2f);
                Assert.Equal(PunTeams.Team.cop, Me.playerAttributes.team);
            }
        }, players.ToArray());
    }

    // Alone in a room with a role, the HUD, the emote buttons, the cop's transmit button and the pause list.
    static void AloneAs(PunTeams.Team team)
    {
        EnterMatch("Alice");
        // The role is dealt through the RPC before StartToPlay starts the round; the 2.5 s of
        // frames let the HUD react to both.
        Deal(team, Me.photonView);
        Net.StartToPlay();
        Host.Frames(2.5f);
    }

    [Fact]
    public void HudShowsHealthHungerTimeAndTheSpyNameToThoseWhoMaySeeIt() => Run(() =>
    {
        AloneAs(PunTeams.Team.spy);
        Me.playerAttributes.hp = 40;
        Me.playerAttributes.hunger = 70;
        Host.Frames(1.5f);
        // Health 40 and hunger 70 must show as fill amounts 0.4 and 0.7, so both bars are scaled
        // by 100; FloatPair compares them with a tolerance.
        Assert.Equal((0.4f, 0.7f), (Gm.bloodValueImage.fillAmount, Gm.hungerValueImage.fillAmount), new FloatPair());
        Assert.Matches("^29:5\\d$", Gm.remainTimeText.text); // the saved room time, 1800 s by default
        // A spy sees the spy logo and their own name in the spy slot.
        Assert.True(Gm.spyLogoObj.activeSelf);
        Assert.Equal("Alice", Gm.spyNameText.text);
        // Re-dealing as robber must hide the spy logo again.
        Deal(PunTeams.Team.robber, Me.photonView);
        Host.Frames(2.5f);
        Assert.False(Gm.spyLogoObj.activeSelf);
    });

    /// <summary>
    /// Compares pairs within 0.001 per item; the hash is a constant 0 so that pairs equal within
    /// tolerance never hash apart.
    /// </summary>
    class FloatPair : IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Math.Abs(a.Item1 - b.Item1) < 0.001f && Math.Abs(a.Item2 - b.Item2) < 0.001f;
        public int GetHashCode((float, float) a) => 0;
    }

    [Fact]
    public void OnlyTheCopsTransmitButtonMovesToTheCopRoom() => Run(() =>
    {
        // A robber calling the transmit handler directly must not move; only after the cop role is
        // dealt does clicking the button place the player exactly at the cop room.
        AloneAs(PunTeams.Team.robber);
        Gm.OnTransmitBtnPressed();
        Assert.NotEqual(GameDataKit.copRoomPos, Me.transform.position);
        Deal(PunTeams.Team.cop, Me.photonView);
        Host.Frames(0.5f);
        TestGame.Run("click Canvas/UIGameManager/transmitBtn");
        Assert.Equal(GameDataKit.copRoomPos, Me.transform.position);
    });

    [Fact]
    public void ActionButtonsSetTheEmoteStateAndThePanelSlidesOpenAndShut() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        // Turning the toggle on shows the action panel and slides it to x = 0, checked to two
        // decimal places.
        TestGame.Run("toggle Canvas/ActionToggle on");
        Host.Frames(0.5f);
        Assert.True(Gm.actionHideNode.activeSelf);
        Assert.Equal(0, Gm.actionNode.transform.localPosition.x, 2);
        var states = new[] { ObveVo.REPlayerState.Special_Dance, ObveVo.REPlayerState.Special_SitDown, ObveVo.REPlayerState.Special_Crouch,
            ObveVo.REPlayerState.Special_HandsUp, ObveVo.REPlayerState.Special_Happy, ObveVo.REPlayerState.Special_Hug };
        // Buttons ActionBtn_1 to ActionBtn_6 map in order to the six states in the array; each
        // click replaces the player state.
        for (int i = 0; i < 6; i++)
        {
            TestGame.Run("click Canvas/UIGameManager/actionHideNode/actionNode/ActionBtn_" + (i + 1));
            Assert.Equal(states[i], Me.m_PlayerState);
        }
        // Turning the toggle off hides the panel again after its half-second slide.
        TestGame.Run("toggle Canvas/ActionToggle off");
        Host.Frames(0.5f);
        Assert.False(Gm.actionHideNode.activeSelf);
    });

    [Fact]
    public void PauseListsTheRoomAndRolesAndSettingsSaveTheVolumes() => Run(() =>
    {
        AloneAs(PunTeams.Team.cop);
        TestGame.Run("click Canvas/PauseBtn");
        Host.Frames(1.5f);
        var pd = UIPauseDirector.mInstance;
        // A lone cop fills one of ten slots, written "1/ 10" with its space; the cop slot holds
        // the local name and the robber list is empty.
        Assert.Equal(("R", "1/ 10", "Alice", ""), (pd.roomNameText.text, pd.roomPlayerNumText.text, pd.copNameText.text, pd.robberNameText.text));
        // No spy was dealt, so the spy name stays hidden.
        Assert.False(pd.spyNameText.gameObject.activeSelf);
        TestGame.Run("toggle Canvas/UIPauseDirector/pauseNode/Menu/Toggle(Setting) on");
        Assert.True(pd.settingNode.activeSelf);
        // Switching both toggles off saves both settings as false and mutes the UI audio source
        // and the character's own audio source.
        TestGame.Run("toggle Canvas/UIPauseDirector/pauseNode/settingNode/settingSoundToggle off",
            "toggle Canvas/UIPauseDirector/pauseNode/settingNode/settingMusicToggle off");
        Assert.False(UserdataController.GetSoundFx());
        Assert.False(UserdataController.GetMusic());
        Assert.Equal((0f, 0f), (UIAudioManager.mInstance.audioSource.volume, Me.audioManager.audioSource.volume));
    });

    [Fact]
    public void AHitReachesItsOwnerAndADeathIsToldToAll() => Run(() =>
    {
        EnterMatch("Alice");
        // Wait until exactly one remote player has arrived and its name has synced.
        Assert.True(Until(() => Others.Length == 1 && Others[0].playerAttributes.name == "Bob"));
        var bob = Others[0];
        // The role is dealt to the remote view's owner; this copy shows it once synced.
        Deal(PunTeams.Team.robber, bob.photonView);
        Assert.True(Until(() => bob.playerAttributes.team == PunTeams.Team.robber));
        // Expected health follows the owner's defense rule: damage times (1 − defense/100),
        // truncated; for example, hp 100 with defense 20 loses 24 and ends at 76.
        int hp = bob.playerAttributes.hp - (int)(30 * (1 - bob.playerAttributes.defense * 0.01f));
        Damage(bob.photonView, 30);
        Assert.True(Until(() => bob.playerAttributes.hp == hp, 5)); // counted once
        // A hit of 1000 exceeds any health, so the owner's death is broadcast to this client's
        // system message panel and the synced health ends at 0.
        Damage(bob.photonView, 1000);
        Assert.True(Until(() => UIMessageManager.mInstance.systemMsgText.text.Contains("Bob is dead."), 10));
        Assert.True(Until(() => bob.playerAttributes.hp == 0, 5));
    }, () => Player("Bob", false, 5, "wait 30"));

    [Fact]
    public void DamageIsLoweredByDefensePercent() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        Me.playerAttributes.hp = 100;
        Me.playerAttributes.defense = 20;
        // Calls the damage handler directly with a null sender: 30 × (1 − 20 × 0.01) = 24 is taken
        // from 100, leaving 76.
        Me.playerLogic.OnBeDamaged(null, new JBDamageEventArgs { damage = 30 });
        Assert.Equal(76, Me.playerAttributes.hp);
    });

    [Fact]
    public void DeathCountsDownFiveSecondsThenRespawns() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        // The view id is kept to check that neither a weapon change nor a respawn replaces the id
        // in the attributes.
        int id = Me.photonView.viewID;
        TestGame.Run("toggle Canvas/UIPropsBarDirector/PropItem_2 on"); // a weapon change keeps the id
        Assert.Equal(id, Me.playerAttributes.id);
        // A lethal hit puts the player in Dead, and the countdown starts at 5.
        Damage(Me.photonView, 1000);
        Host.Frames(0.2f);
        Assert.Equal(ObveVo.REPlayerState.Dead, Me.m_PlayerState);
        Assert.Equal("5", Gm.dieCountdownText.text);
        // The respawn must come within 7 s, leaving some slack over the 5-second countdown.
        Assert.True(Until(() => Me.m_PlayerState != ObveVo.REPlayerState.Dead, 7));
        Assert.False(Gm.dieCountdownTextBg.gameObject.activeSelf);
        // Respawn restores the robber's starting health and places the player at one of the
        // general spawn points, not the start-room ones.
        Assert.Equal(GameDataKit.GetPlayerAttributes(PunTeams.Team.robber).hp, Me.playerAttributes.hp);
        Assert.Contains(GameDataKit.bornPos, p => Vector3.Distance(p, Me.transform.position) < 0.5f);
        Assert.Equal(id, Me.playerAttributes.id);
    });

    /// <summary>
    /// Total pieces across every handbook tag; prizes are measured as the change in this sum.
    /// </summary>
    static int Handbooks => GameDataKit.allHandbookTagArray.Sum(UserdataController.GetHandbookNum);
    /// <summary>
    /// Counts the prize entries shown under a win or lose node.
    /// </summary>
    static int Prizes(GameObject node) => node.GetComponentsInChildren<PrizeItemPrefab>().Length;

    [Fact]
    public void TheCopsDeathEndsTheRoundClosesTheRoomAndTurnsOffTheMatchHandbooks() => Run(() =>
    {
        AloneAs(PunTeams.Team.cop);
        // During a round the Bow handbook is enabled; the end of the round must turn it and Sword
        // off.
        Assert.True(UserdataController.GetHandbookEnabled("Bow"));
        int handbooks = Handbooks;
        // The cop's death ends the round; the cop is on the losing side and gets one prize, which
        // adds exactly one handbook piece.
        Damage(Me.photonView, 1000);
        Host.Frames(0.5f);
        Assert.True(Gm.gameOverNode.activeSelf);
        Assert.True(Gm.loseNode.activeSelf && !Gm.winNode.activeSelf); // the robbers won: the cop lost, one prize
        Assert.Equal((1, handbooks + 1), (Prizes(Gm.loseNode), Handbooks));
        Assert.Equal("Cop had been killed! Game over!", Gm.gameoverReasonText.text);
        Assert.False(Net.isPlaying);
        // The end of the round closes the room so no one else can join.
        Assert.False(PhotonNetwork.room.open);
        Assert.False(UserdataController.GetHandbookEnabled("Bow"));
        Assert.False(UserdataController.GetHandbookEnabled("Sword"));
    });

    // The round ends at the saved room time: robbers who did not escape lose; the cop's death is their win.
    [Fact]
    public void ARobberLosesWhenTimeIsUpAndWinsWhenTheCopIsKilled() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        // Setting the saved room time to 5 s makes this round time out within the 5-second wait
        // below.
        UserdataController.SetDefaultRoomTime(5);
        int handbooks = Handbooks;
        Assert.True(Until(() => Gm.gameOverNode.activeSelf, 5));
        Assert.Equal("Time is up! Game over!", Gm.gameoverReasonText.text);
        Assert.True(Gm.loseNode.activeSelf && !Gm.winNode.activeSelf);
        // A loss grants one prize, adding one handbook piece.
        Assert.Equal(handbooks + 1, Handbooks);
        handbooks = Handbooks;
        JBRPC.mInstance.BroadcastGameOver("true^Cop had been killed! Game over!"); // as the cop's client sends it
        Host.Frames(0.5f);
        // With "true" before the '^', the message leads to the win node here.
        Assert.True(Gm.winNode.activeSelf && !Gm.loseNode.activeSelf);
        int prizes = Prizes(Gm.winNode);
        // A win gives one or two prizes and each adds one or two pieces, so the gain lies between
        // prizes and twice that; for example, 2 prizes give 2 to 4 pieces.
        Assert.InRange(prizes, 1, 2);
        Assert.InRange(Handbooks - handbooks, prizes, 2 * prizes); // one or two of each
    });

    [Fact]
    public void QuitFromPauseAndADroppedConnectionGoBackToTheLobby() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        TestGame.Run("click Canvas/PauseBtn", "click Canvas/UIPauseDirector/pauseNode/QuitBtn");
        // Quitting first asks for confirmation through the general tip; confirming passes through
        // the loading scene before the lobby.
        Assert.Equal("Leave the room ?", Gm.generalTipText.text);
        TestGame.Run("click Canvas/UIGameManager/generalTipNode/generalTipBtn");
        Assert.True(Until(() => Application.loadedLevelName == "UILoadingScene", 2));
        Assert.True(Until(() => Application.loadedLevelName == "UINewLobby", 10));

        // A second entry checks the disconnect path: dropping the connection raises the disconnect
        // tip, and its OK button also returns to the lobby.
        AloneAs(PunTeams.Team.robber);
        PhotonNetwork.Disconnect();
        Assert.True(Until(() => Gm.disconnectTipNode.activeSelf, 5));
        Assert.Equal("Sorry! You are disconnected. Back to room list lobby now.", Gm.disconnectTipText.text);
        TestGame.Run("click Canvas/UIGameManager/disconnectTipNode/DisconnectTipOkBtn");
        Assert.True(Until(() => Application.loadedLevelName == "UINewLobby", 10));
    });

    [Fact]
    public void LightAndNightFollowTheSharedClock() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        // The scene's light is found by its object name; its intensity is sampled after ten and a
        // half seconds of daytime.
        var sun = GameObject.Find("zhudengguang").GetComponent<Light>();
        Host.Frames(10.5f);
        float day = sun.intensity;
        Assert.False(Net.isNight);
        // Moving the shared clock to 1150 must switch the world to night within the next 10.5 s
        // and change the light's intensity.
        Net.dayOrNightPastTime = 1150;
        Host.Frames(10.5f);
        Assert.True(Net.isNight);
        Assert.NotEqual(day, sun.intensity);
    });

    [Fact]
    public void IapCompensationCreditsTheNamedItem() => Run(() =>
    {
        AloneAs(PunTeams.Team.robber);
        int cards = UserdataController.GetWarehouseItemNum("Spy Card");
        // The argument is the item name, '_' and a count, so "Spy Card_3" adds three Spy Cards.
        JBRPC.mInstance.IAPCompensate("Spy Card_3");
        Assert.Equal(cards + 3, UserdataController.GetWarehouseItemNum("Spy Card"));
    });

    [Fact]
    public void ArmourChangeKeepsTheWeaponsDamage()
    {
        // Only the loaded game data is needed, not a room. The first weapon with damage and the
        // first armor with defense are applied in turn; damage must still be base plus weapon and
        // defense base plus armor, so the armor change keeps the weapon's bonus.
        TestGame.Start("UILoadingScene");
        var weapon = GameDataKit.GetAllWeaponDataDictionary().First(p => p.Value.damage > 0);
        var armor = GameDataKit.GetAllArmorDataDictionary().First(p => p.Value.defense > 0);
        var a = GameDataKit.UpdatePlayerAttributesAfterWeaponChanged(GameDataKit.GetPlayerAttributes(PunTeams.Team.robber), weapon.Key);
        a = GameDataKit.UpdatePlayerAttributesAfterArmorChanged(a, armor.Key);
        var b = GameDataKit.GetBasePlayerAttributes(PunTeams.Team.robber);
        Assert.Equal((b.damage + weapon.Value.damage, b.defense + armor.Value.defense), (a.damage, a.defense));
    }

    [Fact]
    public void ALaterJoinerGetsTheChestsTheMasterLaid() => Run(() =>
    {
        // The other process creates room R and is master; this player joins, is not master, and
        // still receives all twenty chest views, each resolving to a chest object.
        EnterMatch("Alice", false);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.True(Until(() => Net.chestData.chestViewIdList.Count == 20));
        Assert.All(Net.chestData.chestViewIdList, id => Assert.NotNull(PhotonView.Find(id).GetComponent<ChestPrefab>()));
    }, () => Player("Bob", true, 4, "wait 40"));

    [Fact]
    public void APlayerJoiningARunningRoundIsARobber() => Run(() =>
    {
        AloneAs(PunTeams.Team.cop);
        // The local cop has already started the round when the other player joins after 6 s; the
        // newcomer must arrive as a robber.
        Assert.True(Until(() => Others.Length == 1 && Others[0].playerAttributes.team == PunTeams.Team.robber, 30));
        Assert.Equal("Bob", Others[0].playerAttributes.name);
    }, () => Player("Bob", false, 6, "wait 30"));

    [Fact]
    public void AnotherPlayersCustomSkinIsShownOnTheirCopy() => Run(() =>
    {
        EnterMatch("Alice");
        // The other process makes a custom skin in the editor and equips it; this copy waits up to
        // 40 s for the body material to appear.
        Assert.True(Until(() => Others.Length == 1 && Others[0].playerRender.bodyMaterial != null, 40));
        // The custom textures arrive at their own sizes: body width 64 and head height 32.
        Assert.Equal((64, 32), (Others[0].playerRender.bodyMaterial.mainTexture.width, Others[0].playerRender.headMaterial.mainTexture.height));
    }, () => TestGame.StartPlayer("wait 3", "type Canvas(First)/InputField(Name) Bob", "click Canvas(First)/Button(Create)",
        "click tips_newPlayerPackObj/Button(Get)", "call SkinManager.LoadEditorForNewSkin", "click Canvas(SkinEditor)/Button(Back)", "wait 4",
        "call UserdataController.SetCurSkinName Custom_1", // equipped (equipping in the shop needs the Skin Master purchase)
        "click Canvas(Shop)/Button(Back)", "click Canvas(MainMenu)/Button(MultiPlayer)", "wait 4", "type Canvas/RoomNameInput R",
        "click Canvas/JoinRoomBtn", "wait 30"));
}
