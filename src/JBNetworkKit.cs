/*
 * Wraps PhotonNetwork for one scene component: it connects to the cloud with a region and a
 * version string set up in Awake, creates and joins rooms, and spawns or removes networked scene
 * objects from the master client. Photon's callback methods pass results to the lobby UI singleton
 * when one exists, stopping its timeout and showing a dialog. A timer driven by Update checks the
 * connection every few seconds and either reconnects in the lobby scene or asks the game UI to
 * show a disconnect tip. The isNeedDisconnect flag, cleared when a room is created or joined,
 * decides whether disabling this component drops the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class JBNetworkKit : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to run Awake; OnDestroy on any instance sets it back to null.
    /// </summary>
    public static JBNetworkKit mInstance;
    /// <summary>
    /// Built in Awake and passed to every connect call here; Photon uses this string to keep
    /// clients of different versions apart.
    /// </summary>
    private string gameVersion = string.Empty;

    /// <summary>
    /// Seconds added up since the last connection check; CheckConnectionState sets it back to 0
    /// once it reaches the 3-second interval, so at 60 fps the check runs about every 180 frames.
    /// </summary>
    private float mOpTimeForCheckConnectionState = 0f;
    private static float OPIntervalForCheckConnectionState = 3f;

    /// <summary>
    /// Reused buffer returned by GetRoomList; callers get the same list object each time, and the
    /// next call refills it.
    /// </summary>
    private List<RoomInfo> mRoominfoList = new List<RoomInfo>();

    //连接成功大厅
    public bool mConnectedToLobby = false;

    //用于Photon 引擎连接
    private bool isNeedDisconnect = true;

    public bool IsNeedDisconnect
    {
        get { return isNeedDisconnect; }
        set { isNeedDisconnect = value; }
    }

    void OnDisable()
    {
        // Skips the disconnect once CreateRoom or OnJoinedRoom has cleared the flag, so the
        // session is kept after a room is entered; only the IsNeedDisconnect setter can turn it
        // back on.
        if (isNeedDisconnect && PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }

    public void DisconnectPhotonNetwork()
    {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }

    //登录主机在玩家端，这个函数判断玩家是否是主机
    public bool isMasterClient
    {
        get { return PhotonNetwork.isMasterClient; }
    }

    //连接到photon服务器
    public void ConnectToNetwork(string gameVersion)
    {
        PhotonNetwork.ConnectUsingSettings(gameVersion);
    }

    public void ConnectToBestCloudServer(string gameVersion)
    {
        PhotonNetwork.ConnectToBestCloudServer(gameVersion);
    }

    // Use this for initialization
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }

        //Init Photon
        PhotonNetwork.PhotonServerSettings.AppID = "YOUR_PHOTON_APP_ID";  

        // For example, a photonGameVersion of 5 gives "JB2_ios_5".
        gameVersion = "JB2_ios_" + GameVersionController.photonGameVersion;
    }

    void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    // Use this for initialization
    private void Start()
    {
        //连接到photon服务器
        if (!PhotonNetwork.connected)
            SwitchServerRegion(UserdataController.GetDefaultServer());
    }

    void Update()
    {
        CheckConnectionState();
    }


    //创建房间
    public void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // Clearing the flag before the request keeps OnDisable from dropping the connection while
        // the room is being joined or created.
        isNeedDisconnect = false;
        // Joins the named room if it exists, otherwise creates it with the given options.
        PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, typedLobby);
    }

    public void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
    {
        isNeedDisconnect = false;
        // The creator's username is stored as a custom room property and listed in
        // customRoomPropertiesForLobby so it shows up in the RoomInfo entries seen from the lobby.
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
        roomProperties.Add("creator", UserdataController.GetUsername());

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = isVisible;
        roomOptions.isOpen = isOpen;
        roomOptions.maxPlayers = maxPlayers;
        roomOptions.customRoomProperties = roomProperties;
        roomOptions.customRoomPropertiesForLobby = new[] { "creator" };
        // An empty name with the Default type targets Photon's default lobby.
        TypedLobby typedLobby = new TypedLobby(String.Empty, LobbyType.Default);
        // Unlike the other overload, this fails through OnPhotonCreateRoomFailed if the name is
        // already taken.
        PhotonNetwork.CreateRoom(roomName, roomOptions, typedLobby);
    }

    //加入房间
    public void JoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    public void JoinRandomRoom()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    void OnJoinedLobby()
    {
        mConnectedToLobby = true;
    }

    public List<RoomInfo> GetRoomList()
    {
        // Copies Photon's current snapshot into the shared buffer; an empty server list gives an
        // empty list, not null.
        mRoominfoList.Clear();
        RoomInfo[] roomList = PhotonNetwork.GetRoomList();
        foreach (RoomInfo roomInfo in roomList)
        {
            mRoominfoList.Add(roomInfo);
        }

        return mRoominfoList;
    }

    //连接上photon服务器
    void OnConnectedToPhoton()
    {
    }


    // CLIENT METHODS FOR CREATING AND JOINING ROOMS

    //此方法在创建房间后调用
    void OnCreatedRoom()
    {
        if (UINewLobbyDirector.mInstance != null)
        {
            UINewLobbyDirector.mInstance.StopRoomExcuteTimeOut();
        }
    }

    //此方法在加入房间后调用
    void OnJoinedRoom()
    {
        if (UINewLobbyDirector.mInstance != null)
        {
            UINewLobbyDirector.mInstance.StopRoomExcuteTimeOut();
        }

        // The flag is cleared before the level load so that, if this component is disabled during
        // it, OnDisable leaves the connection open.
        isNeedDisconnect = false;
        PhotonNetwork.LoadLevel("GameScene_1");
    }

    //快速加入房间失败后运行此事件
    public void OnPhotonRandomJoinFailed()
    {
        if (UINewLobbyDirector.mInstance != null)
        {
            UINewLobbyDirector.mInstance.HideLoadingDialog();
            UINewLobbyDirector.mInstance.StopRoomExcuteTimeOut();
            UINewLobbyDirector.mInstance.ShowDialogOneButton("Room is full or not exist!");
        }
    }


    //创建房间失败后运行
    void OnPhotonCreateRoomFailed()
    {
        if (UINewLobbyDirector.mInstance != null)
        {
            UINewLobbyDirector.mInstance.HideLoadingDialog();
            UINewLobbyDirector.mInstance.StopRoomExcuteTimeOut();
            UINewLobbyDirector.mInstance.ShowDialogOneButton("Room Name Already Exists!");
        }
    }


    //加入目标房间失败后运行
    void OnPhotonJoinRoomFailed()
    {
        if (UINewLobbyDirector.mInstance != null)
        {
            UINewLobbyDirector.mInstance.HideLoadingDialog();
            UINewLobbyDirector.mInstance.StopRoomExcuteTimeOut();
            UINewLobbyDirector.mInstance.ShowDialogOneButton("Room is full or not exist!");
        }
    }

    public GameObject CreateNetworkDroppedItem(DropPropItemInfo info)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // pos and rotation are underscore-separated triples; for example "1.5_0_-2" becomes
            // (1.5, 0, -2), and the rotation is read as Euler degrees.
            string[] posArr = info.pos.Split('_');
            string[] rotationArr = info.rotation.Split('_');
            Vector3 globalPosition = new Vector3(float.Parse(posArr[0]), float.Parse(posArr[1]), float.Parse(posArr[2]));
            Vector3 rotation = new Vector3(float.Parse(rotationArr[0]), float.Parse(rotationArr[1]), float.Parse(rotationArr[2]));
            GameObject go;
            
            if (info.isAi)
            {
                // Scene objects belong to the room rather than to the master client, so they
                // remain if the master leaves.
                go = PhotonNetwork.InstantiateSceneObject("AIDropPropPrefab", globalPosition, Quaternion.Euler(rotation), 0,
                    null);
            }
            else
            {
                go = PhotonNetwork.InstantiateSceneObject("DropPropPrefab", globalPosition, Quaternion.Euler(rotation), 0,
                    null);
            }
            
            // The info is set only on the local instance returned by InstantiateSceneObject.
            go.GetComponent<DropPropPrefab>().itemInfo = info;
            return go;
        }
        // Non-master clients get null and spawn nothing.
        return null;
    }

    public void DestroyDropProRPC(GameObject go)
    {
        JBRPC.mInstance.DestroyDropProRPC(go);
    }

    public GameObject CreateNetworkAIItem(string prefabName, Vector3 globalPosition, Vector3 rotation)
    {
        if (PhotonNetwork.isMasterClient)
        {
            GameObject go = PhotonNetwork.InstantiateSceneObject(prefabName, globalPosition, Quaternion.Euler(rotation), 0, null);

            if (JBNetworkGlobalInfo.mInstance != null)
            {
                // Count of live networked AI, raised here and lowered in DestroyNetworkAIRPC; the
                // count is skipped when the global info object is absent.
                JBNetworkGlobalInfo.mInstance.mNetworkAINum++;
            }
            return go;
        }
        return null;
    }

    public void DestroyNetworkAIRPC(GameObject go)
    {
        int viewID = go.GetPhotonView().viewID;
        // Without the global info object the method returns before both the decrement and the
        // destroy RPC.
        if (JBNetworkGlobalInfo.mInstance == null)
        {
            return;
        }

        JBNetworkGlobalInfo.mInstance.mNetworkAINum--;

        JBRPC.mInstance.DestroyNetworkAIRPC(go);
    }

    public int GetNetworkAINum()
    {
        return JBNetworkGlobalInfo.mInstance.mNetworkAINum;
    }

    //连接到photon服务器失败
    void OnFailedToConnectToPhoton()
    {
        if (UINewLobbyDirector.mInstance != null)
        {
            UINewLobbyDirector.mInstance.HideLoadingDialog();
            UINewLobbyDirector.mInstance.StopRoomExcuteTimeOut();
            UINewLobbyDirector.mInstance.ShowDialogOneButton("Network isn't connected!");
        }
    }

    //接收到房间列表的更新
    void OnReceivedRoomListUpdate()
    {
    }


    //CLIENT METHODS FOR MATCH MAKING
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // Only the master announces joins and pushes state, so each newcomer gets one copy of each
        // sync.
        if (PhotonNetwork.isMasterClient)
        {
            UIMessageManager.mInstance.AddOneSystemMessage(ToolClass.ColorString(player.name, "#FF0000") + " join the room.");

            //给新进入的玩家发送宝箱数据
            StartCoroutine(SyncChestDataCoroutine());
            //给新进入的玩家发送防卡死消息
            StartCoroutine(SyncHandleStatusCoroutine(player));
        }
    }

    IEnumerator SyncChestDataCoroutine()
    {
        // Waits 0.4 s before sending; the chest data is read when the coroutine resumes, not at
        // join time.
        yield return new WaitForSeconds(0.4f);
        JBRPC.mInstance.SyncChestData(JBNetworkGlobalInfo.mInstance.chestData);
    }

    IEnumerator SyncHandleStatusCoroutine(PhotonPlayer player)
    {
        yield return new WaitForSeconds(0.4f);
        // Unlike the chest sync, this one passes the joining player as the target.
        JBRPC.mInstance.SyncHandleStatus(JBNetworkGlobalInfo.mInstance.handleStausStr, player);
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            UIMessageManager.mInstance.AddOneSystemMessage(ToolClass.ColorString(player.name, "#FF0000") + " leave the room.");
        }
    }

    public bool NeedSwitchServer(JBServerRegion sr)
    {
        // Returns true when the current preferred region differs from sr; for example, preferred
        // eu with sr US gives true. Regions not in the switch fall through to false.
        switch (PhotonNetwork.PhotonServerSettings.PreferredRegion)
        {
            case CloudRegionCode.us://美国服务器
                if (sr != JBServerRegion.US)
                {
                    return true;
                }
                break;
            case CloudRegionCode.eu://欧洲

                if (sr != JBServerRegion.EU)
                {
                    return true;
                }
                break;
            case CloudRegionCode.asia://亚洲
                if (sr != JBServerRegion.ASIA)
                {
                    return true;
                }
                break;
            case CloudRegionCode.jp://日本
                if (sr != JBServerRegion.JP)
                {
                    return true;
                }
                break;
            case CloudRegionCode.au://澳洲
                if (sr != JBServerRegion.AU)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    //切换photon服务区域
    public void SwitchServerRegion(JBServerRegion sr)
    {
        // A region outside these five leaves PreferredRegion unchanged but is still saved and
        // still triggers the reconnect below.
        switch (sr)
        {
            case JBServerRegion.US:
                PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.us;
                break;
            case JBServerRegion.EU:
                PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.eu;
                break;
            case JBServerRegion.ASIA:
                PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.asia;
                break;
            case JBServerRegion.JP:
                PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.jp;
                break;
            case JBServerRegion.AU:
                PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.au;
                break;
        }

        // Saved as its int value so that the next Start connects to the same region.
        UserdataController.SetDefaultServer((int) sr);
        //切换服务器区域，要把之前的断开再重连
        PhotonNetwork.Disconnect();
        // The disconnect and reconnect both run even if no connection was open.
        ConnectToNetwork(gameVersion);
    }

    private void CheckConnectionState()
    {
        mOpTimeForCheckConnectionState = mOpTimeForCheckConnectionState + Time.deltaTime;
        if (mOpTimeForCheckConnectionState >= OPIntervalForCheckConnectionState)
        {
            mOpTimeForCheckConnectionState = 0f;

            // In the lobby scene, a dropped connection is retried every 3 seconds until it
            // connects; in any other scene, the game UI is asked for a disconnect tip at each
            // interval instead.
            if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                if (Application.loadedLevelName == "UINewLobby")
                {
                    PhotonNetwork.ConnectUsingSettings(gameVersion);
                }
                else
                {
                    UIGameManager.mInstance.PopDisconnectTipNode();
                }
            }
        }
    }

    public int GetPing()
    {
        // Round-trip time in milliseconds as reported by Photon.
        return PhotonNetwork.GetPing();
    }

    public ConnectionState GetConnectionState()
    {
        return PhotonNetwork.connectionState;
    }
}
