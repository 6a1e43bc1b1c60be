// Scene builder: "GameScene_1", the match: room logic and RPC view, HUD and menus, bag and prop bar, chat, messages,
// tasks, vote, chests UI, purchases and ads, day and night, effects, joystick, and the world's triggers and fixtures.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ObveVo;
using M = MatchRegistry;

public static class GameScene_1
{
    /// <summary>
    /// View id given to the JBRPC object; the prefab builders in this program pass 0.
    /// </summary>
    public const int RpcViewId = 1;
    /// <summary>
    /// Number of cell doors. It sets both the door loop, Door_1 to Door_29, and the width of the
    /// floor under them.
    /// </summary>
    public const int Doors = 29;

    /// <summary>
    /// Builds the match: the Network root first, then the joystick, the sun, the world and the
    /// canvas, with the room logic last. JBRoomLogic's object is switched on only after its
    /// global-info and chest templates are assigned, so its code has them from the start.
    /// </summary>
    public static void Build()
    {
        // Roots activate in this order: JBRPC.Start must run before JBRoomLogic.Start (the master's first RPC),
        // and the joystick objects must be active before JoystickHide.Awake finds them.
        GameObject net = M.Go("Network", null);
        JBRPC rpc = M.Go("JBRPC", net.transform, typeof(JBRPC)).GetComponent<JBRPC>();
        M.View(rpc.gameObject, RpcViewId);
        M.Go("JBNetworkKit", net.transform, typeof(JBNetworkKit));
        Host.Wire(M.Go("JBLocalGlobalInfo", net.transform, typeof(JBLocalGlobalInfo)).GetComponent<JBLocalGlobalInfo>());
        Host.Wire(M.Go("JBPaymentDirector", net.transform, typeof(JBPaymentDirector)).GetComponent<JBPaymentDirector>());
        M.Go("AdMobAdsController", net.transform, typeof(AdMobAdsController));
        M.Go("UnityADSDirector", net.transform, typeof(UnityADSDirector));
        // This object and the SkinManager below are made only when no instance exists yet, so a
        // kept one from an earlier scene is reused instead of doubled. Both are built without a
        // parent.
        if (EveryplayController.mInstance == null) M.Go("EveryplayController", null, typeof(EveryplayController)).SetActive(true);
        // The match's own (kept) skin manager, for the skin exchange: the home screen destroys its one before the lobby.
        if (SkinManager.mInstance == null) M.Go("SkinManager", null, typeof(SkinManager)).SetActive(true);
        UIAudioManager am = M.Go("UIAudioManager", net.transform, typeof(AudioSource), typeof(UIAudioManager)).GetComponent<UIAudioManager>();
        M.Link(am, false);
        // Wire fills only the audio manager's fields that are still empty.
        Host.Wire(am);
        // The Network root is switched on before the joystick, the world and the UI exist.
        net.SetActive(true);

        GameObject joy = M.Go("JoystickUI", null);
        // The knob on its background: its local position is the stick's push.
        GameObject back = M.Go("Backgrounds", joy.transform, typeof(Image));
        // Joystick is the knob, built as a child of Backgrounds.
        M.Go("Joystick", back.transform, typeof(Image));
        // The UI camera JoystickHide places the stick with (Camera.main).
        Camera ui = M.Go("UICamera", joy.transform, new Vector3(0, 0, -10), typeof(Camera)).GetComponent<Camera>();
        ui.tag = "MainCamera";
        // An orthographic camera placed 10 units back along z.
        ui.orthographic = true;
        joy.SetActive(true);

        // The sun is built without a parent and switched on at once.
        Light sun = M.Go("zhudengguang", null, typeof(Light)).GetComponent<Light>();
        sun.gameObject.SetActive(true);

        BuildWorld();
        BuildUI();

        JBRoomLogic room = M.Go("JBRoomLogic", null, typeof(JBRoomLogic)).GetComponent<JBRoomLogic>();
        room.globalInfoPreab = GlobalInfoPrefab.Build();
        room.chestPrefab1 = ChestPrefabs.Build("ChestPrefab1");
        room.chestPrefab2 = ChestPrefabs.Build("ChestPrefab2");
        room.gameObject.SetActive(true);
    }

