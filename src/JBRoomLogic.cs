/*
 * Runs one match scene on each client. Awake registers the singleton, and the master client
 * creates the shared network-info scene object while other clients read its singleton, with Update
 * polling if it is not there yet. Awake also snapshots which handbook entries start enabled. Start
 * then spawns the local player and, on the master only, fills and places twenty chests.
 * AllocateAllPlayerRole sends roles to every player by RPC, and Update gives a late joiner the
 * robber role once the match is playing. Weapon and armour changes rebuild local stats, and the
 * game-over paths close the room, restore the handbook snapshot and show the result screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class JBRoomLogic : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it pointing at the first.
    /// InstantiateOnePlayer also calls back through it.
    /// </summary>
    public static JBRoomLogic mInstance = null;

    public GameObject globalInfoPreab;

    [HideInInspector]
    public JBNetworkGlobalInfo networkGlobalInfo = null;

    public GameObject chestPrefab1;
    public GameObject chestPrefab2;

    /// <summary>
    /// Set by InstantiateOnePlayer only when Photon is connected; the role, stat, handbook-reset
    /// and game-over code dereferences these two, so it expects a spawned player.
    /// </summary>
    public GameObject localPlayer = null;
    public RENetworkCharacter localCharacter = null;

    private int copNum;
    private int robberNum;
    private int spyNum;

    /// <summary>
    /// Snapshot of the handbook tags enabled before play; ClearAllUserData leaves any tag in this
    /// list enabled when it resets.
    /// </summary>
    public List<string> defaultEnabledHandbookTagList = new List<string>();

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }

        // Only the master creates the shared object, as a room-owned scene object; the other
        // clients find that same object through its singleton.
        if (PhotonNetwork.isMasterClient)
        {
            networkGlobalInfo = PhotonNetwork.InstantiateSceneObject("JBNetworkGlobalInfo", Vector3.zero, Quaternion.identity, 0, null).GetComponent<JBNetworkGlobalInfo>();
        }
        else
        {
            networkGlobalInfo = JBNetworkGlobalInfo.mInstance;
        }

        // Taken in Awake, before Start spawns the player and before any role allocation enables
        // items, so the list holds only the pre-match state.
        GetDefaultDataAsCopy();
    }

    void OnDestroy()
    {
        // Uses localCharacter's team to choose which handbook entries to turn back off.
        ClearAllUserData();

        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The player is spawned and given a role before the master lays out the chests.
        InstantiateOnePlayer();
        InitChestInGameScene();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // While the shared info is missing, pick it up as soon as its singleton exists;
        // AllocateLocalPlayerRole does nothing until then.
        if (networkGlobalInfo == null)
        {
            if (JBNetworkGlobalInfo.mInstance != null)
            {
                networkGlobalInfo = JBNetworkGlobalInfo.mInstance;
            }

            AllocateLocalPlayerRole();
        }

        // A team of none means the player was spawned before play began or joined mid-match; this
        // retries every frame until another team is set. Before isPlaying is true, each retry
        // re-applies the none-team attributes.
        if (localCharacter != null && localCharacter.playerAttributes.team == PunTeams.Team.none)
        {
            AllocateLocalPlayerRole();
        }        
    }

    /// <summary>
    /// Clears stored user data, then walks every handbook tag and turns off those the match may
    /// have enabled: Bow, Sword and Armor1 for a cop, Knife for anyone else. A tag that was on in
    /// the Awake snapshot stays on, so a player who had Knife before the match keeps it.
    /// </summary>
    void ClearAllUserData()
    {
        GameDataKit.ClearAllUserData();

        Dictionary<string, string> allHandbookTagNameDictionary = GameDataKit.GetAllHandbookTagNameDictionary();
        foreach (KeyValuePair<string, string> pair in allHandbookTagNameDictionary)
        {
            if (localCharacter.playerAttributes.team == PunTeams.Team.cop)
            {
                if (!defaultEnabledHandbookTagList.Contains(pair.Key))
                {
                    if (pair.Key == "Bow" || pair.Key == "Sword" || pair.Key == "Armor1")
                    {
                        UserdataController.SetHandbookEnabled(pair.Key, false);
                    }
                }
            }
            else
            {
                if (pair.Key == "Knife")
                {
                    if (!defaultEnabledHandbookTagList.Contains(pair.Key))
                    {
                        UserdataController.SetHandbookEnabled(pair.Key, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With no Photon connection nothing is spawned and localPlayer stays null.
    /// </summary>
    void InstantiateOnePlayer()
    {
        if (PhotonNetwork.connected)
        {
            //instantiate player
            int id = UnityEngine.Random.Range(0, GameDataKit.bornPosStartRoom.Length);
            // Instantiated through Photon so every client gets a copy owned by this player; the
            // tag is set only on this client's instance.
            localPlayer = PhotonNetwork.Instantiate("NetworkPlayer(Clone)",
                                                             GameDataKit.bornPosStartRoom[id], Quaternion.identity, 0);
            localPlayer.tag = "NetworkPlayer";

            //bind character data
            localCharacter = localPlayer.GetComponent<RENetworkCharacter>();

            // Role first, then stats: the null weapon update reads the role attributes just set
            // and applies them with an empty weapon tag.
            AllocateLocalPlayerRole();

            mInstance.UpdatePlayerAttributesAfterWeaponChanged(null);

            UIPauseDirector.mInstance.InitSettingNode();
        }
    }

    /// <summary>
    /// Before the match is playing the team stays none. Once it is playing, the player becomes a
    /// robber, is moved to a random bornPos entry, gets Knife and Armor1 enabled and loses the
    /// cop/spy card tip button.
    /// </summary>
    void AllocateLocalPlayerRole()
    {
        if (JBNetworkGlobalInfo.mInstance != null)
        {
            PunTeams.Team allocatedTeam = PunTeams.Team.none;
            if (JBNetworkGlobalInfo.mInstance.isPlaying)
            {
                allocatedTeam = PunTeams.Team.robber;
                int temRandom = UnityEngine.Random.Range(0, GameDataKit.bornPos.Length);
                // This branch dereferences localPlayer, so it needs the player to be spawned
                // already.
                localPlayer.transform.position = GameDataKit.bornPos[temRandom];

                // For a non-cop, ClearAllUserData later turns Knife off again unless Knife was in
                // the Awake snapshot.
                UserdataController.SetHandbookEnabled("Knife", true);
                UserdataController.SetHandbookEnabled("Armor1", true);

                UIGameManager.mInstance.copSpyCardTipButtonNode.SetActive(false);
            }

            if (localCharacter != null)
            {
                localCharacter.playerAttributes = GameDataKit.GetPlayerAttributes(allocatedTeam);
            }
        }
    }

    /// <summary>
    /// Picks one cop and one spy by index into networkPlayerList, makes everyone else a robber and
    /// sends each player their attributes through their PhotonView. Cop-card and spy-card users are
    /// preferred for those roles, and the spy is never the cop's index. Example: four players, cop
    /// cards at 1 and 3, a spy card only at 1. The cop is 1 or 3; if it is 1, the spy list empties
    /// and the spy is redrawn from 0–3 until it is not 1.
    /// </summary>
    public void AllocateAllPlayerRole()
    {
        int netPlayerCount = JBLocalGlobalInfo.mInstance.networkPlayerList.Count;
        int allocatedCopIndex = 0;
        int allocatedSpyIndex = 0;

        List<int> copCardList = new List<int>();
        List<int> spyCardList = new List<int>();

        // Indices rather than objects are collected so the picks can be compared with the loop
        // index below.
        for (int i = 0; i < netPlayerCount; i++)
        {
            if ((JBLocalGlobalInfo.mInstance.networkPlayerList[i]).GetComponent<RENetworkCharacter>().useCopCard)
            {
                copCardList.Add(i);
            }
            if ((JBLocalGlobalInfo.mInstance.networkPlayerList[i]).GetComponent<RENetworkCharacter>().useSpyCard)
            {
                spyCardList.Add(i);
            }
        }

        if (copCardList.Count > 0)
        {
            allocatedCopIndex = copCardList[UnityEngine.Random.Range(0, copCardList.Count)];
        }
        else
        {
            // Integer Random.Range excludes its upper bound, so this covers indices 0 to count-1.
            allocatedCopIndex = UnityEngine.Random.Range(0, netPlayerCount);
        }

        if (spyCardList.Count > 0)
        {
            // Removing the cop first stops a player who used both cards from also being picked as
            // spy.
            if(spyCardList.Contains(allocatedCopIndex))
            {
                spyCardList.Remove(allocatedCopIndex);
            }

            if (spyCardList.Count > 0)
            {
                allocatedSpyIndex = spyCardList[UnityEngine.Random.Range(0, spyCardList.Count)];
            }
            else
            {
                // Redraws until the index differs from the cop's; this needs at least two players
                // in the list to finish.
                do
                {
                    allocatedSpyIndex = UnityEngine.Random.Range(0, netPlayerCount);
                } while (allocatedSpyIndex == allocatedCopIndex);
            }
        }
        else
        {
            // Same redraw, used when nobody used a spy card.
            do
            {
                allocatedSpyIndex = UnityEngine.Random.Range(0, netPlayerCount);
            } while (allocatedSpyIndex == allocatedCopIndex);
        }

        for (int i = 0; i < netPlayerCount; i++)
        {
            if (i == allocatedCopIndex)
            {
                NetworkPlayerAttributes netPlayerAttributes = GameDataKit.GetPlayerAttributes(PunTeams.Team.cop);
                netPlayerAttributes.name = JBLocalGlobalInfo.mInstance.networkPlayerList[allocatedSpyIndex].GetComponent<RENetworkCharacter>().playerAttributes.name;
                JBRPC.mInstance.AllocatePlayerRole(netPlayerAttributes, JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<PhotonView>());
            }
            else if (i == allocatedSpyIndex)
            {
                JBRPC.mInstance.AllocatePlayerRole(GameDataKit.GetPlayerAttributes(PunTeams.Team.spy), JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<PhotonView>());
            }
            else
            {
                JBRPC.mInstance.AllocatePlayerRole(GameDataKit.GetPlayerAttributes(PunTeams.Team.robber), JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<PhotonView>());
            }
        }
    }

    /// <summary>
    /// Rebuilds the local attributes for the new weapon tag, which is empty when data is null, as
    /// it is at spawn. It then copies damage, speed, hunger and defence into playerLogic's initial
    /// values before calling AttributesAddition.
    /// </summary>
    public void UpdatePlayerAttributesAfterWeaponChanged(ItemData data)
    {
        string tag = data != null ? data.tag : string.Empty;
        localCharacter.playerAttributes = GameDataKit.UpdatePlayerAttributesAfterWeaponChanged(localCharacter.playerAttributes, tag);

        localCharacter.playerLogic.initialDamage = localCharacter.playerAttributes.damage;
        localCharacter.playerLogic.initialSpeed = localCharacter.playerAttributes.speed;
        localCharacter.playerLogic.initialHunger = localCharacter.playerAttributes.hunger;
        localCharacter.playerLogic.initialDefense = localCharacter.playerAttributes.defense;
        localCharacter.playerLogic.AttributesAddition();
    }

    /// <summary>
    /// Same flow through the armour rule; both methods start from the current
    /// localCharacter.playerAttributes, so each change builds on what the other left.
    /// </summary>
    public void UpdatePlayerAttributesAfterArmorChanged(ItemData data)
    {
        string tag = data != null ? data.tag : string.Empty;
        localCharacter.playerAttributes = GameDataKit.UpdatePlayerAttributesAfterArmorChanged(localCharacter.playerAttributes, tag);

        localCharacter.playerLogic.initialDamage = localCharacter.playerAttributes.damage;
        localCharacter.playerLogic.initialSpeed = localCharacter.playerAttributes.speed;
        localCharacter.playerLogic.initialHunger = localCharacter.playerAttributes.hunger;
        localCharacter.playerLogic.initialDefense = localCharacter.playerAttributes.defense;
        localCharacter.playerLogic.AttributesAddition();
    }

    void GetDefaultDataAsCopy()
    {
        defaultEnabledHandbookTagList = GameDataKit.GetAllEnabledHandbookTagList();
    }

    /// <summary>
    /// Sends this player's Photon owner ID to the given view through JBRPC.
    /// </summary>
    public void SendSkinRequest(PhotonView toPhotonview)
    {
        JBRPC.mInstance.SendSkinRequest(localCharacter.photonView.ownerId, toPhotonview);
    }

    /// <summary>
    /// Master only. Builds loot for twenty chests, stores each list in the shared chestData, spawns
    /// twenty room-owned chests and records a false status and the view ID for each, then sends
    /// chestData out. Chest i lines up with chestItemInfoList(i+1), so zero-based chests 18 and 19
    /// get the gloves and the key.
    /// </summary>
    void InitChestInGameScene()
    {
        if (PhotonNetwork.isMasterClient)
        {
            //物品随机分配
            List<ChestItemInfo>[] chestItemList = AllocateChestItem();
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList1 = chestItemList[0];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList2 = chestItemList[1];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList3 = chestItemList[2];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList4 = chestItemList[3];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList5 = chestItemList[4];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList6 = chestItemList[5];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList7 = chestItemList[6];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList8 = chestItemList[7];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList9 = chestItemList[8];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList10 = chestItemList[9];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList11 = chestItemList[10];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList12 = chestItemList[11];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList13 = chestItemList[12];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList14 = chestItemList[13];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList15 = chestItemList[14];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList16 = chestItemList[15];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList17 = chestItemList[16];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList18 = chestItemList[17];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList19 = chestItemList[18];
            JBNetworkGlobalInfo.mInstance.chestData.chestItemInfoList20 = chestItemList[19];

            List<Vector3> tempPrisonPos = new List<Vector3>();
            List<Vector3> tempPrisonRotation = new List<Vector3>();
            List<Vector3> tempOtherPos = new List<Vector3>();
            List<Vector3> tempOtherRotation = new List<Vector3>();
            // Work on copies, so removing used spots below leaves GameDataKit's arrays intact.
            tempPrisonPos.AddRange(GameDataKit.chestPrisonPos);
            tempPrisonRotation.AddRange(GameDataKit.chestPrisonRotation);
            tempOtherPos.AddRange(GameDataKit.chestOtherPos);
            tempOtherRotation.AddRange(GameDataKit.chestOtherRotation);

            //箱子位置随机，并按四个在监狱和十四个在其他区域分配位置
            List<Vector3> chestPosList = new List<Vector3>();
            List<Vector3> chestRotationList = new List<Vector3>(); 
            while (chestPosList.Count < GameDataKit.chestPrisonNum)
            {
                // Position and rotation are removed at the same index, so the two lists stay
                // paired and no spot is used twice. This needs at least four prison spots and
                // fourteen other spots.
                int tempRandom = UnityEngine.Random.Range(0, tempPrisonPos.Count); 
                chestPosList.Add(tempPrisonPos[tempRandom]);
                chestRotationList.Add(tempPrisonRotation[tempRandom]);
                tempPrisonPos.RemoveAt(tempRandom); 
                tempPrisonRotation.RemoveAt(tempRandom);
            }
            while (chestPosList.Count < 18)
            {
                int tempRandom = UnityEngine.Random.Range(0, tempOtherPos.Count);
                chestPosList.Add(tempOtherPos[tempRandom]);
                chestRotationList.Add(tempOtherRotation[tempRandom]);
                tempOtherPos.RemoveAt(tempRandom);
                tempOtherRotation.RemoveAt(tempRandom);
            }

            //箱子生成
            for(int i = 0; i < GameDataKit.chestNum; i++)
            {
                // Chests 0–17 use the shuffled spots; 18 and 19 sit at fixed places whose loot
                // AllocateChestItem reserves for the gloves and the key.
                string tempRandomName = string.Empty;
                GameObject chestObj = null;
                if(i < 18)
                {
                    // Integer Random.Range(1, 100) yields 1 to 99, so 50 of the 99 values choose
                    // ChestPrefab2.
                    tempRandomName = UnityEngine.Random.Range(1, 100) <= 50 ? "ChestPrefab2" : "ChestPrefab1";
                    chestObj = PhotonNetwork.InstantiateSceneObject(tempRandomName, chestPosList[i], Quaternion.Euler(chestRotationList[i]), 0, null);
                }
                else if(i == 18)
                {
                    tempRandomName = UnityEngine.Random.Range(1, 100) <= 50 ? "ChestPrefab2" : "ChestPrefab1";
                    chestObj = PhotonNetwork.InstantiateSceneObject(tempRandomName, GameDataKit.chestGlovesPos, Quaternion.Euler(GameDataKit.chestGlovesRotation), 0, null);
                }
                else if(i == 19)
                {
                    tempRandomName = UnityEngine.Random.Range(1, 100) <= 50 ? "ChestPrefab2" : "ChestPrefab1";
                    chestObj = PhotonNetwork.InstantiateSceneObject(tempRandomName, GameDataKit.chestHelicopterKeyPos, Quaternion.Euler(GameDataKit.chestHelicopterKeyRotation), 0, null);
                }
                // Appended in chest order, so index i here matches position i and loot list i.
                JBNetworkGlobalInfo.mInstance.chestData.chestStatusList.Add(false);
                JBNetworkGlobalInfo.mInstance.chestData.chestViewIdList.Add(chestObj.GetPhotonView().viewID);
            }
            JBRPC.mInstance.SyncChestData(JBNetworkGlobalInfo.mInstance.chestData);
        }
    }

    /// <summary>
    /// Spreads every chest item type across the twenty chests. Each chest first gets a random count
    /// from perMin to perMax inclusive. For each type, counts are then raised one at a time from
    /// chest 0 upward while the total is below min, and lowered while it is above max, without
    /// leaving the perMin..perMax range. Example: perMin 0, perMax 2, min 30, first total 26:
    /// chests under 2 are raised in order until the total reaches 30.
    /// </summary>
    public List<ChestItemInfo>[] AllocateChestItem()
    {
        List<ChestItemInfo>[] chestItemList = new List<ChestItemInfo>[GameDataKit.chestNum];
        for (int i = 0; i < GameDataKit.chestNum; i++)
        {
            chestItemList[i] = new List<ChestItemInfo>();
        }
        List<ChestItemData> allItemList = GameDataKit.GetAllChestItemList();
        int allItemNum = allItemList.Count;
        int[,] itemAllocatedNum = new int[GameDataKit.chestNum,allItemNum];
        int[] itemTotalNum = new int[allItemNum];
        for(int i = 0; i < GameDataKit.chestNum; i++)
        {
            for(int j = 0; j < allItemNum; j++)
            {
                // The +1 makes perMax reachable, because integer Random.Range excludes its upper
                // end.
                itemAllocatedNum[i, j] = UnityEngine.Random.Range(allItemList[j].perMin, allItemList[j].perMax + 1);
                itemTotalNum[j] += itemAllocatedNum[i, j];
            }
        }
        for(int i = 0; i < allItemNum; i++)
        {
            while(itemTotalNum[i] < allItemList[i].min)
            {
                for(int j = 0; j < GameDataKit.chestNum; j++)
                {
                    if(itemAllocatedNum[j, i] < allItemList[i].perMax)
                    {
                        itemAllocatedNum[j, i]++;
                        itemTotalNum[i]++;
                        // The break stops as soon as min is met, so the last pass may raise only
                        // some chests.
                        if(itemTotalNum[i] >= allItemList[i].min)
                            break;
                    }
                }
            }
            while(itemTotalNum[i] > allItemList[i].max)
            {
                for(int j = 0; j < GameDataKit.chestNum; j++)
                {
                    if(itemAllocatedNum[j, i] > allItemList[i].perMin)
                    {
                        itemAllocatedNum[j, i]--;
                        itemTotalNum[i]--;
                        if(itemTotalNum[i] <= allItemList[i].max)
                            break;
                    }
                }
            }
        }
        for(int i = 0; i < GameDataKit.chestNum; i++)
        {
            for(int j = 0; j < allItemNum; j++)
            {
                // Zero counts are skipped, so a chest's list can be empty.
                if(itemAllocatedNum[i, j] > 0)
                {
                    ChestItemInfo chestItemInfo = new ChestItemInfo();
                    chestItemInfo.tag = allItemList[j].tag;
                    chestItemInfo.name = allItemList[j].name;
                    chestItemInfo.num = itemAllocatedNum[i, j];
                    chestItemList[i].Add(chestItemInfo);
                }
            }
        }
        //绝缘手套和直升机钥匙
        ChestItemInfo gloveInfo = new ChestItemInfo();
        // Added after the random loot, so chests 18 and 19 hold ordinary items plus one gloves or
        // one key.
        gloveInfo.tag = "Insulating Gloves";
        gloveInfo.name = "Insulating Gloves";
        gloveInfo.num = 1;
        chestItemList[18].Add(gloveInfo);
        ChestItemInfo keyInfo = new ChestItemInfo();
        keyInfo.tag = "Helicopter Key";
        keyInfo.name = "Helicopter Key";
        keyInfo.num = 1;
        chestItemList[19].Add(keyInfo);
        return chestItemList;
    }

    /// <summary>
    /// The master marks play as over and closes the room to new joins; then every caller resets
    /// handbook tags and shows the game-over screen. result must contain '^'. The text between the
    /// first '^' and any second one is shown, so 'x^Robbers escaped' shows 'Robbers escaped'.
    /// </summary>
    public void GameOver(string result)
    {
        if (PhotonNetwork.isMasterClient)
        {
            JBNetworkGlobalInfo.mInstance.isPlaying = false;
            PhotonNetwork.room.open = false;
        }

        ClearAllUserData();

        string winReasonStr = result.Split('^')[1];
        UIGameManager.mInstance.gameOverNode.SetActive(true);
        UIGameManager.mInstance.gameoverReasonText.text = winReasonStr;
        PopGameOverNode(bool.Parse(result.Split('^')[0]));

        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.gameOver);

        AdMobAdsController.mInstance.ShowInterstisials(100);
        AdMobAdsController.mInstance.HideBanner();
    }

    /// <summary>
    /// Closes the pending OK tip, then shows the result for this player's side; the flag passed on
    /// is true when the local player's side matches the winner.
    /// </summary>
    void PopGameOverNode(bool isRobberWin)
    {
        UIGameManager.mInstance.CloseGeneralOKSelfDefineTipNode();

        if (isRobberWin)
        {
            GameOverRobberWin();
        }
        else
        {
            GameOverCopWin();
        }
    }

    /// <summary>
    /// The spy is grouped with the cop here and in GameOverRobberWin; a player with team none gets
    /// no screen.
    /// </summary>
    void GameOverCopWin()
    {
        if (localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            UIGameManager.mInstance.PopGameOverNode(true);
        }
        else if (localCharacter.playerAttributes.team == PunTeams.Team.robber)
        {
            UIGameManager.mInstance.PopGameOverNode(false);
        }
        else if (localCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            UIGameManager.mInstance.PopGameOverNode(true);
        }
    }

    void GameOverRobberWin()
    {
        if (localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            UIGameManager.mInstance.PopGameOverNode(false);
        }
        else if (localCharacter.playerAttributes.team == PunTeams.Team.robber)
        {
            UIGameManager.mInstance.PopGameOverNode(true);
        }
        else if (localCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            UIGameManager.mInstance.PopGameOverNode(false);
        }
    }

    /// <summary>
    /// Same shutdown as GameOver, with a fixed reason for when the other players have left.
    /// </summary>
    public void GameOverOnlyOnePlayerWin()
    {
        if (PhotonNetwork.isMasterClient)
        {
            JBNetworkGlobalInfo.mInstance.isPlaying = false;
            PhotonNetwork.room.open = false;
        }

        ClearAllUserData();

        UIGameManager.mInstance.gameOverNode.SetActive(true);

        UIGameManager.mInstance.gameoverReasonText.text = "All the other players left the room. Game over!";

        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.gameOver);

        AdMobAdsController.mInstance.ShowInterstisials(100);
        AdMobAdsController.mInstance.HideBanner();
    }

    /// <summary>
    /// Drops one item through JBRPC: types 0 and 1 give Meat, type 2 gives a gem, and any other
    /// type drops nothing. Position and local Euler rotation are sent as 'x_y_z' strings.
    /// </summary>
    public void AnimalFallProp(int animalType, Transform animalTransform)
    {
        switch (animalType)
        {
            case 0:
                DropPropItemInfo propInfo = new DropPropItemInfo();
                propInfo.tag = "Meat";
                propInfo.name = "Meat";
                propInfo.num = 1;
                propInfo.isAi = true;
                // TransformDirection keeps the unit length of forward, so this places the drop one
                // world unit in front of the animal.
                Vector3 forwardPos = animalTransform.position + animalTransform.TransformDirection(Vector3.forward).normalized * 1f;
                Vector3 animalRotation = animalTransform.localEulerAngles;
                propInfo.pos = forwardPos.x + "_" + forwardPos.y + "_" + forwardPos.z;
                propInfo.rotation = animalRotation.x + "_" + animalRotation.y + "_" + animalRotation.z;
                JBRPC.mInstance.CreatDropProp(propInfo);
                break;
            case 1:
                DropPropItemInfo propInfo1 = new DropPropItemInfo();
                propInfo1.tag = "Meat";
                propInfo1.name = "Meat";
                propInfo1.num = 1;
                propInfo1.isAi = true;
                Vector3 forwardPos1 = animalTransform.position + animalTransform.TransformDirection(Vector3.forward).normalized * 1f;
                Vector3 animalRotation1 = animalTransform.localEulerAngles;
                propInfo1.pos = forwardPos1.x + "_" + forwardPos1.y + "_" + forwardPos1.z;
                propInfo1.rotation = animalRotation1.x + "_" + animalRotation1.y + "_" + animalRotation1.z;
                JBRPC.mInstance.CreatDropProp(propInfo1);
                break;
            case 2:
                DropPropItemInfo propInfo2 = new DropPropItemInfo();
                // Range(1, 1000) gives 1–999: 1–199 (199 values) give Gem-Lv3, 200–549 (350
                // values) Gem-Lv2, and 550–999 (450 values) Gem-Lv1.
                int tempRandom = UnityEngine.Random.Range(1, 1000);
                int typeNum = 0;
                if (tempRandom < 200)
                {
                    typeNum = 3;
                }
                else if (tempRandom < 550)
                {
                    typeNum = 2;
                }
                else
                {
                    typeNum = 1;
                }
                propInfo2.tag = "Gem-Lv" + typeNum;
                propInfo2.name = "Gem-Lv" + typeNum;
                propInfo2.num = 1;
                propInfo2.isAi = true;
                Vector3 forwardPos2 = animalTransform.position + animalTransform.TransformDirection(Vector3.forward).normalized * 1f;
                Vector3 animalRotation2 = animalTransform.localEulerAngles;
                propInfo2.pos = forwardPos2.x + "_" + forwardPos2.y + "_" + forwardPos2.z;
                propInfo2.rotation = animalRotation2.x + "_" + animalRotation2.y + "_" + animalRotation2.z;
                JBRPC.mInstance.CreatDropProp(propInfo2);
                break;
        }
    }
}
