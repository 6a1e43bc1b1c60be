/*
 * Runs the local player's gameplay each frame: a timed attack check casts a ray from the camera's
 * screen centre, and the tag of whatever it hits decides between damage, chest opening, door,
 * passage and quest actions, most of them sent through JBRPC. Arrow hits come back through
 * ArrowTouchEvent and reuse part of that tag handling. Incoming damage, respawn and role
 * allocation arrive as NotificationObserver events subscribed in Start, which relies on the
 * components cached in Awake. Hunger and potions share attribute state: the initial* fields hold
 * base values set at role allocation or respawn, hungerFactor scales them in AttributesAddition,
 * and potion flags add fixed bonuses that PotionTimer takes back when each duration runs out.
 * Eating happens in two steps: UpdateAttack records the food and its bar slot, and the eat
 * animation's finish callback applies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObveVo;
using UnityEngine;

public class JBPlayerLogic : MonoBehaviour
{
    //Networking
    private RENetworkCharacter networkCharacter;
    /// <summary>
    /// Child object named "MainCamera", found in Awake; its Camera supplies the screen-centre point
    /// and the forward direction for the attack ray.
    /// </summary>
    private GameObject mainCamera;
    private WeaponType curWeaponType;
    //Attack logic
    private float attackCheckTime;
    /// <summary>
    /// attackCheckTime grows by deltaTime on the owning client, and UpdateAttack runs once it
    /// passes this 0.4 s cycle. OnAttackStart sets it straight to the cycle value so that the next
    /// check happens at once.
    /// </summary>
    private float attackCheckCycleTime = 0.4f;
    //Movement
    private CharacterMotorCS mCharacterMotorCS;
    private CharacterController mCharacterController;
    //Special Item UseOnce
    private bool spyHasDeadOnce = false;
    //Attributes
    public int initialDamage;
    /// <summary>
    /// Base values copied from playerAttributes in OnAllocatePlayerRole and OnRespawn.
    /// AttributesAddition and PotionTimer rebuild current damage and speed from them, so potion and
    /// hunger changes never compound.
    /// </summary>
    public int initialSpeed;
    public int initialDefense;
    /// <summary>
    /// Multiplier kept between 0.1 and 1 by HungerValueReduce and HungerValueAdd; 1 means no hunger
    /// penalty.
    /// </summary>
    public float hungerFactor = 1f;
    public int initialHunger = 100;
    //Jump
    float AutoMoveTimer; 
    /// <summary>
    /// Auto-move state: AutoMove starts it, and Update applies it until the character lands or 4 s
    /// pass.
    /// </summary>
    bool isAutoMove;
    Vector3 AutoMovement = Vector3.zero; 
    //Using Potion
    public bool isSprintActive = false;
    /// <summary>
    /// Sprint potion lasts 60 s and adds 30 speed.
    /// </summary>
    float sprintTime;
    float sprintTimeCycle = 60f;
    int sprintDeltaValue = 30;
    int speedMaxValue = 110;
    public bool isRageActive = false;
    /// <summary>
    /// Rage potion lasts 120 s and adds 30 damage, 20 speed and 20 defense.
    /// </summary>
    float rageTime;
    float rageTimeCycle = 120f;
    int rageDeltaValue = 30;
    int rageSprintDeltaValue = 20;
    int rageDefenseDeltaValue = 20;
    public bool isRecoveryActive = false;
    /// <summary>
    /// Recovery potion lasts 180 s and heals 5 hp every time more than 2 s pass. That allows up to
    /// about 90 ticks, with hp capped at 100.
    /// </summary>
    float recoveryTime;
    float recoveryTimeCycle = 180f;
    float recoveryDeltaTime;
    float recoveryDeltaTimeCycle = 2f;
    int recoveryDeltaValue = 5;
    //EatFood
    private string curFoodTag = string.Empty;
    private int curFoodIndex = -1;
    /// <summary>
    /// Zone flags for the spy only, set and cleared by the trigger callbacks below.
    /// </summary>
    public bool isInLibrary = false;
    public bool isInRestaurant = false;
    public bool isInBathroom = false;

    /// <summary>
    /// Awake runs before Start, so these cached components exist when Start subscribes the handlers
    /// that use them.
    /// </summary>
    private void Awake()
    {
        networkCharacter = GetComponent<RENetworkCharacter>();
        mainCamera = transform.FindChild("MainCamera").gameObject;
        mCharacterMotorCS = GetComponent<CharacterMotorCS>();
        mCharacterController = GetComponent<CharacterController>();
    }

	// Use this for initialization
	private void Start()
    {
        // The event handlers are bound by string name; a notification posted under any other name
        // will not reach them.
        networkCharacter.playerRender.OnAnimationFinished += OnAnimationFinished;
        NotificationObserver.mInstance.AddEventHandler("AttackStartEvent", OnAttackStart);
        NotificationObserver.mInstance.AddEventHandler("BeDamaged", OnBeDamaged);
        NotificationObserver.mInstance.AddEventHandler("Respawn", OnRespawn);
        NotificationObserver.mInstance.AddEventHandler("AllocatePlayerRole", OnAllocatePlayerRole);
    }
	
	// Update is called once per frame
	private void Update()
    {
	    // Only the owning client runs attack checks. Auto-move and potion timers below run on
	    // every instance of this component.
	    if (networkCharacter.photonView.isMine)
	    {
            attackCheckTime += Time.deltaTime;
            // Example: at a deltaTime of 0.016 s it takes about 26 frames to pass 0.4 s. The reset
            // to 0 drops any overshoot past the cycle.
            if (attackCheckTime > attackCheckCycleTime)
            {
                attackCheckTime = 0;
                UpdateAttack();
            }
	    }
        if (isAutoMove)
        {
            // Landing ends auto-move at once. The Move call below still runs this frame, but with
            // a zero vector.
            if (mCharacterMotorCS.grounded)
            {
                isAutoMove = false;
                AutoMoveTimer = 0;
                AutoMovement = Vector3.zero;
            }
            mCharacterController.Move(AutoMovement * Time.deltaTime);
            AutoMoveTimer += Time.deltaTime;
            // This window holds only on the frame where the timer crosses 1 s. The previous value
            // was below 1 and the new one is at most 1 + deltaTime. From then on the vertical part
            // is removed, so the character keeps drifting only sideways.
            if (AutoMoveTimer >= 1 && AutoMoveTimer < (1 + Time.deltaTime))
            {
                AutoMovement = new Vector3(AutoMovement.x, 0, AutoMovement.z);
            }
            // Hard stop after 4 s in case the character never registers as grounded.
            if (AutoMoveTimer > 4)
            {            
                isAutoMove = false;
                AutoMoveTimer = 0;
                AutoMovement = Vector3.zero;
            }
        }
        PotionTimer();
    }

    /// <summary>
    /// Launches the character with a velocity that Update applies each frame, and turns off fall
    /// damage for 8 s so the landing does not hurt. Each call starts its own coroutine, so an
    /// earlier call can turn fall damage back on before a later call's 8 s have passed.
    /// </summary>
    public void AutoMove(Vector3 Movement)
    {
        isAutoMove = true;
        AutoMovement = Movement;        
        mCharacterMotorCS.CalFallDamage = false;
        StartCoroutine(RecoverCalFallDamage(8f));
    }

    private IEnumerator RecoverCalFallDamage(float delay)
    {
        yield return new WaitForSeconds(delay);

        mCharacterMotorCS.CalFallDamage = true;
        mCharacterMotorCS.lastFallTime = Time.time;
    }


    /// <summary>
    /// Handles effects that must wait for an animation to end. Eat and walk-eat apply the food
    /// UpdateAttack recorded, but only while its bar slot still holds a count above 0. Bread adds
    /// 10 and Meat adds 20 percentage points of hungerFactor, and one item is removed. Bow
    /// animations spawn an arrow.
    /// </summary>
    private void OnAnimationFinished(AnimatorType type)
    {
        string curWeapon = UserdataController.GetCurWeaponTag();
        switch (type)
        {
            case AnimatorType.EAT:
                // Eat and walk-eat run the same code.
                if (UIPropsBarDirector.mInstance.propBarDataArray[curFoodIndex].num > 0)
                {
                    if (curFoodTag == "Bread")
                    {
                        HungerValueAdd(10);
                    }
                    else if (curFoodTag == "Meat")
                    {
                        HungerValueAdd(20);
                    }
                    UIPropsBarDirector.mInstance.SubItemByInfo(curFoodTag, 1);
                }
                break;
            case AnimatorType.WALK_EAT:
                if (UIPropsBarDirector.mInstance.propBarDataArray[curFoodIndex].num > 0)
                {
                    if (curFoodTag == "Bread")
                    {
                        HungerValueAdd(10);
                    }
                    else if (curFoodTag == "Meat")
                    {
                        HungerValueAdd(20);
                    }
                    UIPropsBarDirector.mInstance.SubItemByInfo(curFoodTag, 1);
                }
                break;
            case AnimatorType.IDLE_ATTACK_BOW:
                // The arrow name is "Arrow_" plus the second underscore-separated part of the
                // weapon tag; for example "Bow_2" gives "Arrow_2". DontRequireReceiver means no
                // error is raised if itemRender has no CreateShootingItem handler.
                networkCharacter.itemRender.SendMessage("CreateShootingItem", "Arrow_"+UserdataController.GetCurWeaponTag().Split('_')[1], SendMessageOptions.DontRequireReceiver);
                break;
            case AnimatorType.WALK_ATTACK_BOW:
                networkCharacter.itemRender.SendMessage("CreateShootingItem", "Arrow_" + UserdataController.GetCurWeaponTag().Split('_')[1], SendMessageOptions.DontRequireReceiver);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs every attack-check cycle on the owning client and branches on the player state. Melee
    /// attack states play the weapon sound and raycast up to playerAttributes.distance. Eat states
    /// record which food is being eaten. Bow states only play a sound, because the arrow itself is
    /// created in OnAnimationFinished.
    /// </summary>
    private void UpdateAttack()
    {
        if (networkCharacter.m_PlayerState == REPlayerState.IdleAttack || networkCharacter.m_PlayerState == REPlayerState.WalkAttack)
        {
            PlayAttackSound();

            RaycastHit hit;
            var screenCenter = new Vector3();
            // A z of nearClipPlane puts the ray's start on the near plane at the screen centre, so
            // the ray follows the crosshair out from the camera.
            screenCenter = mainCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, mainCamera.GetComponent<Camera>().nearClipPlane));
            if (Physics.Raycast(screenCenter, mainCamera.transform.forward, out hit, networkCharacter.playerAttributes.distance))
            {
                switch (hit.collider.gameObject.tag)
                {
                    // Damage args carry this player's own name, id, team, damage and weapon. The
                    // target's client reduces the damage by defense in its OnBeDamaged. A spy
                    // hitting a robber reports task 3, and hitting a cop reports task 4.
                    case "NetworkPlayer":
                        JBDamageEventArgs e = new JBDamageEventArgs();
                        e.name = networkCharacter.playerAttributes.name;
                        e.id = networkCharacter.playerAttributes.id;
                        e.team = networkCharacter.playerAttributes.team;
                        e.damage = networkCharacter.playerAttributes.damage;
                        e.weapon = networkCharacter.playerAttributes.weapon;
                        JBRPC.mInstance.DamageToPlayer(e, hit.collider.gameObject.GetComponent<PhotonView>());
                        //Kill Player Task Check
                        if (networkCharacter.playerAttributes.team == PunTeams.Team.spy)
                        {
                            if (hit.collider.gameObject.GetComponent<RENetworkCharacter>().playerAttributes.team == PunTeams.Team.robber)
                            {
                                UITaskManager.mInstance.TaskFinishCheck(3);
                            }
                            else if (hit.collider.gameObject.GetComponent<RENetworkCharacter>().playerAttributes.team == PunTeams.Team.cop)
                            {
                                UITaskManager.mInstance.TaskFinishCheck(4);
                            }
                        }
                        break;
                    case "Chest":
                        // Cops cannot open chests. The chest index comes from matching the hit
                        // object's PhotonView id in chestViewIdList, and a chest opens only while
                        // its status entry is false.
                        if (networkCharacter.playerAttributes.team != PunTeams.Team.cop)
                        {
                            //check the chest index
                            int chestIndex = JBNetworkGlobalInfo.mInstance.chestData.chestViewIdList.IndexOf(hit.collider.gameObject.GetPhotonView().viewID);
                            //check the chest status
                            if (!JBNetworkGlobalInfo.mInstance.chestData.chestStatusList[chestIndex])
                            {
                                JBRPC.mInstance.OpenChest(chestIndex);
                                JBRoomLogic.mInstance.localCharacter.audioManager.PlayOneShot(JBRoomLogic.mInstance.localCharacter.audioManager.openChest);
                                ChestInfo chestInfo = new ChestInfo();
                                chestInfo.index = chestIndex;
                                chestInfo.infoList = GameDataKit.GetChestItemInfoListByIndex(JBNetworkGlobalInfo.mInstance.chestData, chestIndex);
                                UIChestManager.mInstance.RefreshChestNode(chestInfo);
                            }
                        }
                        break;
                    case "DoorHandle":
                        // A handle that is not yet active can be used only by someone wielding
                        // "Handle". The object's name is read as "<Prefix>_<number>": "HandleIn_3"
                        // gives index 2 and isHandleIn true. The early return leaves UpdateAttack
                        // entirely.
                        bool isHandleActive = hit.collider.gameObject.GetComponent<HandleItemManager>().handleActive;
                        bool isDoorOpen = hit.collider.gameObject.GetComponent<HandleItemManager>().doorOpen;
                        bool isDown = hit.collider.gameObject.GetComponent<HandleItemManager>().handleDown;

                        if (!isHandleActive && networkCharacter.playerAttributes.weapon != "Handle")
                        {
                            return;
                        }

                        DoorItemInfo info = new DoorItemInfo();
                        info.isOpen = isDoorOpen;
                        info.handleActive = isHandleActive;
                        info.isDown = isDown;
                        info.index = int.Parse(hit.collider.gameObject.name.Split('_')[1])-1;
                        info.isHandleIn = hit.collider.gameObject.name.Split('_')[0] == "HandleIn" ? true : false;
                        JBRPC.mInstance.SetDoorStatus(info);

                        // Using an inactive handle installs it, so one Handle item is taken from
                        // the bar.
                        if (!isHandleActive)
                        {
                            UIPropsBarDirector.mInstance.SubItemByInfo("Handle", 1);
                        }

                        break;
                    case "AI":
                        // The damage goes to NetWorkAIControl on the root object, because the
                        // collider that was hit may belong to a child.
                        BossDamageArgs args = new BossDamageArgs();
                        args.damage = networkCharacter.playerAttributes.damage;
                        hit.transform.root.gameObject.GetComponent<NetWorkAIControl>().AIDamaged(args);
                        break;
                    case "SewerEntry":
                        // The sewer obstacle reacts only at night and only to the Spade.
                        if (JBNetworkGlobalInfo.mInstance.isNight && networkCharacter.playerAttributes.weapon == "Spade")
                        {
                            SecretPassageDirector.mInstance.AttackSubwayEntranceObtacleInPlayGround();
                        }
                        break;
                    case "WirePart":
                        // Pliers with gloves clear the wires. Without gloves, any weapon causes a
                        // shock. With gloves but no pliers, nothing happens.
                        if (networkCharacter.playerAttributes.weapon == "Pliers" && UserdataController.GetHasEquipGloves())
                        {
                            SecretPassageDirector.mInstance.AttackWireMess();
                        }
                        else if (!UserdataController.GetHasEquipGloves())
                        {
                            networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.electricity);
                            JBDamageEventArgs shockDamageArgs = new JBDamageEventArgs();
                            // The shock damage goes through OnBeDamaged, so defense reduces it.
                            // With defense 10, (int)(70 * 0.9) = 63 hp is lost.
                            shockDamageArgs.damage = 70;
                            OnBeDamaged(null, shockDamageArgs);
                            UIGameManager.mInstance.PopTipNode("You need some insulator to avoid electrical shock!");
                        }
                        break;
                    case "PassageBook":
                        UIGameManager.mInstance.PopTipNode(GameDataKit.passageBookContent);
                        break;
                    case "PlaneDoor":
                        if (networkCharacter.playerAttributes.weapon == "Helicopter Key")
                        {
                            // The key is used up only if the plane door is still closed. Its bag
                            // tag is looked up from its display name in allBagItemNameTagDic.
                            if (JBNetworkGlobalInfo.mInstance.planeDoorOpen == false)
                            {
                                UIPropsBarDirector.mInstance.SubItemByInfo(JBXmlReader.mInstance.allBagItemNameTagDic["Helicopter Key"], 1);
                                SecretPassageDirector.mInstance.AttackPlaneDoor();
                            }
                        }
                        else
                        {
                            UIGameManager.mInstance.PopTipNode("You need find the helicopter key first!");
                        }
                        break;
                    case "SeaNpc":
                        if (networkCharacter.playerAttributes.weapon == "Purse" && networkCharacter.playerAttributes.team == PunTeams.Team.robber)
                        {
                        }
                        break;
                    case "CopOfficeDoor":
                        if (networkCharacter.playerAttributes.weapon == "Office Key")
                        {
                            // Same pattern as the plane door: the office key is used up only while
                            // the door is closed.
                            if (JBNetworkGlobalInfo.mInstance.copOfficeDoorOpen == false)
                            {
                                UIPropsBarDirector.mInstance.SubItemByInfo(JBXmlReader.mInstance.allBagItemNameTagDic["Office Key"], 1);
                                JBRPC.mInstance.SetCopOfficeDoorStatus(true);
                            }
                        }
                        else
                        {
                            UIGameManager.mInstance.PopTipNode("You need get a cop office key first!");
                        }
                        break;
                    case "SetUpLadder":
                        // There are two ladder spots, each with its own setup flag, and placing a
                        // ladder at either uses one Ladder item.
                        if (networkCharacter.playerAttributes.weapon == "Ladder" && JBNetworkGlobalInfo.mInstance.ladderisSetup == false)
                        {
                            UIPropsBarDirector.mInstance.SubItemByInfo(JBXmlReader.mInstance.allBagItemNameTagDic["Ladder"], 1);
                            JBRPC.mInstance.SetLadderStatus(true);
                        }
                        break;
                    case "SetUpLadder2":
                        if (networkCharacter.playerAttributes.weapon == "Ladder" && JBNetworkGlobalInfo.mInstance.ladderisSetup2 == false)
                        {
                            UIPropsBarDirector.mInstance.SubItemByInfo(JBXmlReader.mInstance.allBagItemNameTagDic["Ladder"], 1);
                            JBRPC.mInstance.SetLadderStatus2(true);
                        }
                        break;
                    case "BoatSails":
                        // Sails and rudder follow the ladder pattern: the item is used up only
                        // while its part is not yet set up.
                        if (networkCharacter.playerAttributes.weapon == "Sails" && JBNetworkGlobalInfo.mInstance.sailisSetup == false)
                        {
                            UIPropsBarDirector.mInstance.SubItemByInfo(JBXmlReader.mInstance.allBagItemNameTagDic["Sails"], 1);
                            JBRPC.mInstance.SetSailsStatus(true);
                        }
                        break;
                    case "BoatRudder":
                        if (networkCharacter.playerAttributes.weapon == "Rudder" && JBNetworkGlobalInfo.mInstance.rudderisSetup == false)
                        {
                            UIPropsBarDirector.mInstance.SubItemByInfo(JBXmlReader.mInstance.allBagItemNameTagDic["Rudder"], 1);
                            JBRPC.mInstance.SetRudderStatus(true);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else if (networkCharacter.m_PlayerState == REPlayerState.Eat || networkCharacter.m_PlayerState == REPlayerState.WalkEat)
        {
            // No hunger changes here; only the food and the selected bar slot are recorded, for
            // OnAnimationFinished to apply. This runs every cycle while the eat state lasts, so
            // the sound replays and the slot is recorded again each time.
            switch (networkCharacter.playerAttributes.weapon)
            {
                case "Bread":
                    networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.eat);
                    curFoodTag = "Bread";
                    curFoodIndex = UIPropsBarDirector.mInstance.curSelectIndex;
                    break;
                case "Meat":
                    networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.eat);
                    curFoodTag = "Meat";
                    curFoodIndex = UIPropsBarDirector.mInstance.curSelectIndex;
                    break;
                default:
                    break;
            }
        }
        else if (networkCharacter.m_PlayerState == REPlayerState.IdleAttack_Bow || networkCharacter.m_PlayerState == REPlayerState.WalkAttack_Bow)
        {
            networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackBow);
        }
    }

    /// <summary>
    /// Applies an arrow hit to the object it touched, using the same rules as the raycast branch in
    /// UpdateAttack for players, chests, door handles, AI and the passage book. Other tags are
    /// ignored. Damage uses this player's attributes at the moment of impact, not at the moment of
    /// shooting.
    /// </summary>
    public void ArrowTouchEvent(GameObject shotObj)
    {
        switch (shotObj.tag)
        {
            case "NetworkPlayer":
                JBDamageEventArgs e = new JBDamageEventArgs();
                e.name = networkCharacter.playerAttributes.name;
                e.id = networkCharacter.playerAttributes.id;
                e.team = networkCharacter.playerAttributes.team;
                e.damage = networkCharacter.playerAttributes.damage;
                e.weapon = networkCharacter.playerAttributes.weapon;
                JBRPC.mInstance.DamageToPlayer(e, shotObj.GetComponent<PhotonView>());
                //Kill Player Task Check
                if (networkCharacter.playerAttributes.team == PunTeams.Team.spy)
                {
                    if (shotObj.GetComponent<RENetworkCharacter>().playerAttributes.team == PunTeams.Team.robber)
                    {
                        UITaskManager.mInstance.TaskFinishCheck(3);
                    }
                    else if (shotObj.GetComponent<RENetworkCharacter>().playerAttributes.team == PunTeams.Team.cop)
                    {
                        UITaskManager.mInstance.TaskFinishCheck(4);
                    }
                }
                break;
            case "Chest":
                if (networkCharacter.playerAttributes.team != PunTeams.Team.cop)
                {
                    //check the chest index
                    int chestIndex = JBNetworkGlobalInfo.mInstance.chestData.chestViewIdList.IndexOf(shotObj.GetPhotonView().viewID);
                    //check the chest status
                    if (!JBNetworkGlobalInfo.mInstance.chestData.chestStatusList[chestIndex])
                    {
                        JBRPC.mInstance.OpenChest(chestIndex);
                        JBRoomLogic.mInstance.localCharacter.audioManager.PlayOneShot(JBRoomLogic.mInstance.localCharacter.audioManager.openChest);
                        ChestInfo chestInfo = new ChestInfo();
                        chestInfo.index = chestIndex;
                        chestInfo.infoList = GameDataKit.GetChestItemInfoListByIndex(JBNetworkGlobalInfo.mInstance.chestData, chestIndex);
                        UIChestManager.mInstance.RefreshChestNode(chestInfo);
                    }
                }
                break;
            case "DoorHandle":
                bool isHandleActive = shotObj.GetComponent<HandleItemManager>().handleActive;
                bool isDoorOpen = shotObj.GetComponent<HandleItemManager>().doorOpen;
                bool isDown = shotObj.GetComponent<HandleItemManager>().handleDown;

                // Unlike the raycast path, no Handle item is taken here when an inactive handle is
                // hit.
                if (!isHandleActive && networkCharacter.playerAttributes.weapon != "Handle")
                {
                    return;
                }

                DoorItemInfo info = new DoorItemInfo();
                info.isOpen = isDoorOpen;
                info.handleActive = isHandleActive;
                info.isDown = isDown;
                info.index = int.Parse(shotObj.name.Split('_')[1])-1;
                info.isHandleIn = shotObj.name.Split('_')[0] == "HandleIn" ? true : false;
                JBRPC.mInstance.SetDoorStatus(info);

                break;
            case "AI":
                BossDamageArgs args = new BossDamageArgs();
                args.damage = networkCharacter.playerAttributes.damage;
                shotObj.transform.root.gameObject.GetComponent<NetWorkAIControl>().AIDamaged(args);
                break;
            case "PassageBook":
                UIGameManager.mInstance.PopTipNode(GameDataKit.passageBookContent);
                break;            
            default:
                break;
        }
    }

    /// <summary>
    /// The weapon family is the text before the first underscore, so "Sword_2" plays attackSword. A
    /// tag with no underscore is compared whole, and anything unmatched plays attackBase.
    /// </summary>
    private void PlayAttackSound()
    {
        switch (UserdataController.GetCurWeaponTag().Split('_')[0])
        {
            case "Axe":                
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackAxe);
                break;
            case "Dagger":
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackDagger);
                break;
            case "Knife":
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackKnife);
                break;
            case "Shovel":
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackShovel);
                break;
            case "Stick":
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackStick);
                break;
            case "Sword":
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackSword);
                break;
            default:
                networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.attackBase);
                break;
        }
    }

    /// <summary>
    /// With the timer already at the cycle value, the next owning Update pushes it past 0.4 s and
    /// runs UpdateAttack at once, instead of waiting up to a full cycle.
    /// </summary>
    public void OnAttackStart(System.Object sender, System.EventArgs e)
    {
        attackCheckTime = attackCheckCycleTime;
    }

    /// <summary>
    /// Damage is reduced by defense as a percentage and truncated. Example: damage 30 with defense
    /// 20 gives (int)(30 * 0.8) = 24. Defense of 100 or more gives 0 or less, and the hit is
    /// ignored, as are hits on a dead player. Damage equal to or above the remaining hp kills; for
    /// example, hp 24 against 24 damage is a death.
    /// </summary>
    public void OnBeDamaged(System.Object sender, System.EventArgs e)
    {
        JBDamageEventArgs args = (JBDamageEventArgs)e;

        int realDamage = (int)(args.damage * (1 - networkCharacter.playerAttributes.defense*0.01f));

        if (realDamage > 0 && networkCharacter.m_PlayerState != REPlayerState.Dead)
        {
            if (networkCharacter.playerAttributes.hp > realDamage)
            {
                networkCharacter.playerAttributes.hp -= realDamage;
                StartBloodFx();
            }
            else
            {
                // The state changes to Dead before hp is zeroed, so any later damage in the same
                // life is ignored by the check above.
                networkCharacter.UpdatePlayerState(REPlayerState.Dead);
                networkCharacter.playerAttributes.hp = 0;
                if (networkCharacter.playerAttributes.team == PunTeams.Team.cop)
                {
                    // A cop's death ends the round for everyone, and this branch starts no respawn
                    // countdown.
                    JBRPC.mInstance.BroadcastGameOver("true^Cop had been killed! Game over!");
                }
                else
                {
                    UIMessageManager.mInstance.AddOneSystemMessage(networkCharacter.playerAttributes.name + " is dead.");
                    // The hunger penalty is cleared on death. The attributes themselves are
                    // rebuilt from defaults in OnRespawn.
                    hungerFactor = 1;
                    UIGameManager.mInstance.DieToStartCountdown();
                    //Kill Player Task Check
                    if (networkCharacter.playerAttributes.team == PunTeams.Team.spy)
                    {
                        UITaskManager.mInstance.TaskFinishCheck(5);
                        //If the spy has been exposed, drop the special item "purse"
                        if (JBNetworkGlobalInfo.mInstance.spyHasExposed && !spyHasDeadOnce && args.name != string.Empty)
                        {
                            spyHasDeadOnce = true;
                            DropPropItemInfo info = new DropPropItemInfo();
                            info.tag = "Purse";
                            info.name = "Purse";
                            info.num = 1;
                            info.isAi = false;
                            // The drop spot is 1 unit in front of the local player. Position and
                            // rotation are sent as "x_y_z" strings.
                            Vector3 movePos = JBRoomLogic.mInstance.localPlayer.transform.position + JBRoomLogic.mInstance.localPlayer.transform.TransformDirection(Vector3.forward).normalized * 1f;
                            Vector3 rotation = JBRoomLogic.mInstance.localPlayer.transform.localEulerAngles;
                            info.pos = movePos.x + "_" + movePos.y + "_" + movePos.z;
                            info.rotation = rotation.x + "_" + rotation.y + "_" + rotation.z;
                            JBRPC.mInstance.CreatDropProp(info);
                        }                        
                    }
                    else if (networkCharacter.playerAttributes.team == PunTeams.Team.robber && args.team == PunTeams.Team.spy)
                    {
                        // When a spy kills a robber, the spy's PhotonView is looked up by the
                        // attacker id in the args and passed to HadKillARobber. Nothing is sent if
                        // that view cannot be found.
                        PhotonView view = PhotonView.Find(args.id);
                        if (view != null)
                        {
                            JBRPC.mInstance.HadKillARobber(view);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// showFxBlood blocks the effect from restarting for 1 s. Hits during that second still take hp
    /// but do not replay the sound or the overlay. The screen overlay is hidden after 0.3 s.
    /// </summary>
    private void StartBloodFx()
    {
        if (networkCharacter.showFxBlood == false)
        {
            networkCharacter.showFxBlood = true;
            UIGameManager.mInstance.damageScreenLogo.SetActive(true);
            networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.beAttack);
            StartCoroutine(EndBloodFx());
            StartCoroutine(EndBloodScreenFx());
        }
    }

    private IEnumerator EndBloodFx()
    {
        yield return new WaitForSeconds(1f);
        if (networkCharacter.showFxBlood == true)
        {
            networkCharacter.showFxBlood = false;
        }
    }

    private IEnumerator EndBloodScreenFx()
    {
        yield return new WaitForSeconds(0.3f);
        UIGameManager.mInstance.damageScreenLogo.SetActive(false);
    }

    public void OnHadKillARobber()
    {
        UITaskManager.mInstance.TaskFinishCheck(5);
    }

    /// <summary>
    /// Fall damage is off for 1.5 s so the teleport to the spawn point cannot hurt. Random.Range
    /// with ints excludes its upper bound, so any bornPos entry can be picked. Attributes are
    /// replaced with team defaults: robbers get robber values and every other team gets spy values.
    /// The view id is carried over, and the initial* bases are reset from the new values.
    /// </summary>
    public void OnRespawn(System.Object sender, System.EventArgs e)
    {
        mCharacterMotorCS.CalFallDamage = false;
        StartCoroutine(RecoverCalFallDamage(1.5f));

        int index = UnityEngine.Random.Range(0, GameDataKit.bornPos.Length);
        this.gameObject.transform.position = GameDataKit.bornPos[index];
        networkCharacter.UpdatePlayerState(REPlayerState.Idle);
        int id = networkCharacter.playerAttributes.id;
        if (networkCharacter.playerAttributes.team == PunTeams.Team.robber)
        {
            networkCharacter.playerAttributes = GameDataKit.GetPlayerAttributes(PunTeams.Team.robber);
        }
        else
        {
            networkCharacter.playerAttributes = GameDataKit.GetPlayerAttributes(PunTeams.Team.spy);
            //If the spy has been exposed
            if (JBNetworkGlobalInfo.mInstance != null && JBNetworkGlobalInfo.mInstance.spyHasExposed)
            {
                // Once the spy is exposed, the respawned spy keeps the spy skin instead of the
                // default one.
                networkCharacter.playerAttributes.skin = "Skin_Spy";
            }
        }
        networkCharacter.playerAttributes.id = id;
        initialDamage = networkCharacter.playerAttributes.damage;
        initialSpeed = networkCharacter.playerAttributes.speed;
        initialDefense = networkCharacter.playerAttributes.defense;
        initialHunger = networkCharacter.playerAttributes.hunger;
    }

    /// <summary>
    /// The event args carry the allocated team and, in the cop's message, the spy's name. The
    /// player's id becomes its own PhotonView id, which OnBeDamaged later uses to find attackers.
    /// Cops get a fixed spawn point, Bow and Sword at rank 3, and food. Spies get 2 Handle items.
    /// Spies and robbers spawn at a random bornPos. Requested role cards are used up only when the
    /// matching role is granted.
    /// </summary>
    public void OnAllocatePlayerRole(System.Object sender, System.EventArgs e)
    {
        NetworkPlayerAttributes args = (NetworkPlayerAttributes)e;
        networkCharacter.playerAttributes = GameDataKit.GetPlayerAttributes(args.team);
        networkCharacter.playerAttributes.id = this.GetComponent<PhotonView>().viewID;
        initialDamage = networkCharacter.playerAttributes.damage;
        initialSpeed = networkCharacter.playerAttributes.speed;
        initialDefense = networkCharacter.playerAttributes.defense;
        initialHunger = networkCharacter.playerAttributes.hunger;
        if (networkCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            JBLocalGlobalInfo.mInstance.InitRoleHpRecoverCycle();
            this.gameObject.transform.position = GameDataKit.copBornPos;
            UserdataController.SetHandbookEnabled("Bow", true);
            UserdataController.SetHandbookEnabled("Sword", true);
            // After this block, Bow (and Sword below) is at rank 3 whether or not the key was
            // already present.
            if (UIBagSystem.mInstance.weaponCurRankDic.ContainsKey("Bow"))
            {
                UIBagSystem.mInstance.weaponCurRankDic["Bow"] = 3;
            }
            else
            {
                UIBagSystem.mInstance.weaponCurRankDic.Add("Bow", 3);
            }
            if (UIBagSystem.mInstance.weaponCurRankDic.ContainsKey("Sword"))
            {
                UIBagSystem.mInstance.weaponCurRankDic["Sword"] = 3;
            }
            else
            {
                UIBagSystem.mInstance.weaponCurRankDic.Add("Sword", 3);
            }
            UIPropsBarDirector.mInstance.InitCopWeapon();
            UserdataController.AddBagItemNum("Bread", 50);
            UserdataController.AddBagItemNum("Meat", 30);
            string infoTemp = string.Empty;
            if (networkCharacter.useCopCard)
            {
                UserdataController.SubWarehouseItemNum("Cop Card", 1);
                infoTemp = "Cop Card activate successfully!\n";
            }
            UIGameManager.mInstance.PopTipNode(infoTemp + "You are the cop this round. And " + args.name + " is the spy. He will help you to guard the robbers. Please protect him from attack!");
        }
        else
        {
            int index = UnityEngine.Random.Range(0, GameDataKit.bornPos.Length);
            this.gameObject.transform.position = GameDataKit.bornPos[index];
            UserdataController.SetHandbookEnabled("Knife", true);
            UserdataController.SetHandbookEnabled("Armor1", true);
            if (networkCharacter.playerAttributes.team == PunTeams.Team.spy)
            {
                UserdataController.AddBagItemNum("Handle", 2);
                string infoTemp = string.Empty;
                if (networkCharacter.useSpyCard)
                {
                    UserdataController.SubWarehouseItemNum("Spy Card", 1);
                    infoTemp = "Spy Card activate successfully!\n";
                }
                UIGameManager.mInstance.PopTipNode(infoTemp + "Your role is a spy this round. Please help the cop to guard robbers!");
            }
            else
            {
                string infoTemp = string.Empty;
                // A robber who requested either card is told which card activations failed; those
                // cards are not subtracted here.
                if (networkCharacter.useSpyCard)
                {
                    if (networkCharacter.useCopCard)
                    {
                        infoTemp = "Cop Card and Spy Card activate failed!\n";
                    }
                    else
                    {
                        infoTemp = "Spy Card activate failed!\n";
                    }
                }
                else if (networkCharacter.useCopCard)
                {
                    infoTemp = "Cop Card activate failed!\n";
                }
                UIGameManager.mInstance.PopTipNode(infoTemp + "Your role is a robber this round. Try to escape away from prison!");
            }
        }
        // These refresh steps run after the role-specific setup, so the bag and UI reflect the
        // items and handbook entries granted above.
        UIBagSystem.mInstance.RefreshBagAfterRoleAllocated();
        UIGameManager.mInstance.InitUIAfterAllocateRole();
        JBLocalGlobalInfo.mInstance.UpdateNetworkPlayerList(2f); 
    }

    /// <summary>
    /// deltaValue is in percentage points, and the result is floored at 0.1. Example: a factor of
    /// 0.15 reduced by 10 gives 0.05, which is raised to 0.1.
    /// </summary>
    public void HungerValueReduce(int deltaValue)
    {
        hungerFactor -= deltaValue * 0.01f;
        if (hungerFactor < 0.1f)
        {
            hungerFactor = 0.1f;
        }
        AttributesAddition();
    }

    //Used to resolve the additional hunger impact
    public void AttributesAddition()
    {
        // Example with factor 0.6: base damage 20 becomes 20 - 20 * 0.4 * 0.5 = 16, base speed 50
        // becomes 40, and hunger 100 becomes 60. At the 0.1 floor, damage and speed are 55% of
        // base. The damage floor of 4 and speed floor of 25 apply before potion bonuses are added.
        // Defense is not touched, so a rage bonus to defense survives this call.
        networkCharacter.playerAttributes.hunger = (int)(initialHunger * hungerFactor);
        networkCharacter.playerAttributes.damage = (int)(initialDamage - initialDamage * (1 - hungerFactor) * 0.5f);
        networkCharacter.playerAttributes.speed = (int)(initialSpeed - initialSpeed * (1 - hungerFactor) * 0.5f);
        if (networkCharacter.playerAttributes.damage < 4)
        {
            networkCharacter.playerAttributes.damage = 4;
        }
        if (networkCharacter.playerAttributes.speed < 25)
        {
            networkCharacter.playerAttributes.speed = 25;
        }
        if (isSprintActive)
            networkCharacter.playerAttributes.speed += sprintDeltaValue;
        if (isRageActive)
            networkCharacter.playerAttributes.damage += rageDeltaValue;
        if (isRageActive)
            networkCharacter.playerAttributes.speed += rageSprintDeltaValue;
    }

    /// <summary>
    /// Food raises the factor, capped at 1, and the attributes are then rebuilt from base.
    /// </summary>
    private void HungerValueAdd(int deltaValue)
    {
        hungerFactor += deltaValue * 0.01f;
        if (hungerFactor > 1)
        {
            hungerFactor = 1;
        }
        AttributesAddition();
    }

    /// <summary>
    /// hp is capped at 100 whatever the team's starting hp.
    /// </summary>
    public void HpValueRecover(int value)
    {
        networkCharacter.playerAttributes.hp += value;
        if (networkCharacter.playerAttributes.hp > 100)
        {
            networkCharacter.playerAttributes.hp = 100;
        }
    }

    /// <summary>
    /// The speed bonus is added straight to the current value. When the potion expires, PotionTimer
    /// rebuilds speed from base and hunger instead of subtracting the bonus.
    /// </summary>
    public void UsingSprintPotion()
    {
        isSprintActive = true;
        networkCharacter.playerAttributes.speed += sprintDeltaValue;
        if (networkCharacter.showFxSprint == false)
        {
            networkCharacter.showFxSprint = true;            
        }
        networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.potion);
    }

    public void UsingRagePotion()
    {
        isRageActive = true;
        // Damage and speed are rebuilt from base when rage expires, but defense is removed by
        // subtracting 20 with a floor of 10.
        networkCharacter.playerAttributes.damage += rageDeltaValue;
        networkCharacter.playerAttributes.speed += rageSprintDeltaValue;
        networkCharacter.playerAttributes.defense += rageDefenseDeltaValue;
        if (networkCharacter.showFxRage == false)
        {
            networkCharacter.showFxRage = true;            
        }
        networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.potion);
    }

    /// <summary>
    /// Only the flag and effect are set here; the healing ticks happen in PotionTimer.
    /// </summary>
    public void UsingRecoveryPotion()
    {
        isRecoveryActive = true;
        if (networkCharacter.showFxRecovery == false)
        {
            networkCharacter.showFxRecovery = true;           
        }
        networkCharacter.audioManager.PlayOneShot(networkCharacter.audioManager.potion);
    }

    /// <summary>
    /// Runs every frame. For each active potion it adds up elapsed time and, on expiry, clears the
    /// flag and effect and removes the bonus. Before expiry it shows the cooldown image with fill =
    /// elapsed / duration; for example, 15 s of the 60 s sprint gives (15 * 100 / 60) * 0.01 =
    /// 0.25. Inactive potions hide their image.
    /// </summary>
    private void PotionTimer()
    {
        if (isSprintActive)
        {
            sprintTime += Time.deltaTime;
            if (sprintTime > sprintTimeCycle)
            {
                sprintTime = 0;
                isSprintActive = false;
                if (networkCharacter.showFxSprint == true)
                {
                    networkCharacter.showFxSprint = false;
                }
                // Speed is rebuilt from base and hunger, then the rage bonus is added back if rage
                // is still active, and the 25 floor applies.
                networkCharacter.playerAttributes.speed = (int)(initialSpeed - initialSpeed * (1 - hungerFactor) * 0.5f);
                if (isRageActive)
                {
                    networkCharacter.playerAttributes.speed += rageSprintDeltaValue;
                }
                if (networkCharacter.playerAttributes.speed < 25)
                {
                    networkCharacter.playerAttributes.speed = 25;
                }
            }
            else
            {
                if (UIGameManager.mInstance.sprintPotionCdImage.gameObject.activeSelf == false)
                {
                    UIGameManager.mInstance.sprintPotionCdImage.gameObject.SetActive(true);
                }
                UIGameManager.mInstance.sprintPotionCdImageFg.fillAmount = (sprintTime * 100 / sprintTimeCycle) * 0.01f;
            }
        }
        else
        {
            if (UIGameManager.mInstance.sprintPotionCdImage.gameObject.activeSelf == true)
            {
                UIGameManager.mInstance.sprintPotionCdImage.gameObject.SetActive(false);
            }
        }
        if (isRageActive)
        {
            rageTime += Time.deltaTime;
            if (rageTime > rageTimeCycle)
            {
                rageTime = 0;
                isRageActive = false;
                if (networkCharacter.showFxRage == true)
                {
                    networkCharacter.showFxRage = false;
                }
                networkCharacter.playerAttributes.damage = (int)(initialDamage - initialDamage * (1 - hungerFactor) * 0.5f);
                if (networkCharacter.playerAttributes.damage < 4)
                {
                    networkCharacter.playerAttributes.damage = 4;
                }
                // Speed is rebuilt the same way, keeping the sprint bonus if sprint is still
                // active.
                networkCharacter.playerAttributes.speed = (int)(initialSpeed - initialSpeed * (1 - hungerFactor) * 0.5f);
                if (isSprintActive)
                {
                    networkCharacter.playerAttributes.speed += sprintDeltaValue;
                }
                if (networkCharacter.playerAttributes.speed < 25)
                {
                    networkCharacter.playerAttributes.speed = 25;
                }
                networkCharacter.playerAttributes.defense -= rageDefenseDeltaValue;
                if (networkCharacter.playerAttributes.defense < 10)
                {
                    networkCharacter.playerAttributes.defense = 10;
                }
            }
            else
            {
                if (UIGameManager.mInstance.ragePotionCdImage.gameObject.activeSelf == false)
                {
                    UIGameManager.mInstance.ragePotionCdImage.gameObject.SetActive(true);
                }
                UIGameManager.mInstance.ragePotionCdImageFg.fillAmount = (rageTime * 100 / rageTimeCycle) * 0.01f;
            }
        }
        else
        {
            if (UIGameManager.mInstance.ragePotionCdImage.gameObject.activeSelf == true)
            {
                UIGameManager.mInstance.ragePotionCdImage.gameObject.SetActive(false);
            }
        }
        if (isRecoveryActive)
        {
            recoveryTime += Time.deltaTime;
            if (recoveryTime > recoveryTimeCycle)
            {
                recoveryTime = 0;
                recoveryDeltaTime = 0;
                isRecoveryActive = false;
                if (networkCharacter.showFxRecovery == true)
                {
                    networkCharacter.showFxRecovery = false;
                }
            }
            else
            {
                recoveryDeltaTime += Time.deltaTime;
                // Any time past 2 s is dropped when the tick timer resets, so the ticks come
                // slightly more than 2 s apart.
                if (recoveryDeltaTime > recoveryDeltaTimeCycle)
                {
                    recoveryDeltaTime = 0;
                    networkCharacter.playerAttributes.hp += recoveryDeltaValue;
                    if (networkCharacter.playerAttributes.hp > 100)
                    {
                        networkCharacter.playerAttributes.hp = 100;
                    }
                }
            }
            // This also runs on the expiry frame, with the fill at 0; the else branch hides the
            // image on the next frame.
            if (UIGameManager.mInstance.recoveryPotionCdImage.gameObject.activeSelf == false)
            {
                UIGameManager.mInstance.recoveryPotionCdImage.gameObject.SetActive(true);
            }
            UIGameManager.mInstance.recoveryPotionCdImageFg.fillAmount = (recoveryTime * 100 / recoveryTimeCycle) * 0.01f;
        }
        else
        {
            if (UIGameManager.mInstance.recoveryPotionCdImage.gameObject.activeSelf == true)
            {
                UIGameManager.mInstance.recoveryPotionCdImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only spies react to these zones, matched by the trigger object's name. The library zone only
    /// sets a flag. The restaurant and bathroom set a flag and report tasks 6 and 7. The playground
    /// reports task 8 with no flag.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (networkCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            switch (other.name)
            {
                case "task_library":
                    isInLibrary = true;
                    break;
                case "task_restaurant":
                    isInRestaurant = true;
                    UITaskManager.mInstance.TaskFinishCheck(6);
                    break;
                case "task_bathroom":
                    isInBathroom = true;
                    UITaskManager.mInstance.TaskFinishCheck(7);
                    break;
                case "task_playground":
                    UITaskManager.mInstance.TaskFinishCheck(8);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the zone flags on exit. The playground has no flag, so leaving it does nothing.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (networkCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            switch (other.name)
            {
                case "task_library":
                    isInLibrary = false;
                    break;
                case "task_restaurant":
                    isInRestaurant = false;
                    break;
                case "task_bathroom":
                    isInBathroom = false;
                    break;
                default:
                    break;
            }
        }
    }
}