    static void BuildWorld()
    {
        GameObject world = M.Go("World", null);
        Transform w = world.transform;
        // No map: a floor tile under every place the code puts a player or a chest, and a low ground below them all.
        M.Box("Ground", w, new Vector3(0, -20.5f, 0), new Vector3(4000, 1, 4000), null, false);
        var spots = new System.Collections.Generic.List<Vector3>();
        spots.AddRange(GameDataKit.bornPosStartRoom);
        spots.AddRange(GameDataKit.bornPos);
        spots.AddRange(GameDataKit.chestPrisonPos);
        spots.AddRange(GameDataKit.chestOtherPos);
        spots.AddRange(new[] { GameDataKit.copRoomPos, GameDataKit.copBornPos, GameDataKit.waitingBornPos, GameDataKit.chestGlovesPos, GameDataKit.chestHelicopterKeyPos });
        GameObject floors = M.Go("Floors", w);
        // Each tile is 8 by 8 and 1 unit thick, centred 1.5 below its spot, so its top lies 1
        // below the place where a player or chest is put.
        for (int i = 0; i < spots.Count; i++)
            M.Box("Floor_" + i, floors.transform, spots[i] - new Vector3(0, 1.5f, 0), new Vector3(8, 1, 8), null, false);
        // and under the row of cell doors, the row of fixtures and the animals' field, where a player stands to hit them.
        M.Box("Floor_Doors", floors.transform, new Vector3(2 * Doors + 2, -0.8f, 30), new Vector3(4 * Doors + 8, 1, 8), null, false);
        // Fixtures sit at x -60, from z -40 down to -112 in steps of 8; this tile spans z -118 to
        // -34.
        M.Box("Floor_Fixtures", floors.transform, new Vector3(-60, -1.3f, -76), new Vector3(8, 1, 84), null, false);
        // Spans x 190 to 310 and z 170 to 230, around the six spawn points at x 215 to 290, z 200.
        M.Box("Floor_Animals", floors.transform, new Vector3(250, -0.5f, 200), new Vector3(120, 1, 60), null, false);
        // the prison's ground between its cells and chests, and the ground under the task zones, the ladders, the
        // passages' row and their destinations.
        M.Box("Floor_Prison", floors.transform, new Vector3(0, -0.5f, 0), new Vector3(44, 1, 52), null, false);
        // The task zones are centred at x -100, -130, -160 and -190 and are 10 wide; this tile
        // spans x -200 to -90 at z 100.
        M.Box("Floor_Tasks", floors.transform, new Vector3(-145, -0.5f, 100), new Vector3(110, 1, 12), null, false);
        // The ladders stand at x 70 and 80, z 60; this tile spans x 63 to 87.
        M.Box("Floor_Ladders", floors.transform, new Vector3(75, -0.5f, 60), new Vector3(24, 1, 6), null, false);
        // Spans x -285 to -135 and z -155 to -115. That covers the triggers at z -150, from x -150
        // to -270, and the two passage destinations at z -120.
        M.Box("Floor_Passages", floors.transform, new Vector3(-210, -0.5f, -135), new Vector3(150, 1, 40), null, false);
        // Spans x 290 to 350 at z -300, under the three wild-outside points at x 300, 320 and 340.
        M.Box("Floor_Outside", floors.transform, new Vector3(320, -0.5f, -300), new Vector3(60, 1, 8), null, false);
        // Spans x 16 to 30 at z 40, under the two come-back points at x 20 and 26.
        M.Box("Floor_BackRoom", floors.transform, new Vector3(23, -0.5f, 40), new Vector3(14, 1, 8), null, false);

        EnviromentState env = M.Go("EnviromentState", w, typeof(EnviromentState)).GetComponent<EnviromentState>();
        // The cast gives null when the resource is missing or is not a Material.
        env.skyBox = Resources.Load("Materials/Skybox", typeof(Material)) as Material;
        env.sunFlarePrefab = MatchUIPrefabs.Blank("SunFlare");
        FXManager fx = M.Go("FXManager", w, typeof(FXManager)).GetComponent<FXManager>();
        fx.FX_bloodObj = MatchUIPrefabs.Blank("FX_Blood");
        fx.FX_dustObj = MatchUIPrefabs.Blank("FX_Dust");
        fx.FX_potionRageObj = MatchUIPrefabs.Blank("FX_PotionRage");
        fx.FX_potionRecoveryObj = MatchUIPrefabs.Blank("FX_PotionRecovery");

        // Spy task zones (JBPlayerLogic.OnTriggerEnter/Exit match these names).
        string[] tasks = { "task_library", "task_restaurant", "task_bathroom", "task_playground" };
        // Zone i is centred at x -100 - 30i, a 10 by 4 by 10 box passed true like the other
        // trigger boxes here.
        for (int i = 0; i < tasks.Length; i++) M.Box(tasks[i], w, new Vector3(-100 - 30 * i, 1, 100), new Vector3(10, 4, 10), null, true);

        // Cell doors: a handle on each side ("HandleIn_N"/"HandleOut_N", tag DoorHandle) drives one door.
        GameObject doors = M.Go("Doors", w);
        for (int n = 1; n <= Doors; n++)
        {
            GameObject door = M.Go("Door_" + n, doors.transform);
            // Door n sits at x = 4n, z 30: Door_1 at 4 and Door_29 at 116.
            door.transform.localPosition = new Vector3(4 * n, 1, 30);
            foreach (string side in new[] { "HandleIn_", "HandleOut_" })
            {
                // Both handles of a door sit at x = 4n+1, the inner one at z 29.5 and the outer
                // one at 30.5, and both are given the same door object.
                GameObject h = M.Box(side + n, doors.transform, new Vector3(4 * n + 1, 1.5f, side == "HandleIn_" ? 29.5f : 30.5f), new Vector3(0.5f, 0.5f, 0.5f), "DoorHandle", false, typeof(HandleItemManager));
                HandleItemManager hm = h.GetComponent<HandleItemManager>();
                hm.door = door;
                // Each handle has its own Animator child.
                hm.handle = M.Go("Handle", h.transform, typeof(Animator));
                M.Off(hm.handle);
            }
        }

        // Ladders ("Ladder" triggers with Ladder's bottom and top).
        for (int i = 1; i <= 2; i++)
        {
            // Ladder i stands at x = 60 + 10i (70 and 80), 6 units tall and centred at y 3, so it
            // spans y 0 to 6. Its bottom and top markers at local -3 and +3 sit at its two ends.
            GameObject l = M.Box("Ladder_" + i, w, new Vector3(60 + 10 * i, 3, 60), new Vector3(1, 6, 1), "Ladder", true, typeof(MeshRenderer), typeof(Ladder));
            Ladder ladder = l.GetComponent<Ladder>();
            ladder.ladderBottom = M.Go("ladderBottom", l.transform, new Vector3(0, -3, 0));
            ladder.ladderTop = M.Go("ladderTop", l.transform, new Vector3(0, 3, 0));
        }

        // Fixtures the attack raycast acts on, by tag.
        string[] tags = { "SetUpLadder", "SetUpLadder2", "BoatSails", "BoatRudder", "SewerEntry", "WirePart", "PassageBook", "PlaneDoor", "CopOfficeDoor", "SeaNpc" };
        // Tag i is placed at z = -40 - 8i, so SetUpLadder is at -40 and SeaNpc at -112. Each box
        // carries its tag and is passed false, unlike the trigger boxes.
        for (int i = 0; i < tags.Length; i++) M.Box(tags[i], w, new Vector3(-60, 1, -40 - 8 * i), new Vector3(2, 2, 2), tags[i], false);

        // Secret passages, NPCs, the boat, the cop control room: triggers for the local player.
        M.Box("PassageInBathRoom", w, new Vector3(-150, 1, -150), new Vector3(3, 3, 3), null, true, typeof(PassageInBathRoom));
        M.Box("PassageToOutside", w, new Vector3(-160, 1, -150), new Vector3(3, 3, 3), null, true, typeof(PassageToOutside));
        M.Box("SecretPassageBackToJail", w, new Vector3(-170, 1, -150), new Vector3(3, 3, 3), null, true, typeof(SecretPassageBackToJail));
        M.Box("BackToSubwayEntrance", w, new Vector3(-180, 1, -150), new Vector3(3, 3, 3), null, true, typeof(BackToSubwayEntrance));
        // The two NPCs get NPCIndex 1 and 2, at x -210 and -220.
        for (int i = 1; i <= 2; i++)
            M.Box("NPC_" + i, w, new Vector3(-200 - 10 * i, 1, -150), new Vector3(4, 3, 4), null, true, typeof(NPCLogic)).GetComponent<NPCLogic>().NPCIndex = i;
        M.Box("FishBoat", w, new Vector3(-250, 1, -150), new Vector3(6, 3, 10), null, true, typeof(FishBoatLogic));
        M.Box("CopControllerRoom", w, new Vector3(-270, 1, -150), new Vector3(4, 3, 4), null, true, typeof(CopControllerRoomLogic));

        // Animal spawn points: NetWorkAIGenerate picks a random child.
        GameObject ai = M.Go("AIPositions", w, typeof(NetWorkAIGenerate));
        // Six points at x 215, 230, ... 290, z 200 and height 0.5.
        for (int i = 1; i <= 6; i++) M.Go("AIPoint_" + i, ai.transform, new Vector3(200 + 15 * i, 0.5f, 200));
        // AIPositions is the generator's own transform, so the points it chooses from are exactly
        // these six children.
        ai.GetComponent<NetWorkAIGenerate>().AIPositions = ai.transform;

        // The passages' destinations and the fixtures shown from the shared flags.
        SecretPassageDirector sp = M.Go("SecretPassageDirector", w, typeof(SecretPassageDirector)).GetComponent<SecretPassageDirector>();
        sp.secretPassageInBathRoomPos = M.Go("secretPassageInBathRoomPos", w, new Vector3(-150, 1, -120)).transform;
        sp.subwayEntrancePos = M.Go("subwayEntrancePos", w, new Vector3(-180, 1, -120)).transform;
        // The arrays are sized and filled here by hand, because Wire never fills arrays.
        sp.wildOutsidePos = new Transform[3];
        for (int i = 0; i < 3; i++) sp.wildOutsidePos[i] = M.Go("wildOutsidePos_" + (i + 1), w, new Vector3(300 + 20 * i, 1, -300)).transform;
        sp.secretPassageComeBackRoomPos = new Transform[2];
        for (int i = 0; i < 2; i++) sp.secretPassageComeBackRoomPos[i] = M.Go("secretPassageComeBackRoomPos_" + (i + 1), w, new Vector3(20 + 6 * i, 1, 40)).transform;
        sp.npcDialogs = new GameObject[2];
        // The names end in "Dialog", so show lists them as open panels while they are active.
        for (int i = 0; i < 2; i++) M.Off(sp.npcDialogs[i] = M.Go("NPC" + (i + 1) + "Dialog", w));
        // One node is made for each CopControllerRoom name, with "Node" added so that show lists
        // it as a panel; the array follows the enum's declared order.
        string[] rooms = Enum.GetNames(typeof(CopControllerRoom));
        sp.copControllerRoomNodes = new GameObject[rooms.Length];
        for (int i = 0; i < rooms.Length; i++) M.Off(sp.copControllerRoomNodes[i] = M.Go(rooms[i] + "Node", w));
        // The fixtures, named so that show lists them while they stand.
        foreach (string f in new[] { "subwayEntranceObtacle", "wireMess", "planeDoor", "copOfficeDoor", "ladder", "ladder2", "sails", "rudder" })
            typeof(SecretPassageDirector).GetField(f).SetValue(sp, M.Go(f + "Obj", sp.transform));

        M.Go("Water", w, typeof(MeshRenderer), typeof(ScrollUV));
        M.Go("Sea", w, typeof(MeshRenderer), typeof(ScrollWave));
        M.Go("Ship", w, new Vector3(100, -1, -400), typeof(testween));
        AtlasHelper atlas = M.Go("AtlasHelper", w, typeof(AtlasHelper)).GetComponent<AtlasHelper>();
        // Five sprites are loaded by name from Images/Item in this order, and a missing one leaves
        // null in its place.
        atlas.sprites = Array.ConvertAll(new[] { "Spade", "Pliers", "Ladder", "Sails", "Rudder" }, n => Resources.Load<Sprite>("Images/Item/" + n));
        world.SetActive(true);
    }

