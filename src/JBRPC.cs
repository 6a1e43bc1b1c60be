/*
 * Routes gameplay events between the clients of a Photon room through one scene PhotonView. Each
 * public sender method packs its argument, often into a byte array with ProtoSerialize, and calls
 * an RPC by name on all clients, on the master client or on one player. The matching [RPC] method
 * unpacks the argument and passes it to room logic, shared global state, UI or a notification. The
 * sender and the receiver must agree on both the RPC name string and the serialized type. Mirror
 * skin data that arrives before its player is known is queued and retried from Update about once
 * per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class JBRPC : MonoBehaviour
{
    /// <summary>
    /// Awake fills this only when it is empty, so the first instance keeps it and a later
    /// instance's Awake leaves it pointing at the first.
    /// </summary>
    public static JBRPC mInstance;

    /// <summary>
    /// Static and shared by every sender. Start fills it from the PhotonView on this GameObject, so
    /// that view must exist, and any send call made before Start finds it unset.
    /// </summary>
    private static PhotonView mScenePhotonView;

    // 刷新镜像动作时间控制
    private float delataTime = 0;
    /// <summary>
    /// Retry period in seconds for queued skins. The check in UpdateRefreshMirrorSkin is strict, so
    /// at 60 fps a retry fires on about the 61st frame, once delataTime passes 1.0.
    /// </summary>
    private float timeInterval = 1f;


    // 需要刷新的玩家皮肤
    private List<PlayerSkinInfo> playerNeedToRefreshSkinList = new List<PlayerSkinInfo>();   

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    void Start()
    {
        mScenePhotonView = GetComponent<PhotonView>();
    }

    void Update()
    {
        UpdateRefreshMirrorSkin();
    }

    /// <summary>
    /// The timer advances only while something is queued. An empty queue leaves delataTime where it
    /// stopped.
    /// </summary>
    private void UpdateRefreshMirrorSkin()
    {
        if (playerNeedToRefreshSkinList.Count > 0)
        {
            delataTime += Time.deltaTime;

            if (delataTime > timeInterval)
            {
                delataTime = 0f;

                // If no network players are known yet, the timer still resets, so the next attempt
                // waits a full interval.
                if (JBLocalGlobalInfo.mInstance.networkPlayerList.Count > 0)
                {
                    // Drains the whole queue in one tick. Each entry is applied if a player
                    // matches and is removed either way, so an entry whose player is still absent
                    // is dropped, not queued again.
                    while (playerNeedToRefreshSkinList.Count > 0)
                    {
                        RefreshMirrorSkinForUpdate(playerNeedToRefreshSkinList[0]);

                        playerNeedToRefreshSkinList.Remove(playerNeedToRefreshSkinList[0]);
                    }
                }
            }
        }
    }

    // 广播游戏结束结果
    public void BroadcastGameOver(string result)
    {
        // PhotonTargets.All includes the sending client, so the caller's own game also runs
        // GameOver with the same result string.
        mScenePhotonView.RPC("OnBroadcastGameOver", PhotonTargets.All, result);
    }

    [RPC]
    public void OnBroadcastGameOver(string result)
    {
        JBRoomLogic.mInstance.GameOver(result);
    }

    // Player伤害事件
    public void DamageToPlayer(JBDamageEventArgs damageEventArgs, PhotonView photonview)
    {
        // Addressed to the owner of the damaged player's view, so only that player's client posts
        // the "BeDamaged" notification.
        mScenePhotonView.RPC("OnDamageToPlayer",
                         photonview.owner,
                         ProtoSerialize.Serialize<JBDamageEventArgs>(damageEventArgs));
    }

    [RPC]
    public void OnDamageToPlayer(byte[] byteDamageEventArgs)
    {
        JBDamageEventArgs damageEventArgs = ProtoSerialize.Deserialize<JBDamageEventArgs>(byteDamageEventArgs);

        NotificationCenter.GetInstance().PostNotification("BeDamaged", this, damageEventArgs);
    }

    // Boss伤害事件
    public void DamageToBoss(BossDamageArgs damageEventArgs)
    {
        // Boss damage is handled only on the master client.
        mScenePhotonView.RPC("OnDamageToBoss", PhotonTargets.MasterClient, ProtoSerialize.Serialize<BossDamageArgs>(damageEventArgs));
    }

    [RPC]
    public void OnDamageToBoss(byte[] byteDamageEventArgs)
    {
        BossDamageArgs damageEventArgs = ProtoSerialize.Deserialize<BossDamageArgs>(byteDamageEventArgs);

        // The master resolves the boss by view ID. If that view does not exist on the master, the
        // damage event is dropped.
        if (PhotonView.Find(damageEventArgs.viewID) != null)
        {
            GameObject tBoss = PhotonView.Find(damageEventArgs.viewID).gameObject;

            if (tBoss == null)
            {
                return;
            }

            // DontRequireReceiver means no error is raised when no component on the boss handles
            // OnBossBeDamaged.
            tBoss.SendMessage("OnBossBeDamaged", damageEventArgs, SendMessageOptions.DontRequireReceiver);
        }
    }

    // 撞击事件
    public void HadKillARobber(PhotonView photonview)
    {
        // Carries no payload. The owner of the given view runs OnHadKillARobber on its own local
        // character.
        mScenePhotonView.RPC("OnHadKillARobber",
                         photonview.owner);
    }

    [RPC]
    public void OnHadKillARobber()
    {
        JBRoomLogic.mInstance.localCharacter.playerLogic.OnHadKillARobber();
    }

    // 分配角色
    public void AllocatePlayerRole(NetworkPlayerAttributes cAttributesArgs, PhotonView photonview)
    {
        // The role attributes go only to the client that owns the given view, which then posts
        // "AllocatePlayerRole".
        mScenePhotonView.RPC("OnAllocatePlayerRole",
                         photonview.owner,
                         ProtoSerialize.Serialize<NetworkPlayerAttributes>(cAttributesArgs));
    }

    [RPC]
    public void OnAllocatePlayerRole(byte[] byteAttributesArgs)
    {
        NetworkPlayerAttributes mPlayerAttributes = ProtoSerialize.Deserialize<NetworkPlayerAttributes>(byteAttributesArgs);

        NotificationCenter.GetInstance().PostNotification("AllocatePlayerRole", this, mPlayerAttributes);
    }

    // 广播任务
    public void BroadcastTask(int index)
    {
        mScenePhotonView.RPC("OnBroadcastTask", PhotonTargets.All, index);
    }

    [RPC]
    public void OnBroadcastTask(int index)
    {
        // Without global info, the index is not stored and no "BroadcastTask" notification is
        // posted.
        if (JBNetworkGlobalInfo.mInstance == null)
        {
            return;
        }

        JBNetworkGlobalInfo.mInstance.taskIndex = index;

        NotificationCenter.GetInstance().PostNotification("BroadcastTask", this, System.EventArgs.Empty);
    }

    // 间谍任务完成
    public void SpyTaskFinish()
    {
        mScenePhotonView.RPC("OnSpyTaskFinish", PhotonTargets.All);
    }

    [RPC]
    public void OnSpyTaskFinish()
    {
        // Only the master resets the task round. If the master has no global info, it returns
        // before TaskSuccess, so its UI skips the success display while other clients still show
        // it.
        if (PhotonNetwork.isMasterClient) // MasterClient 重置任务
        {
            if (JBNetworkGlobalInfo.mInstance == null)
            {
                return;
            }

            JBNetworkGlobalInfo.mInstance.ResetForNewTaskRound();
        }

        UITaskManager.mInstance.TaskSuccess();
    }

    // 间谍任务失败
    public void SpyTaskFail()
    {
        mScenePhotonView.RPC("OnSpyTaskFail", PhotonTargets.All);
    }

    [RPC]
    public void OnSpyTaskFail()
    {
        if (JBNetworkGlobalInfo.mInstance == null)
        {
            return;
        }

        // 间谍被揭露
        JBNetworkGlobalInfo.mInstance.spyHasExposed = true;

        // A failed spy task also turns voting off on every client that has global info.
        JBNetworkGlobalInfo.mInstance.canVote = false;

        UITaskManager.mInstance.TaskFailed();
    }

    // 发送可投票状态给MasterClient
    public void SendCanVoteToMaster(bool canVote)
    {
        // Only the master's copy of canVote is written by this RPC.
        mScenePhotonView.RPC("OnSendCanVoteToMaster",
                         PhotonTargets.MasterClient, canVote);
    }

    [RPC]
    public void OnSendCanVoteToMaster(bool canVote)
    {
        if (JBNetworkGlobalInfo.mInstance == null)
        {
            return;
        }
        JBNetworkGlobalInfo.mInstance.canVote = canVote;
    }

    // 通知MasterClient 发起投票：参数玩家名字
    public void RequestSeekVoteToMaster(string name)
    {
        mScenePhotonView.RPC("OnRequestSeekVote",
                         PhotonTargets.MasterClient, name);
    }

    [RPC]
    public void OnRequestSeekVote(string name)
    {
        // The request reaches only the master client. What happens next is decided inside
        // ProcessVoteRequest.
        JBNetworkGlobalInfo.mInstance.ProcessVoteRequest(name);
    }

    // MasterClient通知所有玩家：发起投票命令
    public void StartVoteToAll(string name)
    {
        mScenePhotonView.RPC("OnStartVote",
                         PhotonTargets.All, name);
    }

    [RPC]
    public void OnStartVote(string name)
    {
        // Every client, the sender included, opens the vote UI for the named player.
        UIVoteManager.mInstance.ShowSeekVoteNode(name);
    }

    // 提交投票结果给MasterClient
    public void SubmitPlayerNameForVote(string name)
    {
        // Although the RPC name mentions an index, the payload is a player name string. The master
        // increments that name's vote count.
        mScenePhotonView.RPC("OnSubmitVoteIndex",
                         PhotonTargets.MasterClient, name);
    }

    [RPC]
    public void OnSubmitVoteIndex(string name)
    {
        if (JBNetworkGlobalInfo.mInstance == null)
        {
            return;
        }

        JBNetworkGlobalInfo.mInstance.IncreaseVotesForPlayer(name);
    }

    // 通知所有玩家：投票结果，如果result为空表示平票
    public void NotificationVoteResultToAll(string name)
    {
        mScenePhotonView.RPC("OnNotificationVoteResultToAll",
                         PhotonTargets.All, name);
    }

    [RPC]
    public void OnNotificationVoteResultToAll(string result)
    {
        // The string passed to NotificationVoteResultToAll arrives here as result and is handed to
        // the vote UI unchanged.
        UIVoteManager.mInstance.ShowVoteResult(result);
    }

    // 创建宝物
    public void CreatDropProp(DropPropItemInfo info)
    {


        // A null info sends nothing.
        if (info != null)
        {
            mScenePhotonView.RPC("OnCreatDropProp",
                             PhotonTargets.MasterClient, ProtoSerialize.Serialize<DropPropItemInfo>(info));
        }
    }

    [RPC]
    public void OnCreatDropProp(byte[] infoByte)
    {
        DropPropItemInfo info = ProtoSerialize.Deserialize<DropPropItemInfo>(infoByte);

        // The master client creates the networked dropped item from the received description.
        GameObject go = JBNetworkKit.mInstance.CreateNetworkDroppedItem(info);
    }

    // photonview 创建的道具
    public void DestroyDropProRPC(GameObject TodestoryGameobject)
    {
        DropPropItemInfo info = new DropPropItemInfo();

        // Only the view ID crosses the network. The master resolves it back to a GameObject before
        // destroying it.
        info.propsViewID = TodestoryGameobject.GetPhotonView().viewID;

        mScenePhotonView.RPC("DestroyedDropProRPC", PhotonTargets.MasterClient, ProtoSerialize.Serialize<DropPropItemInfo>(info));
    }

    [RPC]
    private void DestroyedDropProRPC(byte[] byteArrayPropsEventArgs)

    {
        DropPropItemInfo info = ProtoSerialize.Deserialize<DropPropItemInfo>(byteArrayPropsEventArgs);

        // If the view is already gone on the master, for example after a repeated request, the
        // request is ignored.
        if (PhotonView.Find(info.propsViewID) != null)
        {
            GameObject TodestoryGameobject = PhotonView.Find(info.propsViewID).gameObject;

            if (TodestoryGameobject != null)
            {
                // PhotonNetwork.Destroy removes the networked object for the whole room, not just
                // on the master.
                PhotonNetwork.Destroy(TodestoryGameobject);
            }
        }
    }

    public void DestroyNetworkAIRPC(GameObject TodestoryGameobject)
    {
        NetworkAIItemInfo info = new NetworkAIItemInfo();

        // Uses the same view-ID round trip as the dropped-prop path, but with a NetworkAIItemInfo
        // payload.
        info.NetworkAIViewID = TodestoryGameobject.GetPhotonView().viewID;

        mScenePhotonView.RPC("DestroyedNetworkAIRPC", PhotonTargets.MasterClient, ProtoSerialize.Serialize<NetworkAIItemInfo>(info));
    }

    [RPC]
    private void DestroyedNetworkAIRPC(byte[] byteArrayPropsEventArgs)
    {
        NetworkAIItemInfo info = ProtoSerialize.Deserialize<NetworkAIItemInfo>(byteArrayPropsEventArgs);

        if (PhotonView.Find(info.NetworkAIViewID) != null)
        {
            GameObject TodestoryGameobject = PhotonView.Find(info.NetworkAIViewID).gameObject;

            if (TodestoryGameobject != null)
            {
                PhotonNetwork.Destroy(TodestoryGameobject);
            }
        }
    }

    // 开箱子
    public void OpenChest(int index)
    {
        mScenePhotonView.RPC("OnOpenChest", PhotonTargets.All, ProtoSerialize.Serialize<int>(index));
    }



    [RPC]
    public void OnOpenChest(byte[] indexByte)
    {
        // The index must be valid in both chestViewIdList and chestStatusList of this client's
        // chestData, or the lookups throw.
        int index = ProtoSerialize.Deserialize<int>(indexByte);

        // Every client plays the open action on its own chest object.
        PhotonView.Find(JBNetworkGlobalInfo.mInstance.chestData.chestViewIdList[index]).gameObject.GetComponent<ChestPrefab>().OpenChest(index);

        if (PhotonNetwork.isMasterClient) // mstergclient保持记录
        {
            // Only the master records the chest as opened.
            JBNetworkGlobalInfo.mInstance.chestData.chestStatusList[index] = true;
        }
    }

    // 关箱子
    public void CloseChest(ChestInfo chestInfo)
    {
        mScenePhotonView.RPC("OnCloseChest", PhotonTargets.All, ProtoSerialize.Serialize<ChestInfo>(chestInfo));
    }



    [RPC]
    public void OnCloseChest(byte[] infoByte)
    {
        ChestInfo info = ProtoSerialize.Deserialize<ChestInfo>(infoByte);

        // Uses info.index the same way OnOpenChest uses its index, so that index must be valid in
        // every client's chestData.
        PhotonView.Find(JBNetworkGlobalInfo.mInstance.chestData.chestViewIdList[info.index]).gameObject.GetComponent<ChestPrefab>().CloseChest();

        // Unlike opening, closing clears the status flag on every client, not just the master.
        JBNetworkGlobalInfo.mInstance.chestData.chestStatusList[info.index] = false;

        // Stores the item list carried with the close event for that chest index, so each client's
        // contents follow the closer's list.
        GameDataKit.SetChestItemInfoListByIndex(JBNetworkGlobalInfo.mInstance.chestData, info.index, info.infoList);
    }

    //同步箱子数据
    public void SyncChestData(ChestData data)
    {
        mScenePhotonView.RPC("OnSyncChestData", PhotonTargets.All, ProtoSerialize.Serialize<ChestData>(data));
    }

    [RPC]
    public void OnSyncChestData(byte[] infoByte)
    {
        ChestData info = ProtoSerialize.Deserialize<ChestData>(infoByte);

        // Replaces the whole chestData object on every client, the sender included, so any earlier
        // local changes are overwritten.
        JBNetworkGlobalInfo.mInstance.chestData = info;
    }

    // 开门
    public void SetDoorStatus(DoorItemInfo doorItemInfo)  // (举行开关门动作，开关门，策划是否使用速度音效)
    {
        mScenePhotonView.RPC("OnSetDoorStatus", PhotonTargets.All, ProtoSerialize.Serialize<DoorItemInfo>(doorItemInfo));
    }

    [RPC]
    public void OnSetDoorStatus(byte[] doorItemInfo)
    {
        DoorItemInfo doorItemData = ProtoSerialize.Deserialize<DoorItemInfo>(doorItemInfo);

        // Each client applies the same DoorItemInfo through its local global info.
        JBLocalGlobalInfo.mInstance.UpdateDoorItem(doorItemData);
    }

    // 手铐 暂时没有使用
    public void SyncHandleStatus(string status, PhotonPlayer player)
    {
        // Sent to a single chosen player rather than broadcast.
        mScenePhotonView.RPC("OnSyncHandleStatus", player, status);
    }

    /// <summary>
    /// 刷新手铐及其他被铐住的玩家的镜像位置：字符串长度为11
    /// </summary>
    /// <param name="status">
    /// 手铐及其他被铐住的玩家的镜像角度：字符串长度11，依次判断其中包含的柜子名称
    ///  第0-1位：lockerName = "Prison Lock"
    ///  第2-3位：lockerName = "Cell Lock"
    ///  第4-5位：lockerName = "Cell Lock 2"
    ///  第6-7位：lockerName = "Cell Lock 3"
    ///  第8-9位：lockerName = "Cell Lock 4"
    ///  第10 位：手铐状态：1 铐住了
    /// </param>
    [RPC]
    public void OnSyncHandleStatus(string status)
    {
        // The raw status string is stored first, then every door item is refreshed, presumably
        // from that string.
        JBNetworkGlobalInfo.mInstance.handleStausStr = status;

        // 更新每个柜子
        JBLocalGlobalInfo.mInstance.UpdateAllDoorItem();
    }

    // 系统通知 暂时没有使用

    public void AddOneSystemMessage(string msg)
    {
        // Messages are serialized as strings and shown on every client, the sender included.
        mScenePhotonView.RPC("OnAddOneSystemMessage", PhotonTargets.All, ProtoSerialize.Serialize<string>(msg));
    }

    [RPC]
    public void OnAddOneSystemMessage(byte[] msgArg)
    {
        string msg = ProtoSerialize.Deserialize<string>(msgArg);

        UIMessageManager.mInstance.OnAddOneSystemMessage(msg);
    }

    // 玩家聊天 暂时没有使用

    public void AddOneChatMessage(string msg)
    {
        mScenePhotonView.RPC("OnAddOneChatMessage", PhotonTargets.All, ProtoSerialize.Serialize<string>(msg));
    }

    [RPC]
    public void OnAddOneChatMessage(byte[] msgArg)
    {
        string msg = ProtoSerialize.Deserialize<string>(msgArg);

        UIMessageManager.mInstance.TeamChat(msg);
    }

    // npc值
    public void SetNpcStatus(int arg)
    {
        // These NPC values reach only the master client, so only the master's JBNetworkGlobalInfo
        // holds them.
        mScenePhotonView.RPC("OnSetNpcStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<int>(arg));
    }

    [RPC]
    public void OnSetNpcStatus(byte[] arg)
    {
        int argTemp = ProtoSerialize.Deserialize<int>(arg);

        JBNetworkGlobalInfo.mInstance.npcStatus = argTemp;
    }

    // npc值2
    public void SetNpcStatus2(int arg)
    {
        mScenePhotonView.RPC("OnSetNpcStatus2", PhotonTargets.MasterClient, ProtoSerialize.Serialize<int>(arg));
    }

    [RPC]
    public void OnSetNpcStatus2(byte[] arg)
    {
        int argTemp = ProtoSerialize.Deserialize<int>(arg);

        JBNetworkGlobalInfo.mInstance.npcStatus2 = argTemp;
    }

    //  通知除了杀手以外的玩家都逃走
    public void SetPlayerLeaveByBoat(bool bLeave)
    {
        mScenePhotonView.RPC("OnSetPlayerLeaveByBoat", PhotonTargets.All, ProtoSerialize.Serialize<bool>(bLeave));
    }

    [RPC]
    public void OnSetPlayerLeaveByBoat(byte[] arg)
    {
        bool argTemp = ProtoSerialize.Deserialize<bool>(arg);

        // Each receiving client ends the game with this fixed result string, passed to GameOver
        // like the string in OnBroadcastGameOver.
        JBRoomLogic.mInstance.GameOver("true^Someone Escape Success By Boat! Robbers win.");
    }

    // 下水道的状态
    public void SetSewerStatus(bool isOpen)
    {
        // This setter and the ones after it up to the secret passage index all target
        // MasterClient, so only the master's JBNetworkGlobalInfo field changes.
        mScenePhotonView.RPC("OnSetSewerStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isOpen));
    }

    [RPC]
    public void OnSetSewerStatus(byte[] arg)
    {
        bool isOpenTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.sewerOpen = isOpenTemp;
    }

    // 电线状态
    public void SetWireStatus(bool isBroken)
    {
        mScenePhotonView.RPC("OnSetWireStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isBroken));
    }

    [RPC]
    public void OnSetWireStatus(byte[] arg)
    {
        bool isBrokenTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.wireBroken = isBrokenTemp;
    }

    // 打开直升机门
    public void SetPlaneDoorStatus(bool isOpen)
    {
        mScenePhotonView.RPC("OnSetPlaneDoorStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isOpen));
    }

    [RPC]
    public void OnSetPlaneDoorStatus(byte[] arg)
    {
        bool isOpenTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.planeDoorOpen = isOpenTemp;
    }

    // 打开警察局门
    public void SetCopOfficeDoorStatus(bool isOpen)
    {
        mScenePhotonView.RPC("OnSetCopOfficeDoorStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isOpen));
    }

    [RPC]
    public void OnSetCopOfficeDoorStatus(byte[] arg)
    {
        bool isOpenTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.copOfficeDoorOpen = isOpenTemp;
    }

    // 安装梯子
    public void SetLadderStatus(bool isSetup)
    {
        mScenePhotonView.RPC("OnSetLadderStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isSetup));
    }

    [RPC]
    public void OnSetLadderStatus(byte[] arg)
    {
        bool isSetupTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.ladderisSetup = isSetupTemp;
    }
    // 安装梯子2
    public void SetLadderStatus2(bool isSetup)
    {
        mScenePhotonView.RPC("OnSetLadderStatus2", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isSetup));
    }

    [RPC]
    public void OnSetLadderStatus2(byte[] arg)
    {
        bool isSetupTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.ladderisSetup2 = isSetupTemp;
    }

    // 安装帆
    public void SetSailsStatus(bool isSetup)
    {
        mScenePhotonView.RPC("OnSetSailsStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isSetup));
    }

    [RPC]
    public void OnSetSailsStatus(byte[] arg)
    {
        bool isSetupTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.sailisSetup = isSetupTemp;
    }

    // 安装方向盘
    public void SetRudderStatus(bool isSetup)
    {
        mScenePhotonView.RPC("OnSetRudderStatus", PhotonTargets.MasterClient, ProtoSerialize.Serialize<bool>(isSetup));
    }

    [RPC]
    public void OnSetRudderStatus(byte[] arg)
    {
        bool isSetupTemp = ProtoSerialize.Deserialize<bool>(arg);

        JBNetworkGlobalInfo.mInstance.rudderisSetup = isSetupTemp;
    }


    // 密道返回位置索引
    public void SetSecretPassageComeBackPositionIndex(int arg)
    {
        // The index goes only to the master client, as with the status setters above.
        mScenePhotonView.RPC("OnSetSecretPassageComeBackPositionIndex", PhotonTargets.MasterClient, ProtoSerialize.Serialize<int>(arg));
    }

    [RPC]
    public void OnSetSecretPassageComeBackPositionIndex(byte[] arg)
    {
        int argTemp = ProtoSerialize.Deserialize<int>(arg);

        JBNetworkGlobalInfo.mInstance.mSecretPassageComeBackRoomPositionIndex = argTemp;
    }

    /// <summary>
    /// 一 客户端实例请求 为皮肤请求获取PlayerSkinInfo
    /// </summary>
    /// <param name="fromPhotonPlayerOwerId"></param>
    /// <param name="toPhotonview"></param>
    public void SendSkinRequest(int fromPhotonPlayerOwerId, PhotonView toPhotonview)
    {
        // The requester sends its own player ID to the owner of toPhotonview. That owner's client
        // runs ReceiveSkinRequest and replies directly to the requester.
        mScenePhotonView.RPC("ReceiveSkinRequest",
                         toPhotonview.owner,
                         ProtoSerialize.Serialize<int>(fromPhotonPlayerOwerId));
    }

    /// <summary>
    /// 三 返回客户端实例的自己的皮肤数据
    /// 
    /// </summary>
    /// <param name="arg"></param>
    [RPC]
    public void ReceiveSkinRequest(byte[] arg)
    {
        int fromPhotonPlayerOwerId = ProtoSerialize.Deserialize<int>(arg);

        // If the requesting player has left and cannot be found, no reply is sent.
        PhotonPlayer requestplayer = PhotonPlayer.Find(fromPhotonPlayerOwerId);

        if (requestplayer != null)
        {
            PlayerSkinInfo info = new PlayerSkinInfo();

            // The reply carries this client's character view ID. The receiver matches it against
            // the view IDs in its networkPlayerList.
            info.id = JBRoomLogic.mInstance.localCharacter.photonView.viewID;

            // The local character's texture is turned into skin data by SkinManager before
            // sending.
            info.skinData = SkinManager.mInstance.SerializeSkinData(SkinManager.mInstance.myCharacterSkinEntity.tex);

            SendSkinInfo(info, requestplayer);
        }
    }

    #region 模型皮肤刷新

    /// <summary>
    /// Applies a received skin at once if its view ID matches a known network player; otherwise it
    /// queues the skin for the Update retry.
    /// </summary>
    private void RefreshMirrorSkin(PlayerSkinInfo skinInfo)
    {
        int arrayTempCount = JBLocalGlobalInfo.mInstance.networkPlayerList.Count;

        if (arrayTempCount > 0)
        {
            for (int i = 0; i < arrayTempCount; i++)
            {
                // For example, a skin with id 1001 is applied to whichever entry in
                // networkPlayerList has a PhotonView with viewID 1001.
                if (skinInfo.id == JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<PhotonView>().viewID)
                {
                    Material mat = SkinManager.DeserializeSkinDataToMat(skinInfo.skinData);

                    JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<RENetworkCharacter>().ChangedMirrorSkinMat(mat);

                    return;
                }
            }
            // No player matched the ID, so the skin waits in the queue for the timer.
            playerNeedToRefreshSkinList.Add(skinInfo);
        }
        else
        {
            playerNeedToRefreshSkinList.Add(skinInfo);
        }
    }

    /// <summary>
    /// Same matching as RefreshMirrorSkin but with no queuing on a miss. The caller removes the
    /// entry either way.
    /// </summary>
    private void RefreshMirrorSkinForUpdate(PlayerSkinInfo skinInfo)
    {
        int arrayTempCount = JBLocalGlobalInfo.mInstance.networkPlayerList.Count;

        if (arrayTempCount > 0)
        {
            for (int i = 0; i < arrayTempCount; i++)
            {
                if (skinInfo.id == JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<PhotonView>().viewID)
                {
                    Material mat = SkinManager.DeserializeSkinDataToMat(skinInfo.skinData);

                    JBLocalGlobalInfo.mInstance.networkPlayerList[i].GetComponent<RENetworkCharacter>().ChangedMirrorSkinMat(mat);

                    break;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// 四 再次向客户端实例发送皮肤信息
    /// </summary>
    /// <param name="skinInfo"></param>
    /// <param name="photonPlayer"></param>
    public void SendSkinInfo(PlayerSkinInfo skinInfo, PhotonPlayer photonPlayer)
    {
        // Sent only to the given player, which completes the request and reply exchange.
        mScenePhotonView.RPC("ReceiveSkinInfo",
                         photonPlayer,
                         ProtoSerialize.Serialize<PlayerSkinInfo>(skinInfo));
    }

    /// <summary>
    /// 五 更新皮肤信息
    /// </summary>
    /// <param name="arg"></param>
    [RPC]
    public void ReceiveSkinInfo(byte[] arg)
    {
        PlayerSkinInfo playerSkinInfo = ProtoSerialize.Deserialize<PlayerSkinInfo>(arg);

        // Only a successfully deserialized skin is applied or queued.
        if (playerSkinInfo != null)
        {
            RefreshMirrorSkin(playerSkinInfo);
        }
    }

    // IAP 补偿
    public void IAPCompensate(string tag_Num)
    {
        // Broadcast to all, so every client in the room runs the compensation with the same tag.
        mScenePhotonView.RPC("OnIAPCompensate", PhotonTargets.All, tag_Num);
    }

    [RPC]
    public void OnIAPCompensate(string tag_Num)
    {
        // Both an empty string and null count as an already-handled message and are skipped.
        if (tag_Num != string.Empty && tag_Num != null) // 为空表示该条消息已经处理回收掉
        {
            // The tag is read as name_number. For example, "Coin_50" gives name "Coin" and num 50,
            // which adds 50 coins.
            string name = tag_Num.Split('_')[0];

            // The part after the first underscore must parse as an int. Without an underscore the
            // index or the parse throws.
            int num = int.Parse(tag_Num.Split('_')[1]);

            // Zero or negative amounts are ignored. A name other than "Coin" is treated as a
            // warehouse item name.
            if (num > 0)
            {
                if (name == "Coin")
                {
                    UserdataController.AddCoin(num);
                }
                else
                {
                    UserdataController.AddWarehouseItemNum(name, num);
                }
            }
        }
    }
}
