using System;
using System.Collections.Generic;
using System.Linq;
using ObveVo;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ActionTests
{
    // Frames (with a little real time for the network) until the condition holds.
    static void Until(Func<bool> done, float seconds = 20) => Assert.True(TestGame.Until(done, seconds));

    static RENetworkCharacter Me => JBRoomLogic.mInstance.localCharacter;
    static UIPropsBarDirector Bar => UIPropsBarDirector.mInstance;

    // This process creates the room, as its master, and starts the round; then it plays the given team.
    static void Round(string room, PunTeams.Team team, int players = 1, Action owned = null)
    {
        TestGame.Start("UINewLobby");
        Until(() => PhotonNetwork.connected);
        owned?.Invoke();
        TestGame.Run("type Canvas/RoomNameInput " + room, "click Canvas/CreateRoomBtn");
        Until(() => Application.loadedLevelName == "GameScene_1" && JBRoomLogic.mInstance != null && Me != null && JBLocalGlobalInfo.mInstance.networkPlayerList.Count == players, 40);
        if (players > 1) TestGame.Run("call UIGameManager.StartBtnPressed"); // dealing roles needs two players at least
        else JBNetworkGlobalInfo.mInstance.StartToPlay();
        Host.Frames(0.5f);
        if (Me.playerAttributes.team != team) Me.playerLogic.OnAllocatePlayerRole(null, new NetworkPlayerAttributes { team = team });
    }

    static string[] Join(string room, params string[] then) =>
        new[] { "wait 3", "type Canvas(First)/InputField(Name) Bob", "click Canvas(First)/Button(Create)", "click Canvas(MainMenu)/Button(MultiPlayer)",
            "wait 3", "type Canvas/RoomNameInput " + room, "click Canvas/JoinRoomBtn" }.Concat(then).ToArray();

    // Stands 1.5 m before the point (camera at its height), looking along +z, and attacks once as the attack button would.
    static string[] Aim(Vector3 at, REPlayerState state = REPlayerState.IdleAttack) => new[] { FormattableString.Invariant($"move LocalPlayer {at.x} {at.y - 0.8f} {at.z - 1.5f}"),
        "turn LocalPlayer 0", "call LocalPlayer:RENetworkCharacter.UpdatePlayerState " + state };
    const string Idle = "call LocalPlayer:RENetworkCharacter.UpdatePlayerState Idle";

    static void Hit(Vector3 at, REPlayerState state = REPlayerState.IdleAttack, float hold = 0.3f)
    {
        TestGame.Run(Aim(at, state));
        Host.Frames(hold); // the button held a moment: one check at once, the next after 0.4 s
        TestGame.Run(Idle);
    }

    static void Home() => TestGame.Run(FormattableString.Invariant($"move LocalPlayer {GameDataKit.bornPos[0].x} {GameDataKit.bornPos[0].y} {GameDataKit.bornPos[0].z}"));
    static Vector3 At(string path) => Host.Find(path).transform.position;
    static string Tip => UIGameManager.mInstance.tipNode.activeSelf ? UIGameManager.mInstance.tipText.text : null;

    // An item put from the bag into an empty, selected prop-bar slot: held.
    static int Hold(string tag, int num = 1)
    {
        int i = Array.FindIndex(Bar.propBarDataArray, d => d == null);
        TestGame.Run("toggle Canvas/UIPropsBarDirector/PropItem_" + (i + 1) + " on");
        Bar.UpdatePropBarByEquipBagItem(new ItemData { tag = tag, name = tag, num = num });
        Assert.Equal(tag, Me.playerAttributes.weapon);
        return i;
    }

    [Fact]
    public void HitAnotherPlayerDamagesItOnItsOwnersClient()
    {
        using var server = TestGame.StartServer();
        var bob = TestGame.StartPlayer(Join("hit", "wait 12", "move LocalPlayer 0 1 1.5", "wait 4", "show"));
        try
        {
            Round("hit", PunTeams.Team.spy, 2);
            Until(() => Object.FindObjectsOfType<RENetworkCharacter>().Any(c => c != Me && (c.transform.position - new Vector3(0, 1, 1.5f)).magnitude < 0.1f));
            // Dealt the cop, this player was made the spy above and Bob is the spy too: a spy is no task's target, so Bob
            // is dealt a robber then, which puts him at a cell's spot.
            var other = Object.FindObjectsOfType<RENetworkCharacter>().First(c => c != Me);
            if (other.playerAttributes.team == PunTeams.Team.spy)
            {
                JBRPC.mInstance.AllocatePlayerRole(GameDataKit.GetPlayerAttributes(PunTeams.Team.robber), other.photonView);
                Until(() => other.playerAttributes.team == PunTeams.Team.robber && GameDataKit.bornPos.Any(p => (other.transform.position - p).magnitude < 0.2f));
            }
            JBNetworkGlobalInfo.mInstance.ResetForNewTaskRound(); // no drawn task replaces the one set here before the hit
            var task = UITaskManager.mInstance; // a spy task "hit a robber" (3) or "hit the cop" (4) under way
            task.beingPerform = true;
            JBNetworkGlobalInfo.mInstance.taskIndex = other.playerAttributes.team == PunTeams.Team.cop ? 4 : 3;
            Hit(other.transform.position + new Vector3(0, 0.8f, 0)); // Bob's eye line
            Assert.StartsWith("Task finished!", Tip);
            string output = bob.StandardOutput.ReadToEnd();
            Assert.Contains("bloodValueImage: fill 0.", output); // the spy's 12 less the cop's 20 % defense, or a robber's 0 %, of 100 hp
        }
        finally { bob.Kill(true); }
    }

    [Fact]
    public void OpenAChestTakeAnItemAndCloseIt()
    {
        using var server = TestGame.StartServer();
        Round("chest", PunTeams.Team.robber);
        var data = JBNetworkGlobalInfo.mInstance.chestData;
        var chest = Object.FindObjectsOfType<ChestPrefab>().First();
        int index = data.chestViewIdList.IndexOf(chest.photonView.viewID);
        int before = GameDataKit.GetChestItemInfoListByIndex(data, index).Count;
        Hit(chest.transform.position);
        Assert.True(data.chestStatusList[index]);
        Assert.True(UIChestManager.mInstance.chestNode.activeSelf);
        var first = UIChestManager.mInstance.chestGrid.GetComponentsInChildren<ItemPrefab>().First();
        string name = first.itemData.name;
        UIChestManager.mInstance.ItemBtnPressed(first.gameObject);
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == name + " + " + first.itemData.num || t.text.StartsWith(name + " + "));
        TestGame.Run("click Canvas/UIChestManager/chestNode/CloseChestBtn");
        Host.Frames(0.2f);
        Assert.False(data.chestStatusList[index]);
        Assert.Equal(before - 1, GameDataKit.GetChestItemInfoListByIndex(data, index).Count);

        Me.playerAttributes.team = PunTeams.Team.cop; // a cop's hit does nothing
        Hit(chest.transform.position);
        Assert.False(data.chestStatusList[index]);
    }

    // The HUD's attack button, pressed and let go as a finger does: a swing opens the chest ahead; with bread held, one
    // bite a press held past one eating animation.
    [Fact]
    public void TheAttackButtonOpensAChestAndEatsHeldBread()
    {
        using var server = TestGame.StartServer();
        Round("press", PunTeams.Team.robber);
        var data = JBNetworkGlobalInfo.mInstance.chestData;
        var chest = Object.FindObjectsOfType<ChestPrefab>().First();
        int index = data.chestViewIdList.IndexOf(chest.photonView.viewID);
        Vector3 c = chest.transform.position;
        TestGame.Run(FormattableString.Invariant($"move LocalPlayer {c.x} {c.y + 0.5f} {c.z - 1.5f}"), "turn LocalPlayer 0", "wait 0.5", "press Canvas/AttackBtn");
        Assert.Equal(REPlayerState.IdleAttack, Me.m_PlayerState);
        Assert.True(data.chestStatusList[index]);
        TestGame.Run("press Canvas/AttackBtn off", "click Canvas/UIChestManager/chestNode/CloseChestBtn");
        Assert.Equal(REPlayerState.Idle, Me.m_PlayerState);

        int slot = Hold("Bread", 2);
        TestGame.Run("press Canvas/AttackBtn");
        Assert.Equal(REPlayerState.Eat, Me.m_PlayerState);
        Host.Frames(1.2f);
        TestGame.Run("press Canvas/AttackBtn off");
        Host.Frames(2);
        Assert.Equal(1, Bar.propBarDataArray[slot].num);
    }

    [Fact]
    public void DoorHandleIsFittedWithAHeldHandle()
    {
        using var server = TestGame.StartServer();
        Round("door", PunTeams.Team.robber);
        var handle = Host.Find("World/Doors/HandleIn_3").GetComponent<HandleItemManager>();
        Hit(handle.transform.position); // no handle held: nothing
        Assert.False(handle.handleActive);
        int slot = Hold("Handle", 2);
        Hit(handle.transform.position);
        Assert.True(handle.handleActive);
        Assert.Equal(1, Bar.propBarDataArray[slot].num);
        Hold("Handle"); // a second slot: its handle is held while the other slot's last one is used
        Hit(Host.Find("World/Doors/HandleIn_2").transform.position);
        Assert.Null(Bar.propBarDataArray[slot]);
        Assert.Equal("Handle", Me.playerAttributes.weapon);
    }

    [Fact]
    public void DiscardedItemLiesInTheWorldAndIsPickedUpByWalkingIntoIt()
    {
        using var server = TestGame.StartServer();
        Round("drop", PunTeams.Team.robber);
        Home();
        int slot = Hold("Bread", 3);
        Bar.PropBarItemPointUp(Bar.propItemObj[slot].GetComponent<UIPropBarItem>()); // dragged off the bar and released
        TestGame.Run("click Canvas/UIPropsBarDirector/discardTipNode/DiscardBtn");
        Until(() => Object.FindObjectsOfType<DropPropPrefab>().Any(d => d.itemInfo.tag == "Bread"));
        var drop = Object.FindObjectsOfType<DropPropPrefab>().First();
        Assert.Null(Bar.propBarDataArray[slot]);
        TestGame.Run("move LocalPlayer 0 1 500");
        Host.Frames(3);
        var p = drop.transform.position;
        TestGame.Run(FormattableString.Invariant($"move LocalPlayer {p.x} {p.y} {p.z}"));
        Until(() => drop == null, 5);
        Assert.Equal(3, UserdataController.GetBagItemNum("Bread")); // no Bread slot left on the bar: into the bag
    }

    [Fact]
    public void HungerScalesDamageAndSpeedAndPotionsWearOff()
    {
        using var server = TestGame.StartServer();
        Round("potion", PunTeams.Team.robber);
        var logic = Me.playerLogic;
        var a = Me.playerAttributes;
        int dmg = logic.initialDamage, spd = logic.initialSpeed, def = a.defense;
        logic.HungerValueReduce(40); // hunger 60 %: damage and speed lose half of the missing 40 %
        Assert.Equal(((int)(dmg * 0.8f), (int)(spd * 0.8f)), (Me.playerAttributes.damage, Me.playerAttributes.speed));
        logic.UsingRagePotion();
        logic.UsingSprintPotion();
        logic.AttributesAddition(); // as eating would: rage keeps its +20 speed
        Assert.Equal(((int)(dmg * 0.8f) + 30, (int)(spd * 0.8f) + 50, def + 20), (Me.playerAttributes.damage, Me.playerAttributes.speed, Me.playerAttributes.defense));
        Func<int, int> hungry = v => (int)(v - v * (1 - logic.hungerFactor) * 0.5f); // hunger keeps falling meanwhile
        Host.Frames(61);
        Assert.False(logic.isSprintActive);
        Assert.Equal(hungry(spd) + 20, Me.playerAttributes.speed);
        Assert.True(logic.isRageActive);
        Host.Frames(60);
        Assert.Equal((hungry(dmg), hungry(spd), Math.Max(def, 10)), (Me.playerAttributes.damage, Me.playerAttributes.speed, Me.playerAttributes.defense)); // defense floor 10
    }

    [Fact]
    public void DoorsAndChestLidsAreTheSameForALateJoiner()
    {
        using var server = TestGame.StartServer();
        Round("door2", PunTeams.Team.robber);
        var handle = Host.Find("World/Doors/HandleIn_3").GetComponent<HandleItemManager>();
        Hold("Handle");
        Hit(handle.transform.position); // fits the handle
        Hit(handle.transform.position); // opens the door
        Assert.True(handle.doorOpen && Host.Find("World/Doors/HandleOut_3").GetComponent<HandleItemManager>().doorOpen);
        Home(); // out of Bob's way
        var chest = Object.FindObjectsOfType<ChestPrefab>().First();
        var bob = TestGame.StartPlayer(Join("door2", new[] { "wait 6", "call World/Doors/HandleIn_3:HandleItemManager.doorOpen" }
            .Concat(Aim(handle.transform.position)).Concat(new[] { "wait 0.2", Idle }).Concat(Aim(chest.transform.position)).Concat(new[] { "wait 0.2", Idle, "wait 1" }).ToArray()));
        try
        {
            Until(() => !handle.doorOpen, 60); // Bob shut it
            Until(() => chest.chestLid.GetComponent<Animator>().GetBool("open")); // and opened the chest
            Assert.Contains("True", bob.StandardOutput.ReadToEnd());
        }
        finally { bob.Kill(true); }
    }

    [Fact]
    public void AnimalsSpawnTakeHitsDieAndDropMeat()
    {
        using var server = TestGame.StartServer();
        Round("ai", PunTeams.Team.robber);
        Host.Frames(10.5f);
        var ai = Object.FindObjectsOfType<NetWorkAIControl>().Single();
        Assert.Matches("^(Chicken|Pig)", ai.name);
        Me.transform.FindChild("MainCamera").localEulerAngles = new Vector3(45, 0, 0); // looking down at it
        var blood = ai.GetComponent<NetWorkAIProperty>();
        int full = blood.mBlood;
        Hit(ai.transform.position + new Vector3(0, 1.3f, 0));
        Assert.Equal(full - Me.playerAttributes.damage, blood.mBlood);
        Me.playerAttributes.damage = 500;
        Hit(ai.transform.position + new Vector3(0, 1.3f, 0));
        Until(() => ai == null, 5);
        Until(() => Object.FindObjectsOfType<DropPropPrefab>().Any(d => d.itemInfo.tag == "Meat"));
        JBNetworkGlobalInfo.mInstance.dayOrNightPastTime = JBNetworkGlobalInfo.nightStartTime + 1; // wolves at night
        Host.Frames(10);
        var wolf = Object.FindObjectsOfType<NetWorkAIControl>().Single();
        Assert.StartsWith("Wolf", wolf.name);
        TestGame.Run(FormattableString.Invariant($"move LocalPlayer {wolf.transform.position.x} 1 {wolf.transform.position.z + 8}"));
        Host.Frames(6);
        Assert.True(Me.playerAttributes.hp < 100); // it rushed and bit
        var seeker = wolf.GetComponent<NetWorkAISeeker>();
        wolf.mState = AIState.Idle; // calm again with the player beside it: a hit makes it charge
        Me.playerAttributes.damage = 10;
        Hit(wolf.transform.position + new Vector3(0, 1.3f, 0));
        Assert.Contains(wolf.mState, new[] { AIState.Rush, AIState.Attack });
        Assert.Equal(Me.gameObject, seeker.target);
        var prey = new GameObject("NetworkPlayer(Clone)"); // the player it chases leaves the room
        seeker.target = prey;
        Object.DestroyImmediate(prey);
        Host.Frames(0.2f);
        Assert.Equal(AIState.Idle, wolf.mState);
    }

    [Fact]
    public void EatingThroughTheAnimationRaisesHungerAndUsesOne()
    {
        using var server = TestGame.StartServer();
        Round("eat", PunTeams.Team.robber);
        Me.playerLogic.HungerValueReduce(50);
        int slot = Hold("Meat", 2);
        TestGame.Run("call LocalPlayer:RENetworkCharacter.UpdatePlayerState Eat");
        Host.Frames(1.1f);
        TestGame.Run(Idle);
        Assert.Equal(1, Bar.propBarDataArray[slot].num);
        Assert.InRange(Me.playerLogic.hungerFactor, 0.65f, 0.7f);
    }

    [Fact]
    public void RecoveryPotionFromTheWarehouseHealsAndIsRefusedWhileActive()
    {
        using var server = TestGame.StartServer();
        Round("ware", PunTeams.Team.robber, 1, () => UserdataController.SetWarehouseItemNum("Recovery Potion", 2));
        Func<string> use = () => { TestGame.Run("click Canvas/BagOpenBtn", "toggle Canvas/UIBagSystem/bagNode/Tabs/Toggle(Goods) on");
            UIBagSystem.mInstance.warehouseGrid.GetComponentsInChildren<ItemPrefab>().First(c => c.itemData?.tag == "Recovery Potion").btn.onClick.Invoke(); return Tip; };
        use();
        TestGame.Run("click Canvas/UIGameManager/generalTipNode/generalTipBtn");
        Assert.Equal(1, UserdataController.GetWarehouseItemNum("Recovery Potion"));
        Assert.True(UIGameManager.mInstance.recoveryPotionCdImage.gameObject.activeSelf);
        Me.playerAttributes.hp = 50;
        Host.Frames(4.05f);
        Assert.Equal(60, Me.playerAttributes.hp); // +5 every 2 s
        Assert.Equal("The Recovery Potion is active! Please use later!", use());
        Host.Frames(180);
        Assert.False(Me.playerLogic.isRecoveryActive);
    }

    // The attack button held for one bow draw shoots one arrow: the player it touches loses the bow's damage once.
    [Fact]
    public void AnArrowFromTheAttackButtonHurtsThePlayerItTouchesOnce()
    {
        using var server = TestGame.StartServer();
        var bob = TestGame.StartPlayer(Join("bow", "wait 12", "move LocalPlayer 0 1 1.5", "wait 30"));
        try
        {
            Round("bow", PunTeams.Team.cop, 2); // the cop's second slot holds a bow
            TestGame.Run("toggle Canvas/UIPropsBarDirector/PropItem_2 on");
            var other = Object.FindObjectsOfType<RENetworkCharacter>().First(c => c != Me);
            Until(() => (other.transform.position - new Vector3(0, 1, 1.5f)).magnitude < 0.1f);
            int hp = other.playerAttributes.hp;
            TestGame.Run("move LocalPlayer 0 1 -1.5", "turn LocalPlayer 0", "press Canvas/AttackBtn");
            Host.Frames(1); // the arrow leaves as the 0.8 s draw ends
            TestGame.Run("press Canvas/AttackBtn off");
            int once = hp - (int)(Me.playerAttributes.damage * (1 - other.playerAttributes.defense * 0.01f)); // damage falls with hunger
            Until(() => other.playerAttributes.hp < hp, 5);
            Assert.InRange(other.playerAttributes.hp, once, once + 1); // he gets 1 hp back every 2 s
            Assert.False(TestGame.Until(() => other.playerAttributes.hp < once, 1)); // no second touch
        }
        finally { bob.Kill(true); }
    }

    [Fact]
    public void PassageBookAndKeysForThePlaneAndOfficeDoors()
    {
        using var server = TestGame.StartServer();
        Round("keys", PunTeams.Team.robber);
        Hit(At("World/PassageBook"));
        Assert.Equal(GameDataKit.passageBookContent, Tip);
        Hit(At("World/PlaneDoor"));
        Assert.Equal("You need find the helicopter key first!", Tip);
        int slot = Hold("Helicopter Key");
        Hit(At("World/PlaneDoor"));
        Assert.True(JBNetworkGlobalInfo.mInstance.planeDoorOpen);
        Assert.Null(Bar.propBarDataArray[slot]);
        Hit(At("World/CopOfficeDoor"));
        Assert.Equal("You need get a cop office key first!", Tip);
        Hold("Office Key");
        Hit(At("World/CopOfficeDoor"));
        Assert.True(JBNetworkGlobalInfo.mInstance.copOfficeDoorOpen);
    }
}