    /// <summary>
    /// Builds every match manager under one Canvas root, which stays off until all of them are in
    /// place and is switched on at the end.
    /// </summary>
    static void BuildUI()
    {
        GameObject canvas = M.Go("Canvas", null);
        Transform c = canvas.transform;

        // HUD, tips, game over.
        UIGameManager gm = M.Go("UIGameManager", c, typeof(UIGameManager)).GetComponent<UIGameManager>();
        gm.prizeItemPrefab = MatchUIPrefabs.PrizeCell();
        M.Nest(gm, "dieCountdownTextBg", "dieCountdownText");
        M.Nest(gm, "remainTimeObj", "remainTimeText");
        M.Nest(gm, "spyLogoObj", "spyNameText");
        M.Nest(gm, "tipNode", "tipText");
        M.Nest(gm, "generalTipNode", "generalTipText", "generalTipBtn", "generalTipBtnText");
        M.Nest(gm, "generalOKSelfDefineTipNode", "generalOKSelfDefineTipText", "generalOKSelfDefineTipBtn");
        M.Nest(gm, "disconnectTipNode", "disconnectTipText");
        M.Nest(gm, "gameOverNode", "gameoverReasonText", "winNode", "loseNode");
        M.Nest(gm, "sprintPotionCdImage", "sprintPotionCdImageFg");
        M.Nest(gm, "ragePotionCdImage", "ragePotionCdImageFg");
        M.Nest(gm, "recoveryPotionCdImage", "recoveryPotionCdImageFg");
        M.Nest(gm, "actionHideNode", "actionNode");
        M.Nest(gm, "copSpyCardTipButtonNode");
        M.Nest(gm, "everyplayToggleObj");
        gm.everyplayToggleObj.AddComponent<Toggle>();
        // The handler goes through the static instance rather than through gm directly.
        M.Hook(gm.everyplayToggleObj.GetComponent<Toggle>(), null, false, t => UIGameManager.mInstance.EveryplayToggleValueChanged());
        // Wire runs after the Nest calls, so the fields they set are skipped and only the rest get
        // fresh children, startBtn and transmitBtn among them. Their listeners can be added only
        // once Wire has made them.
        Host.Wire(gm);
        gm.startBtn.onClick.AddListener(gm.StartBtnPressed);
        gm.transmitBtn.onClick.AddListener(gm.OnTransmitBtnPressed);
        M.Btn("TipOkBtn", gm.tipNode.transform, gm.TipOkBtnPressed);
        M.Btn("CloseGeneralTipBtn", gm.generalTipNode.transform, gm.CloseGeneralTipNode);
        M.Btn("DisconnectTipOkBtn", gm.disconnectTipNode.transform, gm.DisconnectTipOkBtnPressed);
        M.Btn("QuitBtn", gm.gameOverNode.transform, gm.QuitBtnPressed);
        M.Btn("RestartBtn", gm.gameOverNode.transform, gm.RestartBtnPressed);
        M.Btn("CopTipBtn", gm.copSpyCardTipButtonNode.transform, gm.CopTipBtnPressed);
        M.Btn("SpyTipBtn", gm.copSpyCardTipButtonNode.transform, gm.SpyTipBtnPressed);
        M.Tog("ActionToggle", c, null, false, gm.ActionNodeToggleValueChanged);
        // The press command drives this trigger's PointerDown and PointerUp entries.
        EventTrigger attack = M.Go("AttackBtn", c, typeof(Image), typeof(EventTrigger)).GetComponent<EventTrigger>();
        // Each entry ignores the event data and calls gm's method for its own event type.
        foreach (var (type, call) in new (EventTriggerType, UnityEngine.Events.UnityAction)[] { (EventTriggerType.PointerDown, gm.AttackBtnDown), (EventTriggerType.PointerUp, gm.AttackBtnUp) })
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(data => call());
            attack.triggers.Add(entry);
        }
        for (int i = 1; i <= 6; i++)
        {
            // Six action buttons under actionNode. b is declared inside the loop, so each listener
            // passes its own button.
            Button b = M.Btn("ActionBtn_" + i, gm.actionNode.transform, null);
            b.onClick.AddListener(() => UIGameManager.mInstance.ActionBtnPressed(b));
        }
        M.Off(gm.dieCountdownTextBg.gameObject, gm.remainTimeObj, gm.spyLogoObj, gm.startBtn.gameObject, gm.tipNode, gm.generalTipNode,
            gm.generalOKSelfDefineTipNode, gm.disconnectTipNode, gm.gameOverNode, gm.winNode, gm.loseNode, gm.damageScreenLogo,
            gm.sprintPotionCdImage.gameObject, gm.ragePotionCdImage.gameObject, gm.recoveryPotionCdImage.gameObject, gm.actionHideNode, gm.everyplayText.gameObject);

