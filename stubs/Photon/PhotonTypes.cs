// Stand-in for the PUN classic data types: players, rooms, room options, lobbies, server settings and the enums the game uses.
using ExitGames.Client.Photon;

public enum ConnectionState { Disconnected, Connecting, Connected }

public enum PhotonTargets { All, MasterClient }

public enum CloudRegionCode { eu, us, asia, jp, au }

public enum LobbyType { Default }

public class ServerSettings
{
    public string AppID;
    public CloudRegionCode PreferredRegion;
}

public class TypedLobby
{
    public TypedLobby(string name, LobbyType type) { }
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public int maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name { get; set; }

    internal PhotonPlayer(int id, string name) { ID = id; this.name = name; }

    public static PhotonPlayer Find(int ID)
    {
        PhotonPlayer p;
        return PhotonNetwork.players.TryGetValue(ID, out p) ? p : null;
    }
}

// A room as listed in the lobby.
public class RoomInfo
{
    internal string nameField;
    internal bool openField = true;
    internal int count, max;
    internal Hashtable props = new Hashtable();

    public string name { get { return nameField; } }
    public bool open { get { return openField; } }
    public int playerCount { get { return count; } }
    public int maxPlayers { get { return max; } }
    public Hashtable customProperties { get { return props; } }
}

// The room this client is in; closing it is sent to the server, which then refuses joins.
public class Room : RoomInfo
{
    public new bool open
    {
        get { return openField; }
        set
        {
            if (openField == value) return;
            openField = value;
            PhotonNetwork.Send(PhotonWire.SetOpen, value);
        }
    }
}
