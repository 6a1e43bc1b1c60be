/*
 * Plays one local player through the match scene, with a server started by each test and stopped
 * by `using var`. Enter creates a newly named room from the lobby, waits for GameScene_1 and deals
 * the role. At teleports with the host's move command and returns the position after 0.2 s of
 * frames, so triggers and teleports have already acted. Hold adds an item to the bag and equips it
 * through the bag screens. Hit stands 2 units along +z from a fixture, turns around and plays one
 * attack. Tests that start a second process search its printed scene for objects the world shared.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The match world: ladders, secret passages, NPCs, the sewer, wire and plane door, escape parts, the boat, the cop control room,
// auto moves and the visual scripts, through the world's triggers and the raycast attack as a player reaches them.
public class WorldTests
{
    // Lobby -> own room -> match; the master gives this player the role (as AllocateAllPlayerRole does for each player).
    static GameObject Enter(PunTeams.Team team)
    {
        TestGame.Start("UINewLobby");
        // TestGame.Until returns false on timeout instead of throwing. Here the scene assertion
        // below is what fails.
        TestGame.Until(() => PhotonNetwork.connected);
        // Six hex characters of a new GUID give each call its own room name.
        TestGame.Run("type Canvas/RoomNameInput w" + Guid.NewGuid().ToString("N").Substring(0, 6), "click Canvas/CreateRoomBtn");
        TestGame.Until(() => Application.loadedLevelName == "GameScene_1");
        Host.Frames(0.5f);
        Assert.Equal("GameScene_1", Application.loadedLevelName);
        GameObject me = JBRoomLogic.mInstance.localPlayer;
        // The role is dealt as the master would deal it, to the local player's PhotonView.
        JBRPC.mInstance.AllocatePlayerRole(GameDataKit.GetPlayerAttributes(team), me.GetComponent<PhotonView>());
        Host.Frames(0.5f);
        return me;
    }

    static Vector3 At(float x, float y, float z)
    {
        // Invariant formatting keeps the decimal point as '.', whatever the current culture.
        Host.Exec(FormattableString.Invariant($"move LocalPlayer {x} {y} {z}"));
        Host.Frames(0.2f);
        return JBRoomLogic.mInstance.localPlayer.transform.position;
    }

    // The bag item goes to a prop-bar slot and is held, as the player picks it in the bag.
    static void Hold(string tag)
    {
        UserdataController.AddBagItemNum(tag, 1);
        // The bag opens on the goods tab, and prop-bar slot 5 is selected before the item is
        // picked.
        TestGame.Run("click Canvas/BagOpenBtn", "toggle Canvas/UIBagSystem/bagNode/Tabs/Toggle(Goods) on", "toggle Canvas/UIPropsBarDirector/PropItem_5 on");
        // First throws if no bag cell holds the tag, so an item missing from the bag fails here.
        var cell = UnityEngine.Object.FindObjectsOfType<ItemPrefab>().First(i => i.itemData != null && i.itemData.tag == tag);
        UIBagSystem.mInstance.BagItemPressed(cell.gameObject);
        TestGame.Run("click Canvas/UIBagSystem/bagNode/BagCloseBtn");
        Assert.Equal(tag, JBRoomLogic.mInstance.localCharacter.playerAttributes.weapon);
    }

    // Facing the fixture tagged `tag`, one melee swing.
    static void Hit(string tag)
    {
        Vector3 p = GameObject.Find(tag).transform.position;
        // At p.z + 2 and turned to 180, the player faces back along -z toward the fixture.
        At(p.x, p.y, p.z + 2);
        // IdleAttack runs for 0.2 s, then Idle, and a further 0.3 s lets the hit resolve.
        TestGame.Run("turn LocalPlayer 180", "call LocalPlayer:RENetworkCharacter.UpdatePlayerState IdleAttack");
        Host.Frames(0.2f);
        Host.Exec("call LocalPlayer:RENetworkCharacter.UpdatePlayerState Idle");
        Host.Frames(0.3f);
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so a hidden node counts as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void ClimbingALadderLatchesMovesWithTheStickAndUnlatches()
    {
        using var server = TestGame.StartServer();
        GameObject me = Enter(PunTeams.Team.robber);
        var motor = me.GetComponent<CharacterMotorCS>();
        var ladder = me.GetComponent<LadderPlayer>();
        At(70, 1, 60);
        // Standing at (70, 1, 60) latches the player to the ladder and turns off fall damage.
        Assert.True(ladder.latchedToLadder);
        Assert.False(motor.CalFallDamage);
        Host.Exec("move JoystickUI/Backgrounds/Joystick 0 10 0");
        Host.Frames(1);
        // One second of stick up raises the player from y 1 to about 2. Half a second of stick
        // down brings it back to about 1.5.
        Assert.InRange(me.transform.position.y, 1.9f, 2.1f);
        Host.Exec("move JoystickUI/Backgrounds/Joystick 0 -10 0");
        Host.Frames(0.5f);
        Assert.InRange(me.transform.position.y, 1.4f, 1.6f);
        // Jump releases the ladder at once. After the drop, fall damage is still off until the
        // player leaves the ladder.
        TestGame.Run("button Jump on");
        Assert.False(ladder.latchedToLadder);
        TestGame.Run("button Jump off");
        Host.Frames(1);
        Assert.Equal(1f, me.transform.position.y, 1); // let go, it drops to the floor below
        Assert.False(motor.CalFallDamage);
        At(0, 1, 0);
        // Moving away turns fall damage on again, with lastFallTime stamped within the last 0.3 s.
        Assert.True(motor.CalFallDamage);
        Assert.InRange(Time.time - motor.lastFallTime, 0f, 0.3f);
    }

    [Fact]
    public void FallDamageIsOffOnTheLadderAndCountsAgainFromLeavingIt()
    {
        using var server = TestGame.StartServer();
        GameObject me = Enter(PunTeams.Team.robber);
        var a = JBRoomLogic.mInstance.localCharacter.playerAttributes;
        int hp = a.hp;
        At(70, 5, 60);
        // Sixty steps of 0.05 take the player down 3 units on the ladder, from y 5 to 2, with no
        // hp lost.
        for (int i = 0; i < 60; i++) { me.transform.position += new Vector3(0, -0.05f, 0); Host.Frames(Host.Step); }
        Host.Frames(0.2f);
        Assert.Equal(hp, a.hp);
        At(0, 100, 0);
        // Ninety steps of 0.5 drop the player 45 units from y 100 off the ladder, which must cost
        // hp.
        for (int i = 0; i < 90; i++) { me.transform.position += new Vector3(0, -0.5f, 0); Host.Frames(Host.Step); }
        Host.Frames(0.2f);
        Assert.True(a.hp < hp);
    }

    [Fact]
    public void SecretPassagesMoveTheLocalPlayerOfAnyTeam()
    {
        using var server = TestGame.StartServer();
        Enter(PunTeams.Team.cop);
        var sp = SecretPassageDirector.mInstance;
        // Each trigger spot sends the player on: the bathroom passage, one of the wild outside
        // spots, the way back chosen by the shared index, and the subway entrance.
        Assert.Equal(sp.secretPassageInBathRoomPos.position, At(-150, 1, -150));
        Assert.Contains(At(-160, 1, -150), sp.wildOutsidePos.Select(t => t.position));
        Host.Frames(0.5f);
        Assert.Equal(sp.secretPassageComeBackRoomPos[JBNetworkGlobalInfo.mInstance.mSecretPassageComeBackRoomPositionIndex].position, At(-170, 1, -150));
        Assert.Equal(sp.subwayEntrancePos.position, At(-180, 1, -150));
    }

    [Fact]
    public void NpcDialogsOpenForARobberAndTheSecondOnlyWithThePurse()
    {
        using var server = TestGame.StartServer();
        Enter(PunTeams.Team.robber);
        At(-210, 1, -150);
        // A robber at (-210, 1, -150) opens the first NPC's dialog and sets its shared status to
        // 1. Walking away closes it.
        Assert.True(Shown("NPC1Dialog"));
        Assert.Equal(1, JBNetworkGlobalInfo.mInstance.npcStatus);
        At(0, 1, 0);
        Assert.False(Shown("NPC1Dialog"));
        At(-220, 1, -150);
        // The second NPC opens only while the Purse is held.
        Assert.False(Shown("NPC2Dialog"));
        At(0, 1, 0);
        Hold("Purse");
        At(-220, 1, -150);
        Assert.True(Shown("NPC2Dialog"));
        Assert.Equal(1, JBNetworkGlobalInfo.mInstance.npcStatus2);
        At(0, 1, 0);
        Assert.False(Shown("NPC2Dialog"));

        // After entering again as a spy, the first NPC stays closed.
        Enter(PunTeams.Team.spy);
        At(-210, 1, -150);
        Assert.False(Shown("NPC1Dialog"));
    }

    [Fact]
    public void CopControlRoomActsForTheCopOnly()
    {
        using var server = TestGame.StartServer();
        Enter(PunTeams.Team.robber);
        At(-270, 1, -150);
        // The control room's monitor opens only for the cop.
        Assert.False(Shown("MonitorNode"));
        Enter(PunTeams.Team.cop);
        At(-270, 1, -150);
        Assert.True(Shown("MonitorNode"));
    }

    [Fact]
    public void WaysOpenAndEscapePartsFitForEveryPlayer()
    {
        using var server = TestGame.StartServer();
        GameObject me = Enter(PunTeams.Team.robber);
        string room = PhotonNetwork.room.name;
        // The second player joins the same room, waits 14 s and prints its scene once, so it sees
        // what this player changes in the meantime.
        var other = TestGame.StartPlayer("wait 3", "type InputField(Name) Bo", "click Canvas(First)/Button(Create)", "click Canvas(MainMenu)/Button(MultiPlayer)",
            "wait 4", "type Canvas/RoomNameInput " + room, "click Canvas/JoinRoomBtn", "wait 14", "show");
        try
        {
            UserdataController.SetHasEquipGloves(true);
            Hit("SewerEntry");                      // day: nothing
            Assert.False(JBNetworkGlobalInfo.mInstance.sewerOpen);
            Hold("Spade");
            // Setting the elapsed day time to the night start turns the world to night; the sewer
            // then opens to the held spade.
            JBNetworkGlobalInfo.mInstance.dayOrNightPastTime = JBNetworkGlobalInfo.nightStartTime;
            Host.Frames(0.1f);
            Hit("SewerEntry");
            Hold("Pliers");
            Hit("WirePart");
            Hit("PlaneDoor");                       // no key
            Assert.Equal("You need find the helicopter key first!", UIGameManager.mInstance.tipText.text);
            Hold("Helicopter Key");
            Hit("PlaneDoor");
            foreach (string part in new[] { "Ladder", "Sails", "Rudder" }) Hold(part);
            // Each boat part fits only while that same part is held.
            Hit("BoatSails");                       // holding the Rudder: nothing
            Assert.False(JBNetworkGlobalInfo.mInstance.sailisSetup);
            Hit("BoatRudder");
            Hold("Rudder");
            Hit("BoatRudder");                      // fitted already: the second Rudder stays
            Assert.Equal("Rudder", JBRoomLogic.mInstance.localCharacter.playerAttributes.weapon);
            // SetUpLadder2 without a Ladder held leaves ladderisSetup2 false in the tuple below.
            Hit("SetUpLadder2");                    // not a Ladder held
            Hold("Ladder");
            Hit("SetUpLadder");
            Hold("Sails");
            Hit("BoatSails");
            var info = JBNetworkGlobalInfo.mInstance;
            Assert.Equal((true, true, true, true, false, true, true), (info.sewerOpen, info.wireBroken, info.planeDoorOpen, info.ladderisSetup, info.ladderisSetup2, info.sailisSetup, info.rudderisSetup));
            Host.Frames(1);
            // One second of frames hides the opened obstacles and shows the fitted parts.
            foreach (string gone in new[] { "subwayEntranceObtacleObj", "wireMessObj", "planeDoorObj", "ladder2Obj" }) Assert.False(Shown(gone));
            foreach (string fitted in new[] { "ladderObj", "sailsObj", "rudderObj" }) Assert.True(Shown(fitted));
            // The wait allows up to 60 s of real time for the second player to print and exit
            // before its output is read.
            TestGame.Until(() => other.HasExited, 60);
            string shown = other.StandardOutput.ReadToEnd();
            Assert.Contains("copOfficeDoorObj", shown);
            foreach (string gone in new[] { "subwayEntranceObtacleObj", "wireMessObj", "planeDoorObj", "ladder2Obj" }) Assert.DoesNotContain(gone + ",", shown);
            foreach (string fitted in new[] { "ladderObj", "sailsObj", "rudderObj" }) Assert.Contains(fitted, shown);
        }
        finally { other.Kill(true); }
    }

    [Fact]
    public void TheWireShocksWithoutGlovesAndGlovesWithoutPliersDoNothing()
    {
        using var server = TestGame.StartServer();
        Enter(PunTeams.Team.robber);
        Hold("Pliers");
        var a = JBRoomLogic.mInstance.localCharacter.playerAttributes;
        int hp = a.hp;
        Hit("WirePart");
        // Without gloves the wire costs at least 70 scaled by defense: at defense 20 that is 70 *
        // 0.8 = 56 hp.
        Assert.True(a.hp <= hp - (int)(70 * (1 - a.defense * 0.01f)));
        Assert.Equal("You need some insulator to avoid electrical shock!", UIGameManager.mInstance.tipText.text);
        Assert.False(JBNetworkGlobalInfo.mInstance.wireBroken);
        UserdataController.SetHasEquipGloves(true);
        // Hp is restored, and with gloves but the Spade held, hitting the wire changes neither hp
        // nor the wire.
        JBRoomLogic.mInstance.localCharacter.playerAttributes.hp = hp;
        Hold("Spade");
        a = JBRoomLogic.mInstance.localCharacter.playerAttributes;
        Hit("WirePart");
        Assert.Equal(hp, a.hp);
        Assert.False(JBNetworkGlobalInfo.mInstance.wireBroken);
    }

    [Fact]
    public void ARobberReachingTheBoatEndsTheRoundForEveryone()
    {
        using var server = TestGame.StartServer();
        Enter(PunTeams.Team.cop);
        string room = PhotonNetwork.room.name;
        // The cop standing at the boat does not end the round.
        At(-250, 1, -150);                       // the cop: nothing
        Assert.False(UIGameManager.mInstance.gameOverNode.activeSelf);
        At(0, 1, 0);
        var other = TestGame.StartPlayer("wait 3", "type InputField(Name) Bo", "click Canvas(First)/Button(Create)", "click Canvas(MainMenu)/Button(MultiPlayer)",
            "wait 4", "type Canvas/RoomNameInput " + room, "click Canvas/JoinRoomBtn", "wait 14", "move LocalPlayer -250 1 -150", "wait 4", "show");
        try
        {
            // The role is dealt once Bo's copy shows his name: his client has then applied its own none-team attributes,
            // which would otherwise overwrite a role that came first.
            GameObject robber = null;
            for (int i = 0; i < 300 && robber == null; i++, System.Threading.Thread.Sleep(50))
            {
                Host.Frames(0.05f);
                robber = JBLocalGlobalInfo.mInstance.networkPlayerList.FirstOrDefault(p => p != JBRoomLogic.mInstance.localPlayer
                    && p.GetComponent<RENetworkCharacter>().playerAttributes.name != "");
            }
            JBRPC.mInstance.AllocatePlayerRole(GameDataKit.GetPlayerAttributes(PunTeams.Team.robber), robber.GetComponent<PhotonView>());
            // The loop allows up to 600 rounds of 0.05 s frames with 50 ms sleeps for the robber
            // to reach the boat and end the round here.
            for (int i = 0; i < 600 && !UIGameManager.mInstance.gameOverNode.activeSelf; i++) { Host.Frames(0.05f); System.Threading.Thread.Sleep(50); }
            Assert.Contains("Someone Escape Success By Boat! Robbers win.", UIGameManager.mInstance.gameoverReasonText.text);
            // The other player's screen must show the same game-over reason.
            other.WaitForExit(30000);
            string shown = other.StandardOutput.ReadToEnd();
            Assert.True(shown.Contains("Someone Escape Success By Boat! Robbers win."), shown);
        }
        finally { other.Kill(true); }
    }

    [Fact]
    public void AutoMoveCarriesThePlayerWithoutFallDamageUntilGroundedOrFourSeconds()
    {
        using var server = TestGame.StartServer();
        GameObject me = Enter(PunTeams.Team.robber);
        var motor = me.GetComponent<CharacterMotorCS>();
        int hp = JBRoomLogic.mInstance.localCharacter.playerAttributes.hp;
        Vector3 start = At(0, 100, 0); // falling
        // AutoMove along x at 2 per second lasts 4 s, about 8 units, and fall damage stays off
        // during it.
        me.GetComponent<JBPlayerLogic>().AutoMove(new Vector3(2, 0, 0));
        Host.Frames(0.5f);
        Assert.False(motor.CalFallDamage);
        Host.Frames(5);
        Vector3 moved = me.transform.position - start;
        Assert.InRange(moved.x, 7.8f, 8.3f);                  // 4 s along x, ending in the air
        // After the long fall the player stands on the prison floor with full hp. Fall damage
        // comes back 3 s later.
        Assert.Equal(1f, me.transform.position.y, 1);         // on the prison floor, no damage from the long fall
        Assert.Equal(hp, JBRoomLogic.mInstance.localCharacter.playerAttributes.hp);
        Host.Frames(3);
        Assert.True(motor.CalFallDamage);

        start = At(0, 10, 0);
        me.GetComponent<JBPlayerLogic>().AutoMove(new Vector3(2, 0, 0));
        // From a low start the player lands within about a second. x then stops changing, so
        // landing ends the move early.
        Host.Frames(2);
        float x = me.transform.position.x;
        Host.Frames(1);
        Assert.Equal(x, me.transform.position.x);             // landing ends it
        Assert.InRange(x - start.x, 1.8f, 2.8f);
    }

    // A touch on the left half pushes the stick; the player walks along its facing at its speed, and off a floor it falls.
    [Fact]
    public void WalkingByTheStickFollowsTheSpeedAndFallsOffAFloor()
    {
        using var server = TestGame.StartServer();
        GameObject me = Enter(PunTeams.Team.robber);
        float Walk(float seconds)
        {
            float z = me.transform.position.z;
            // Each walk holds the stick for the given time, then lets go and waits 0.5 s.
            TestGame.Run("touch 100 200", "touch 100 400 Moved"); // pushed 2.78 units up (of 3)
            Host.Frames(seconds);
            TestGame.Run("touch");
            Host.Frames(0.5f);
            return me.transform.position.z - z;
        }
        At(-10, 1, -20);
        TestGame.Run("turn LocalPlayer 0");
        // A push of 2.78 of 3 gives about 6 * 2.78 / 3 ≈ 5.56 m/s.
        Assert.InRange(Walk(1), 5.2f, 5.9f);                  // robber speed 60: 6 m/s at a full push
        me.GetComponent<JBPlayerLogic>().UsingSprintPotion();
        // With the sprint potion the speed is 9 m/s, and 9 * 2.78 / 3 ≈ 8.34. Facing 0 keeps x at
        // -10.
        Assert.InRange(Walk(1), 8f, 8.7f);                    // +30
        Assert.Equal(-10f, me.transform.position.x, 2);

        int hp = JBRoomLogic.mInstance.localCharacter.playerAttributes.hp;
        At(-10, 1, 20);
        // Two seconds of walking from z 20 cross the floor's edge.
        Walk(2);                                              // off the prison floor's edge (z 26)
        Host.Frames(2);
        Assert.Equal(-19f, me.transform.position.y, 1);       // on the ground 20 m below
        Assert.True(JBRoomLogic.mInstance.localCharacter.playerAttributes.hp < hp);
    }

    [Fact]
    public void VisualScriptsKeepTheStateTheCodeSets()
    {
        using var server = TestGame.StartServer();
        Enter(PunTeams.Team.robber);
        Material water = GameObject.Find("Water").GetComponent<Renderer>().material, sea = GameObject.Find("Sea").GetComponent<Renderer>().material;
        Transform ship = GameObject.Find("Ship").transform;
        float seaY = sea == null ? 0 : GameObject.Find("Sea").transform.localPosition.y;
        Vector2 w0 = water.mainTextureOffset;
        Host.Frames(1);
        // Within one second the water offset moves by -4 on y, and the sea's offset and height
        // both change.
        Assert.Equal(-4f, water.mainTextureOffset.y - w0.y, 1);
        Assert.NotEqual(0f, sea.mainTextureOffset.y);
        Assert.NotEqual(seaY, GameObject.Find("Sea").transform.localPosition.y);
        Host.Frames(60);
        // After 60 s the ship is at x -20, and 8 s later it has turned to 180.
        Assert.Equal(-20f, ship.position.x, 1);
        Host.Frames(8);
        Assert.Equal(180f, ship.eulerAngles.y, 0);

        // A touch on the left half shows the joystick; a touch at x 1000 does not.
        TestGame.Run("touch 100 200");
        Assert.True(Shown("Joystick"));
        TestGame.Run("touch");
        Assert.False(Shown("Joystick"));
        TestGame.Run("touch 1000 200");
        Assert.False(Shown("Joystick"));
        TestGame.Run("touch");

        // The blood effect's clone exists only while showFxBlood is true.
        JBRoomLogic.mInstance.localCharacter.showFxBlood = true;
        Host.Frames(0.1f);
        Assert.NotNull(GameObject.Find("FX_Blood(Clone)"));
        JBRoomLogic.mInstance.localCharacter.showFxBlood = false;
        Host.Frames(0.1f);
        Assert.Null(GameObject.Find("FX_Blood(Clone)"));

        // The sprite for an item is named after the last segment of its image path. "Boat" has no
        // sprite.
        Assert.Equal("Images/Item/Pliers".Split('/').Last(), AtlasHelper.mInstance.GetSprite("Pliers").name);
        Assert.Null(AtlasHelper.mInstance.GetSprite("Boat"));
    }
}
