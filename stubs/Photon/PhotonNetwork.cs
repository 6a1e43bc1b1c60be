// Stand-in for PUN classic's PhotonNetwork: a TCP client of stubs/PhotonServer (address from env PHOTON_SERVER, default
// 127.0.0.1:5055). A reader thread queues what arrives; the queue is dispatched on the frame loop (EngineHost.BeforeUpdate)
// as PUN does: callbacks go as messages to every active MonoBehaviour's GameObject, RPCs call [RPC] methods on the view's
// object, instantiations clone Resources prefabs, and nothing is dispatched while a scene load is pending.
// Observed views (components defining OnPhotonSerializeView) are written by their owner and read by the others 10 times a second.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class PhotonNetwork
{
    class Conn
    {
        public readonly TcpClient tcp = new TcpClient();
        public NetworkStream stream;
        public string version;
        public readonly ConcurrentQueue<byte[]> queue = new ConcurrentQueue<byte[]>();
    }

    static Conn conn;
    static ConnectionState state = ConnectionState.Disconnected;
    static readonly PhotonPlayer localPlayer = new PhotonPlayer(-1, "");
    internal static readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    static readonly Dictionary<int, GameObject> instantiated = new Dictionary<int, GameObject>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static int masterId, lastViewN, ping;
    static bool loading, settling;
    static float sendTimer, pingTimer;
    static readonly Stopwatch clock = Stopwatch.StartNew();

    static PhotonNetwork()
    {
        PhotonWire.WriteExtra = (v, w) =>
        {
            if (v is Vector2 a) { w.Write((byte)13); w.Write(a.x); w.Write(a.y); }
            else if (v is Vector3 b) { w.Write((byte)14); w.Write(b.x); w.Write(b.y); w.Write(b.z); }
            else if (v is Quaternion q) { w.Write((byte)15); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
            else return false;
            return true;
        };
        PhotonWire.ReadExtra = (t, r) =>
        {
            if (t == 13) return new Vector2(r.ReadSingle(), r.ReadSingle());
            if (t == 14) return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (t == 15) return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            throw new InvalidDataException("unknown Photon type tag " + t);
        };
    }

    public static ServerSettings PhotonServerSettings { get; } = new ServerSettings();
    public static bool connected { get { return state == ConnectionState.Connected; } }
    public static ConnectionState connectionState { get { return state; } }
    public static PhotonPlayer player { get { return localPlayer; } }
    public static Room room { get; private set; }
    public static bool isMasterClient { get { return room != null && masterId == localPlayer.ID; } }

    public static void ConnectUsingSettings(string gameVersion)
    {
        if (state != ConnectionState.Disconnected) return;
        Hook();
        state = ConnectionState.Connecting;
        conn = new Conn { version = gameVersion };
        new Thread(ReadLoop) { IsBackground = true }.Start(conn);
    }

    // One server stands for every region.
    public static void ConnectToBestCloudServer(string gameVersion)
    {
        ConnectUsingSettings(gameVersion);
    }

    /// <summary>
    /// Unlike PUN, which sends OnLeftRoom and OnDisconnectedFromPhoton, disconnecting here sends no
    /// message: room, players and networked objects are only dropped locally.
    /// </summary>
    public static void Disconnect()
    {
        if (conn == null) return;
        conn.tcp.Close();
        conn = null;
        state = ConnectionState.Disconnected;
        LeftRoom();
    }

    /// <summary>
    /// The typedLobby argument is ignored here and by JoinOrCreateRoom, unlike PUN, where it picks
    /// the lobby whose list shows the room; all rooms share one list.
    /// </summary>
    public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        SendCreate(roomName, roomOptions, false);
    }

    public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        SendCreate(roomName, roomOptions, true);
    }

    public static void JoinRoom(string roomName)
    {
        if (connected && room == null) Send(PhotonWire.Join, roomName, localPlayer.name);
    }

    public static void JoinRandomRoom()
    {
        if (connected && room == null) Send(PhotonWire.JoinRandom, localPlayer.name);
    }

    public static RoomInfo[] GetRoomList()
    {
        return (RoomInfo[])roomList.Clone();
    }

    // Incoming messages wait until the new scene is built.
    public static void LoadLevel(string levelName)
    {
        Hook();
        loading = true;
        Application.LoadLevel(levelName);
    }

    /// <summary>
    /// The group argument is ignored here, unlike PUN, which sets it as the new view's interest
    /// group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (room == null) return null;
        int id;
        do id = localPlayer.ID * 1000 + ++lastViewN; while (PhotonView.Find(id) != null);
        return NetInstantiate(prefabName, position, rotation, id, false);
    }

    /// <summary>
    /// Both group and data are ignored here, so the spawned object gets no instantiation data,
    /// unlike PUN, which passes data on to every client.
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient) return null;
        int id = 1;
        while (PhotonView.Find(id) != null) id++;
        return NetInstantiate(prefabName, position, rotation, id, true);
    }

    /// <summary>
    /// Any client may remove any networked object here, while PUN refuses with an error unless the
    /// caller owns the view or is the master client.
    /// </summary>
    public static void Destroy(GameObject targetGo)
    {
        PhotonView v = targetGo.GetComponent<PhotonView>();
        if (v != null && instantiated.ContainsKey(v.viewID)) Send(PhotonWire.Destroy, v.viewID);
        DestroyLocal(targetGo);
    }

    public static int GetPing()
    {
        return ping;
    }

    internal static void Send(byte op, params object[] values)
    {
        Conn c = conn;
        if (c == null || c.stream == null) return;
        try { PhotonWire.Send(c.stream, PhotonWire.Frame(op, values)); }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    // target: -1 all, 0 master client, else an actor number. Targets that include this client run here at once.
    internal static void RpcTo(PhotonView view, string methodName, int target, object[] parameters)
    {
        if (parameters == null) parameters = new object[0];
        bool local = target == -1 || (target == 0 ? isMasterClient : target == localPlayer.ID);
        if (room != null && (target == -1 || !local))
            Send(PhotonWire.Rpc, target, PhotonWire.Pack(view.viewID, methodName, parameters));
        if (local) ExecuteRpc(view, methodName, parameters);
    }

    static void SendCreate(string roomName, RoomOptions o, bool joinIfExists)
    {
        if (!connected || room != null) return;
        if (o == null) o = new RoomOptions();
        Send(PhotonWire.Create, roomName, o.isVisible, o.isOpen, o.maxPlayers, o.customRoomProperties ?? new Hashtable(),
            o.customRoomPropertiesForLobby ?? new string[0], localPlayer.name, joinIfExists);
    }

    static void Hook()
    {
        EngineHost.BeforeUpdate -= OnFrame;
        EngineHost.BeforeUpdate += OnFrame;
        EngineHost.SceneLoaded -= OnSceneLoaded;
        EngineHost.SceneLoaded += OnSceneLoaded;
    }

    // Held one frame more: the new scene's Start methods run before the first message, as PUN dispatches in an Update.
    static void OnSceneLoaded(string sceneName)
    {
        settling = true;
    }

    static void ReadLoop(object o)
    {
        Conn c = (Conn)o;
        try
        {
            string a = Environment.GetEnvironmentVariable("PHOTON_SERVER");
            if (string.IsNullOrEmpty(a)) a = "127.0.0.1:5055";
            int colon = a.LastIndexOf(':');
            c.tcp.Connect(a.Substring(0, colon), int.Parse(a.Substring(colon + 1)));
            c.tcp.NoDelay = true;
            c.stream = c.tcp.GetStream();
            PhotonWire.Send(c.stream, PhotonWire.Frame(PhotonWire.Hello, c.version));
            byte[] f;
            while ((f = PhotonWire.Receive(c.stream)) != null) c.queue.Enqueue(f);
        }
        catch (Exception) { }
        c.queue.Enqueue(null); // end of the connection (or failure to connect)
    }

    static void OnFrame()
    {
        if (settling)
        {
            settling = loading = false;
            return;
        }
        Conn c = conn;
        byte[] f;
        while (c != null && conn == c && !loading && EngineHost.PendingScene == null && c.queue.TryDequeue(out f))
        {
            try { Handle(f); }
            catch (Exception e) { Debug.Log("PhotonNetwork: " + e); }
        }
        if (conn == null || state != ConnectionState.Connected || loading || EngineHost.PendingScene != null) return;
        if ((pingTimer += Time.deltaTime) >= 2f)
        {
            pingTimer = 0f;
            Send(PhotonWire.Ping, clock.ElapsedMilliseconds);
        }
        if ((sendTimer += Time.deltaTime) >= 0.1f)
        {
            sendTimer = 0f;
            if (room != null && room.count > 1) SendViews();
        }
    }

    static void Handle(byte[] f)
    {
        // A lost connection raises OnFailedToConnectToPhoton only while still connecting, and
        // raises nothing once connected, whereas PUN also sends OnDisconnectedFromPhoton.
        if (f == null)
        {
            bool failed = state == ConnectionState.Connecting;
            conn = null;
            state = ConnectionState.Disconnected;
            LeftRoom();
            if (failed) Broadcast("OnFailedToConnectToPhoton", null);
            return;
        }
        object[] a = PhotonWire.Unpack(f);
        switch (f[0])
        {
            case PhotonWire.Welcome:
                state = ConnectionState.Connected;
                Broadcast("OnConnectedToPhoton", null);
                Broadcast("OnJoinedLobby", null);
                break;
            case PhotonWire.RoomList:
            {
                object[] l = (object[])a[0];
                roomList = new RoomInfo[l.Length];
                for (int i = 0; i < l.Length; i++)
                {
                    object[] r = (object[])l[i];
                    roomList[i] = new RoomInfo { nameField = (string)r[0], openField = (bool)r[1], count = (int)r[2], max = (int)r[3], props = (Hashtable)r[4] };
                }
                Broadcast("OnReceivedRoomListUpdate", null);
                break;
            }
            case PhotonWire.Joined:
            {
                localPlayer.ID = (int)a[1];
                masterId = (int)a[2];
                room = new Room { nameField = (string)a[3], openField = (bool)a[4], max = (int)a[5], props = (Hashtable)a[6] };
                players.Clear();
                foreach (object[] p in (object[])a[7])
                    players[(int)p[0]] = (int)p[0] == localPlayer.ID ? localPlayer : new PhotonPlayer((int)p[0], (string)p[1]);
                room.count = players.Count;
                roomList = new RoomInfo[0];
                lastViewN = 0;
                if ((bool)a[0]) Broadcast("OnCreatedRoom", null);
                Broadcast("OnJoinedRoom", null);
                break;
            }
            case PhotonWire.JoinFailed:
                Broadcast((int)a[0] == 0 ? "OnPhotonCreateRoomFailed" : (int)a[0] == 1 ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed", null);
                break;
            case PhotonWire.PlayerJoined:
            {
                PhotonPlayer p = new PhotonPlayer((int)a[0], (string)a[1]);
                players[p.ID] = p;
                room.count = players.Count;
                Broadcast("OnPhotonPlayerConnected", p);
                break;
            }
            case PhotonWire.PlayerLeft:
            {
                int actor = (int)a[0];
                PhotonPlayer p = PhotonPlayer.Find(actor);
                players.Remove(actor);
                room.count = players.Count;
                masterId = (int)a[1];
                foreach (KeyValuePair<int, GameObject> e in new List<KeyValuePair<int, GameObject>>(instantiated))
                    if (e.Key / 1000 == actor) DestroyLocal(e.Value);
                if (p != null) Broadcast("OnPhotonPlayerDisconnected", p);
                break;
            }
            case PhotonWire.RoomOpen:
                room.openField = (bool)a[0];
                break;
            case PhotonWire.Instantiate:
            {
                object[] p = PhotonWire.Unpack((byte[])a[2]);
                if (PhotonView.Find((int)a[1]) == null) Spawn((string)p[0], (Vector3)p[1], (Quaternion)p[2], (int)a[1]);
                break;
            }
            case PhotonWire.Destroy:
            {
                GameObject go;
                if (instantiated.TryGetValue((int)a[0], out go)) DestroyLocal(go);
                break;
            }
            case PhotonWire.Rpc:
            {
                object[] p = PhotonWire.Unpack((byte[])a[1]);
                PhotonView v = PhotonView.Find((int)p[0]);
                if (v == null) Debug.Log("PhotonNetwork: RPC " + p[1] + " for missing view " + p[0]);
                else ExecuteRpc(v, (string)p[1], (object[])p[2]);
                break;
            }
            case PhotonWire.Serialize:
            {
                object[] p = PhotonWire.Unpack((byte[])a[1]);
                PhotonView v = PhotonView.Find((int)p[0]);
                if (v != null && !v.isMine) Observe(v, new PhotonStream(false, (object[])p[1]));
                break;
            }
            case PhotonWire.Pong:
                ping = (int)(clock.ElapsedMilliseconds - (long)a[0]);
                break;
        }
    }

    // Leaving the room (by disconnecting) removes every networked object, as PUN's clean-up does.
    static void LeftRoom()
    {
        foreach (GameObject go in new List<GameObject>(instantiated.Values)) DestroyLocal(go);
        room = null;
        players.Clear();
        localPlayer.ID = -1;
        masterId = 0;
        roomList = new RoomInfo[0];
    }

    static GameObject NetInstantiate(string prefabName, Vector3 position, Quaternion rotation, int id, bool scene)
    {
        GameObject go = Spawn(prefabName, position, rotation, id);
        if (go != null) Send(PhotonWire.Instantiate, id, scene, PhotonWire.Pack(prefabName, position, rotation));
        return go;
    }

    // The view ID is set on the prefab while it is cloned, so the clone's Awake already sees it.
    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int id)
    {
        GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        PhotonView pv = prefab == null ? null : prefab.GetComponent<PhotonView>();
        if (pv == null)
        {
            Debug.Log("PhotonNetwork: no prefab with a PhotonView named " + prefabName);
            return null;
        }
        pv.id = id;
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        pv.id = 0;
        go.GetComponent<PhotonView>().viewID = id;
        instantiated[id] = go;
        return go;
    }

    static void DestroyLocal(GameObject go)
    {
        if (go == null) return;
        PhotonView v = go.GetComponent<PhotonView>();
        if (v != null)
        {
            instantiated.Remove(v.viewID);
            v.Unregister();
        }
        UnityEngine.Object.Destroy(go);
    }

    // Sends a no-argument or one-argument message to every GameObject with an active MonoBehaviour.
    static void Broadcast(string methodName, object arg)
    {
        HashSet<GameObject> seen = new HashSet<GameObject>();
        foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            GameObject go = mb == null ? null : mb.gameObject;
            if (go == null || !seen.Add(go)) continue;
            if (arg == null) go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(methodName, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Methods of that name declared on the type or its bases, public or not (an override counts once).
    static IEnumerable<MethodInfo> Methods(Type t, string name)
    {
        for (; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (mi.Name == name && mi.GetBaseDefinition().DeclaringType == t) yield return mi;
    }

    /// <summary>
    /// A method matches only if it takes exactly the sent arguments, unlike PUN, which also accepts
    /// an [RPC] method with an extra last PhotonMessageInfo parameter and fills it with the sender.
    /// </summary>
    static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo mi in Methods(mb.GetType(), methodName))
            {
                ParameterInfo[] ps = mi.GetParameters();
                if (!mi.IsDefined(typeof(UnityEngine.RPC), true) || ps.Length != args.Length) continue;
                object[] call = (object[])args.Clone();
                for (int i = 0; i < ps.Length; i++)
                    if (ps[i].ParameterType.IsEnum && call[i] is int) call[i] = Enum.ToObject(ps[i].ParameterType, call[i]);
                found = true;
                mi.Invoke(mb, call);
            }
        if (!found) Debug.Log("PhotonNetwork: no [RPC] method " + methodName + " on view " + view.viewID);
    }

    static void Observe(PhotonView view, PhotonStream stream)
    {
        // The info given to OnPhotonSerializeView carries no sender or timestamp here, unlike the
        // one PUN passes.
        PhotonMessageInfo info = new PhotonMessageInfo();
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo mi in Methods(mb.GetType(), "OnPhotonSerializeView"))
                if (mi.GetParameters().Length == 2) mi.Invoke(mb, new object[] { stream, info });
    }

    static void SendViews()
    {
        foreach (PhotonView v in new List<PhotonView>(PhotonView.views.Values))
        {
            if (v == null || !v.isMine || !v.gameObject.activeInHierarchy) continue;
            PhotonStream s = new PhotonStream(true, null);
            try { Observe(v, s); }
            catch (Exception e) { Debug.Log("PhotonNetwork: " + e); continue; }
            if (s.Count > 0) Send(PhotonWire.Serialize, PhotonWire.Pack(v.viewID, s.ToArray()));
        }
    }
}