        BuildPause(c);
        BuildChat(c);
        BuildMessages(c);
        // Wire returns the manager, so its taskContentText child can be reached in the same
        // expression.
        M.Off(Host.Wire(M.Go("UITaskManager", c, typeof(UITaskManager)).GetComponent<UITaskManager>()).taskContentText.gameObject);
        BuildVote(c);
        BuildChest(c);
        BuildPropBar(c, gm);
        BuildBag(c);
        BuildPurchase(c);

        UIUnityAdsInGame ads = M.Go("UIUnityAdsInGame", c, typeof(UIUnityAdsInGame)).GetComponent<UIUnityAdsInGame>();
        // The ads button is made and assigned here rather than by Wire.
        ads.adsBtn = M.Btn("adsBtn", ads.transform, ads.AdsBtnPressed).gameObject;
        M.Go("UIVideoManager", c, typeof(UIVideoManager));
        // JoystickHide is created only after JoystickUI was switched on in Build.
        M.Go("JoystickHide", c, typeof(JoystickHide));
        canvas.SetActive(true);
    }

    static void BuildPause(Transform c)
    {
        UIPauseDirector pd = M.Go("UIPauseDirector", c, typeof(UIPauseDirector)).GetComponent<UIPauseDirector>();
        M.Nest(pd, "pauseNode", "lobbyNode", "settingNode");
        M.Nest(pd, "lobbyNode", "roomNameText", "roomPlayerNumText", "copNameText", "robberNameText", "spyNameText");
        M.Nest(pd, "settingNode", "settingMusicToggle", "settingSoundToggle", "settingFaceCamToggle");
        // Wire runs after the Nest calls, and after it the three setting toggles exist and can be
        // hooked.
        Host.Wire(pd);
        M.Hook(pd.settingMusicToggle, null, false, pd.SettingMusicChanged);
        M.Hook(pd.settingSoundToggle, null, false, pd.SettingSoundFxChanged);
        M.Hook(pd.settingFaceCamToggle, null, false, pd.SettingEveryplayCamChanged);
        M.Tog("ViewToggle", pd.settingNode.transform, null, false, pd.SettingViewChanged);
        M.Btn("PauseBtn", c, pd.PauseBtnPressed);
        M.Btn("QuitBtn", pd.pauseNode.transform, pd.QuitBtnPressed);
        M.Btn("BackBtn", pd.pauseNode.transform, pd.BackBtnPressed);
        ToggleGroup menu = M.Go("Menu", pd.pauseNode.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // The Lobby tab starts on. Both tabs share one group, so switching to Setting turns Lobby
        // off.
        M.Tog("Toggle(Lobby)", menu.transform, menu, true, pd.MenuToggleValueChanged);
        M.Tog("Toggle(Setting)", menu.transform, menu, false, pd.MenuToggleValueChanged);
        M.Off(pd.pauseNode, pd.settingNode);
    }

    static void BuildChat(Transform c)
    {
        UIChatManager cm = M.Go("UIChatManager", c, typeof(UIChatManager)).GetComponent<UIChatManager>();
        M.Nest(cm, "chatNode", "chatTeamNode", "sendBtn");
        Transform team = cm.chatTeamNode.transform;
        // All three team toggles share this group, and All starts selected.
        ToggleGroup tg = team.gameObject.AddComponent<ToggleGroup>();
        cm.allToggle = M.Tog("Toggle_All", team, tg, true, cm.TeamToggleValueChanged).gameObject;
        cm.copToggle = M.Tog("Toggle_Cop", team, tg, false, cm.TeamToggleValueChanged).gameObject;
        cm.spyToggle = M.Tog("Toggle_Spy", team, tg, false, cm.TeamToggleValueChanged).gameObject;
        InputField input = M.Go("ChatInput", cm.chatNode.transform, typeof(InputField)).GetComponent<InputField>();
        M.Nest(cm, "phraseNode");
        // phraseNode is moved from the manager's own object to under chatTeamNode.
        cm.phraseNode.transform.SetParent(team);
        // Four phrase slots, each with a button and its Text, an input and an edit toggle. The
        // arrays are filled here because Wire skips arrays.
        cm.phraseBtnObj = new GameObject[4];
        cm.phraseInputObj = new GameObject[4];
        cm.phraseText = new Text[4];
        cm.editToggle = new Toggle[4];
        for (int i = 0; i < 4; i++)
        {
            Button b = M.Btn("PhraseBtn_" + i, cm.phraseNode.transform, null);
            // Each listener passes its own button b to the static instance.
            b.onClick.AddListener(() => UIChatManager.mInstance.PhraseBtnPressed(b));
            cm.phraseBtnObj[i] = b.gameObject;
            cm.phraseText[i] = M.Txt("Text", b.transform);
            cm.phraseInputObj[i] = M.Go("PhraseInput_" + i, cm.phraseNode.transform, typeof(InputField));
            cm.editToggle[i] = M.Tog("EditToggle_" + i, cm.phraseNode.transform, null, false, cm.EditToggleValueChanged);
            M.Off(cm.phraseInputObj[i]);
        }
        Host.Wire(cm);
        // The send button passes ChatInput, the InputField made above, which no field of cm holds.
        cm.sendBtn.onClick.AddListener(() => UIChatManager.mInstance.SendBtnPressed(input));
        M.Btn("ChatBtn", c, cm.OpenChatNode);
        M.Btn("CloseChatBtn", cm.chatNode.transform, cm.CloseChatNode);
        M.Tog("PhraseToggle", cm.chatNode.transform, null, false, cm.OpenPhraseNodeToggleValueChanged);
        M.Off(cm.chatNode, cm.phraseNode);
    }

    static void BuildMessages(Transform c)
    {
        UIMessageManager mm = M.Go("UIMessageManager", c, typeof(UIMessageManager)).GetComponent<UIMessageManager>();
        mm.popMsgPrefab = MatchUIPrefabs.PopMsg();
        Host.Wire(mm);
    }

    static void BuildVote(Transform c)
    {
        UIVoteManager vm = M.Go("UIVoteManager", c, typeof(UIVoteManager)).GetComponent<UIVoteManager>();
        M.Nest(vm, "voteBtn", "voteFrontImage");
        M.Nest(vm, "seekVoteNode", "seekVoteText", "progressImage");
        M.Nest(vm, "voteSelectNode", "progressImage2");
        ToggleGroup tg = vm.voteSelectNode.AddComponent<ToggleGroup>();
        // Eight vote toggles in one group, each with a Label text child.
        vm.voteToggle = new Toggle[8];
        vm.nameText = new Text[8];
        for (int i = 0; i < 8; i++)
        {
            vm.voteToggle[i] = M.Tog("VoteToggle_" + (i + 1), vm.voteSelectNode.transform, tg, false, vm.VoteToggleValueChanged);
            vm.nameText[i] = M.Txt("Label", vm.voteToggle[i].transform);
        }
        Host.Wire(vm);
        vm.voteBtn.onClick.AddListener(vm.VoteBtnPressed);
        M.Btn("YesBtn", vm.seekVoteNode.transform, vm.YesBtnPressed);
        M.Btn("NoBtn", vm.seekVoteNode.transform, vm.NoBtnPressed);
        M.Btn("SubmitBtn", vm.voteSelectNode.transform, vm.SubmitBtnPressed);
        M.Off(vm.voteBtn.gameObject, vm.seekVoteNode, vm.voteSelectNode);
    }

    static void BuildChest(Transform c)
    {
        UIChestManager cm = M.Go("UIChestManager", c, typeof(UIChestManager)).GetComponent<UIChestManager>();
        cm.itemPrefab = MatchUIPrefabs.ItemCell();
        M.Nest(cm, "chestNode", "chestGrid");
        Host.Wire(cm);
        M.Btn("CloseChestBtn", cm.chestNode.transform, cm.OnCloseChestBtnPressed);
        M.Off(cm.chestNode);
    }

    static void BuildPropBar(Transform c, UIGameManager gm)
    {
        UIPropsBarDirector pb = M.Go("UIPropsBarDirector", c, typeof(UIPropsBarDirector), typeof(ToggleGroup)).GetComponent<UIPropsBarDirector>();
        // The game manager's propBarNode is the prop bar's own object.
        gm.propBarNode = pb.gameObject;
        ToggleGroup tg = pb.GetComponent<ToggleGroup>();
        // Lets the selected prop be switched off, leaving no toggle in the group on.
        tg.allowSwitchOff = true;
        pb.propItemObj = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            Toggle t = M.Tog("PropItem_" + (i + 1), pb.transform, tg, false, null);
            UIPropBarItem item = t.gameObject.AddComponent<UIPropBarItem>();
            // Items get indexes 0 to 4, matching their place in propItemObj.
            item.index = i;
            // Each item is wired before its toggle is hooked to the prop bar.
            Host.Wire(item);
            M.Hook(t, null, false, pb.PropBarToggleValueChanged);
            pb.propItemObj[i] = t.gameObject;
        }
        M.Nest(pb, "discardTipNode", "discardNumText", "discardContentText");
        Host.Wire(pb);
        Transform d = pb.discardTipNode.transform;
        M.Btn("DiscardBtn", d, pb.DiscardBtnPressed);
        M.Btn("CloseDiscardBtn", d, pb.CloseDiscardTipNode);
        M.Btn("AddNumBtn", d, pb.AddNumToDiscardBtnPressed);
        M.Btn("SubNumBtn", d, pb.SubNumToDiscardBtnPressed);
        M.Off(pb.discardTipNode);
    }

    static void BuildBag(Transform c)
    {
        UIBagSystem bag = M.Go("UIBagSystem", c, typeof(UIBagSystem)).GetComponent<UIBagSystem>();
        bag.itemPrefab = MatchUIPrefabs.ItemCell();
        bag.cardUseItemPrefab = MatchUIPrefabs.CardUseCell();
        M.Nest(bag, "bagNode", "equipNode", "goodsNode", "synthesizeNode", "cardUseNode", "mapThumbnailTipNode");
        Transform bn = bag.bagNode.transform;
        M.Btn("BagOpenBtn", c, bag.OnBagOpenBtnPressed);
        M.Btn("BagCloseBtn", bn, bag.OnBagCloseBtnPressed);

        ToggleGroup tabs = M.Go("Tabs", bn, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        M.Tog("Toggle(Equip)", tabs.transform, tabs, true, bag.OnTabToggleValueChanged);
        M.Tog("Toggle(Goods)", tabs.transform, tabs, false, bag.OnTabToggleValueChanged);
        bag.synthesizeToggle = M.Tog("Toggle(Synthesize)", tabs.transform, tabs, false, bag.OnTabToggleValueChanged);

        // Equip page: gear tabs, scroll views with grids, rank toggles, buttons, the bag's character.
        Transform en = bag.equipNode.transform;
        ToggleGroup gear = M.Go("GearTabs", en, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        string[] kinds = { "Weapon", "Armor", "Cape", "Pet" };
        for (int i = 0; i < 4; i++)
        {
            // Only the Weapon tab (i = 0) starts on.
            M.Tog("Toggle(" + kinds[i] + ")", gear.transform, gear, i == 0, bag.OnEquipTabToggleValueChanged);
            string k = kinds[i].ToLower();
            // The views are named weaponScrollView, armorScrollView, capeScrollView and
            // petScrollView, each holding the grid of the same kind.
            GameObject view = M.Nest(bag, k + "ScrollView", k + "Grid");
            view.transform.SetParent(en);
            // Every view except the weapon one is passed to Off, matching the tab that starts on.
            if (i > 0) M.Off(view);
        }
        M.Nest(bag, "handbookRankToggleNode");
        bag.handbookRankToggleNode.transform.SetParent(en);
        ToggleGroup ranks = bag.handbookRankToggleNode.AddComponent<ToggleGroup>();
        bag.handbookRankToggle = new Toggle[4];
        bag.handbookRankLogo = new Image[4];
        bag.handbookRankEquipLogo = new Image[4];
        bag.handbookRankTitle = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            Toggle t = M.Tog("RankToggle_" + (i + 1), ranks.transform, ranks, false, bag.HandbookRankToggleValueChanged);
            bag.handbookRankToggle[i] = t;
            bag.handbookRankLogo[i] = M.Go("Logo", t.transform, typeof(Image)).GetComponent<Image>();
            bag.handbookRankEquipLogo[i] = M.Go("EquipLogo", t.transform, typeof(Image)).GetComponent<Image>();
            bag.handbookRankTitle[i] = M.Txt("Title", t.transform);
        }
        M.Nest(bag, "pieceInstructionText");
        M.Nest(bag, "enableBtn");
        M.Nest(bag, "equipBtn");
        M.Nest(bag, "upgradeBtn");
        // Each name must be a public field of UIBagSystem holding a Component; the field's object
        // is moved under the equip page.
        foreach (string f in new[] { "pieceInstructionText", "enableBtn", "equipBtn", "upgradeBtn" })
            ((Component)typeof(UIBagSystem).GetField(f).GetValue(bag)).transform.SetParent(en);
        M.Btn("RecoverBtn", en, bag.RecoverBtnPressed);
        M.Btn("SmeltBtn", en, bag.OnSmeltBtnPressed);
        // The bag's 3D character is awake while the bag is shut (role dealing refreshes it).
        CharacterManagerInBag cmb = M.Go("CharacterManagerInBag", c, typeof(CharacterManagerInBag)).GetComponent<CharacterManagerInBag>();
        // The bag's character carries its own REPlayerRenderer, with a Weapon item renderer under
        // it.
        cmb.pRenderer = M.Go("Character", cmb.transform, typeof(REPlayerRenderer)).GetComponent<REPlayerRenderer>();
        cmb.iRenderer = M.Go("Weapon", cmb.pRenderer.transform, typeof(REItemRenderer)).GetComponent<REItemRenderer>();
        cmb.iRenderer.itemObj = cmb.iRenderer.transform;

        // Goods page.
        Transform gn = bag.goodsNode.transform;
        M.Nest(bag, "goodsInstructionText");
        bag.goodsInstructionText.transform.SetParent(gn);
        M.Nest(bag, "bagGrid");
        M.Nest(bag, "warehouseGrid");
        bag.bagGrid.transform.SetParent(gn);
        bag.warehouseGrid.transform.SetParent(gn);

        // Synthesize page: source tabs, slots "SynItem_1".."_4", result and button.
        Transform sn = bag.synthesizeNode.transform;
        ToggleGroup src = M.Go("SyntheTabs", sn, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        M.Tog("Toggle(SyntheGoods)", src.transform, src, true, bag.OnSynthesizeTabToggleValueChanged);
        bag.syntheHandbookToggle = M.Tog("Toggle(SyntheHandbook)", src.transform, src, false, bag.OnSynthesizeTabToggleValueChanged);
        M.Nest(bag, "syntheBagScrollView", "syntheBagGrid", "syntheWarehouseGrid");
        M.Nest(bag, "handbookScrollView", "handbookGrid");
        bag.syntheBagScrollView.transform.SetParent(sn);
        bag.handbookScrollView.transform.SetParent(sn);
        M.Off(bag.handbookScrollView);
        ToggleGroup slots = M.Go("SynSlots", sn, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // Lets every synthesis slot be off at once.
        slots.allowSwitchOff = true;
        bag.synItemToggleArray = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Toggle t = M.Tog("SynItem_" + (i + 1), slots.transform, slots, false, null);
            Host.Wire(t.gameObject.AddComponent<SynthesizeItemPrefab>());
            M.Hook(t, null, false, bag.SynthesizeItemToggleValueChanged);
            bag.synItemToggleArray[i] = t.gameObject;
        }
        M.Nest(bag, "resultImage", "resultNameText");
        bag.resultImage.transform.SetParent(sn);
        M.Nest(bag, "synthesizeBtn");
        bag.synthesizeBtn.transform.SetParent(sn);

        // Card-use dialog and map tip.
        M.Nest(bag, "cardUseNode", "cardUseGrid", "cardUseText");
        bag.cardUseToggleGroup = bag.cardUseGrid.AddComponent<ToggleGroup>();
        M.Btn("CardUseBtn", bag.cardUseNode.transform, bag.CardUseBtnPressed);
        M.Btn("CloseCardUseNodeBtn", bag.cardUseNode.transform, bag.CloseCardUseNodeBtnPressed);
        M.Btn("CloseMapBtn", bag.mapThumbnailTipNode.transform, bag.CloseMapThumbnailTipNode);

        // Wire runs only after all the Nest calls, so only fields still empty gain children.
        // enableBtn and the other three buttons were nested above, so their listeners can follow
        // at once.
        Host.Wire(bag);
        bag.enableBtn.onClick.AddListener(bag.OnEnableBtnPressed);
        bag.equipBtn.onClick.AddListener(bag.EquipBtnPressed);
        bag.upgradeBtn.onClick.AddListener(bag.OnUpgradeBtnPressed);
        bag.synthesizeBtn.onClick.AddListener(bag.SynthesizeBtnPressed);
        M.Off(bag.bagNode, bag.goodsNode, bag.synthesizeNode, bag.cardUseNode, bag.mapThumbnailTipNode, bag.handbookRankToggleNode);
    }

    static void BuildPurchase(Transform c)
    {
        UIQuickPurchaseManager qp = M.Go("UIQuickPurchaseManager", c, typeof(UIQuickPurchaseManager)).GetComponent<UIQuickPurchaseManager>();
        GameObject master = M.Nest(qp, "quickPuchaseMasterNode", "nameTextMaster", "priceTextMaster", "logoImageMaster", "tipTextMaster");
        GameObject gem = M.Nest(qp, "quickPuchaseGemNode", "nameTextGem", "priceTextGem", "logoImageGem", "tipTextGem");
        GameObject two = M.Nest(qp, "twoItemNode", "twoItemTipText", "twoItemTitleText1", "twoItemTitleText2", "twoItemPriceText1", "twoItemPriceText2", "itemLogo1", "itemLogo2");
        Host.Wire(qp);
        M.Btn("MasterBuyBtn", master.transform, qp.MasterBuyBtnPressed);
        M.Btn("GemBuyBtn", gem.transform, qp.GemBuyBtnPressed);
        M.Btn("GemCombinedBuyBtn", gem.transform, qp.GemCombinedBuyBtnPressed);
        M.Btn("Item1BuyBtn", two.transform, qp.Item1BuyBtnPressed);
        M.Btn("Item2BuyBtn", two.transform, qp.Item2BuyBtnPressed);
        foreach (GameObject node in new[] { master, gem, two })
        {
            GameObject n = node;
            // Each close button passes its own node to CloseBtnPressed through the static
            // instance.
            M.Btn("CloseBtn", n.transform, () => UIQuickPurchaseManager.mInstance.CloseBtnPressed(n));
        }
        M.Off(master, gem, two, qp.loadingNode);
    }
}
