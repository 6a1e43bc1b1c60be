// Stand-in for the Photon game server (one server for every region): a relay on loopback at the port of env PHOTON_SERVER
// (default 127.0.0.1:5055). It keeps rooms, players, the master client and room-cached instantiations, relays instantiations,
// destroys, RPCs and serialized views (opaque payloads), and sends the room list to clients in the lobby.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using ExitGames.Client.Photon;

public static class Program
{
    class Client
    {
        public int id, actor;
        public TcpClient tcp;
        public NetworkStream stream;
        public bool inLobby;
        public Room room;
        public string name = "";
    }

    class Cached
    {
        public int viewId, owner;
        public bool scene;
        public byte[] frame;
    }

    class Room
    {
        public string name;
        public bool open, visible;
        public int max, master, nextActor = 1;
        public Hashtable props;
        public string[] lobbyKeys;
        public readonly List<Client> players = new List<Client>();
        public readonly List<Cached> cache = new List<Cached>();
    }

    static readonly object gate = new object();
    static readonly List<Client> clients = new List<Client>();
    static readonly List<Room> rooms = new List<Room>();
    static TcpListener listener;

    public static int Main()
    {
        string a = Environment.GetEnvironmentVariable("PHOTON_SERVER");
        if (string.IsNullOrEmpty(a)) a = "127.0.0.1:5055";
        int port = int.Parse(a.Substring(a.LastIndexOf(':') + 1));
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        using PosixSignalRegistration sigInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
        using PosixSignalRegistration sigTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
        Log("listening on 127.0.0.1:" + port);
        int next = 0;
        try
        {
            while (true)
            {
                TcpClient t = listener.AcceptTcpClient();
                t.NoDelay = true;
                Client c = new Client { id = ++next, tcp = t, stream = t.GetStream() };
                lock (gate) clients.Add(c);
                new Thread(Serve) { IsBackground = true }.Start(c);
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        lock (gate) foreach (Client c in clients) c.tcp.Close();
        Log("stopped");
        return 0;
    }

    static void Stop(PosixSignalContext ctx)
    {
        ctx.Cancel = true;
        listener.Stop();
    }

    static void Log(string s)
    {
        Console.WriteLine(s);
    }

    static void Serve(object o)
    {
        Client c = (Client)o;
        try
        {
            byte[] f;
            while ((f = PhotonWire.Receive(c.stream)) != null)
                lock (gate) Handle(c, f[0], PhotonWire.Unpack(f));
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        catch (Exception e) { Log("client " + c.id + " error: " + e.Message); }
        lock (gate)
        {
            Leave(c);
            clients.Remove(c);
        }
        c.tcp.Close();
        Log("client " + c.id + " disconnected");
    }

    static void Send(Client c, byte[] frame)
    {
        try { PhotonWire.Send(c.stream, frame); }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    // To everyone in the room except one player (or no one).
    static void ToRoom(Room r, Client except, byte[] frame)
    {
        foreach (Client p in r.players)
            if (p != except) Send(p, frame);
    }

    static bool Full(Room r)
    {
        return r.max > 0 && r.players.Count >= r.max;
    }

    static void Handle(Client c, byte op, object[] v)
    {
        Room r = c.room;
        switch (op)
        {
            case PhotonWire.Hello:
                c.inLobby = true;
                // The version is only logged, so clients of different game versions see and join
                // the same rooms, unlike Photon, where PUN keeps them apart by version.
                Log("client " + c.id + " connected (version " + v[0] + ")");
                Send(c, PhotonWire.Frame(PhotonWire.Welcome));
                Send(c, RoomListFrame());
                break;
            case PhotonWire.Create:
            {
                string n = (string)v[0];
                c.name = (string)v[6] ?? "";
                Room found = rooms.Find(x => x.name == n);
                if (found != null && (bool)v[7]) { Join(c, found, 1); break; }
                if (found != null || r != null) { Fail(c, 0, "create " + n); break; }
                r = new Room
                {
                    name = string.IsNullOrEmpty(n) ? Guid.NewGuid().ToString() : n, visible = (bool)v[1], open = (bool)v[2],
                    max = (int)v[3], props = (Hashtable)v[4], lobbyKeys = (string[])v[5]
                };
                rooms.Add(r);
                Log("room " + r.name + " created (max " + r.max + ")");
                Enter(c, r, true);
                break;
            }
            case PhotonWire.Join:
                c.name = (string)v[1] ?? "";
                Join(c, rooms.Find(x => x.name == (string)v[0]), 1);
                break;
            case PhotonWire.JoinRandom:
            {
                c.name = (string)v[0] ?? "";
                Room found = rooms.Find(x => x.open && x.visible && !Full(x));
                if (found == null || r != null) Fail(c, 2, "join random");
                else Enter(c, found, false);
                break;
            }
            case PhotonWire.SetOpen:
                if (r == null) break;
                r.open = (bool)v[0];
                Log("room " + r.name + (r.open ? " opened" : " closed"));
                ToRoom(r, c, PhotonWire.Frame(PhotonWire.RoomOpen, r.open));
                LobbyUpdate();
                break;
            case PhotonWire.Instantiate:
            {
                if (r == null) break;
                Cached k = new Cached { viewId = (int)v[0], owner = c.actor, scene = (bool)v[1], frame = PhotonWire.Frame(PhotonWire.Instantiate, c.actor, v[0], v[2]) };
                r.cache.Add(k);
                ToRoom(r, c, k.frame);
                break;
            }
            case PhotonWire.Destroy:
                if (r == null) break;
                r.cache.RemoveAll(k => k.viewId == (int)v[0]);
                ToRoom(r, c, PhotonWire.Frame(PhotonWire.Destroy, v[0]));
                break;
            case PhotonWire.Rpc:
            {
                if (r == null) break;
                int target = (int)v[0];
                byte[] frame = PhotonWire.Frame(PhotonWire.Rpc, c.actor, v[1]);
                if (target == -1) ToRoom(r, c, frame);
                else
                {
                    Client to = r.players.Find(p => p.actor == (target == 0 ? r.master : target));
                    if (to != null) Send(to, frame);
                }
                break;
            }
            case PhotonWire.Serialize:
                if (r != null) ToRoom(r, c, PhotonWire.Frame(PhotonWire.Serialize, c.actor, v[0]));
                break;
            case PhotonWire.Ping:
                Send(c, PhotonWire.Frame(PhotonWire.Pong, v[0]));
                break;
        }
    }

    // kind: 0 create, 1 join, 2 join random.
    static void Fail(Client c, int kind, string what)
    {
        Log("client " + c.id + " (" + c.name + "): " + what + " failed");
        Send(c, PhotonWire.Frame(PhotonWire.JoinFailed, kind));
    }

    static void Join(Client c, Room r, int kind)
    {
        if (r == null || !r.open || Full(r) || c.room != null) Fail(c, kind, "join " + (r == null ? "missing room" : r.name));
        else Enter(c, r, false);
    }

    static void Enter(Client c, Room r, bool created)
    {
        c.room = r;
        c.inLobby = false;
        c.actor = r.nextActor++;
        if (created) r.master = c.actor;
        r.players.Add(c);
        Log("client " + c.id + " (" + c.name + ") joined room " + r.name + " as actor " + c.actor);
        object[] ps = new object[r.players.Count];
        for (int i = 0; i < ps.Length; i++) ps[i] = new object[] { r.players[i].actor, r.players[i].name };
        Send(c, PhotonWire.Frame(PhotonWire.Joined, created, c.actor, r.master, r.name, r.open, r.max, r.props, ps));
        foreach (Cached k in r.cache) Send(c, k.frame);
        ToRoom(r, c, PhotonWire.Frame(PhotonWire.PlayerJoined, c.actor, c.name));
        LobbyUpdate();
    }

    static void Leave(Client c)
    {
        Room r = c.room;
        c.inLobby = false;
        if (r == null) return;
        c.room = null;
        r.players.Remove(c);
        r.cache.RemoveAll(k => !k.scene && k.owner == c.actor);
        Log("client " + c.id + " (" + c.name + ") left room " + r.name);
        if (r.players.Count == 0)
        {
            rooms.Remove(r);
            Log("room " + r.name + " removed");
        }
        else
        {
            if (r.master == c.actor)
            {
                r.master = r.players[0].actor;
                Log("room " + r.name + ": master client is now actor " + r.master);
            }
            ToRoom(r, null, PhotonWire.Frame(PhotonWire.PlayerLeft, c.actor, r.master));
        }
        LobbyUpdate();
    }

    static byte[] RoomListFrame()
    {
        List<object> l = new List<object>();
        foreach (Room r in rooms)
        {
            if (!r.visible) continue;
            Hashtable lobbyProps = new Hashtable();
            foreach (string key in r.lobbyKeys)
                if (r.props.ContainsKey(key)) lobbyProps[key] = r.props[key];
            l.Add(new object[] { r.name, r.open, r.players.Count, r.max, lobbyProps });
        }
        return PhotonWire.Frame(PhotonWire.RoomList, (object)l.ToArray());
    }

    static void LobbyUpdate()
    {
        byte[] frame = RoomListFrame();
        foreach (Client c in clients)
            if (c.inLobby) Send(c, frame);
    }
}
