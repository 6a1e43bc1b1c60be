/*
 * Runs the lobby scene against a server process that each test starts, with other players run as
 * separate processes that carry out a list of commands. This process's player comes in through
 * EnterLobby and waits until JBNetworkKit reports the lobby connection. The other player's
 * standard output is read once its commands finish, and the tests search it for dialog and chat
 * text. Until polls a condition, and the tests assert that it came true. Servers and player
 * processes are released by using declarations when a test ends.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 6: the lobby on the Photon stand-ins, with the server in the test and other players as example processes.
public class LobbyTests
{
    static UINewLobbyDirector Lobby => UINewLobbyDirector.mInstance;

    // This process's player, in the lobby and connected.
    static void EnterLobby(string name = "alice")
    {
        // The name is saved while the loading scene runs. The lobby then starts with prefs kept,
        // so it reads that name.
        TestGame.Start("UILoadingScene");
        UserdataController.SetUsername(name);
        TestGame.Start("UINewLobby", keepPrefs: true);
        Assert.True(TestGame.Until(() => JBNetworkKit.mInstance.mConnectedToLobby));
    }

    // Another player who goes straight to the lobby and runs the given commands there.
    static Process Other(params string[] commands) => TestGame.StartPlayer(new[]
        { "call UserdataController.SetUsername bob", "call UnityEngine.Application.LoadLevel UINewLobby", "wait 1.5" }.Concat(commands).ToArray());

    static bool Listed(string room) => PhotonNetwork.GetRoomList().Any(r => r.name == room);

    /// <summary>
    /// Hides the dialog after checking it, so the next call waits for a new dialog instead of
    /// matching the same one.
    /// </summary>
    static void Dialog(string text)
    {
        Assert.True(TestGame.Until(() => Lobby.dialogOneButtonObj.activeSelf));
        Assert.Equal(text, Lobby.dialogOneButtonText.text);
        Lobby.dialogOneButtonObj.SetActive(false);
    }

    [Fact]
    public void J1_LobbyConnectsFollowsSoundSettingsAndReconnectsAfterADrop()
    {
        var server = TestGame.StartServer();
        try
        {
            TestGame.Start("UILoadingScene");
            UserdataController.SetMusic(false);
            TestGame.Start("UINewLobby", keepPrefs: true);
            Assert.True(TestGame.Until(() => JBNetworkKit.mInstance.mConnectedToLobby));
            Assert.Equal(1f, GameObject.Find("UIAudioManager").GetComponent<AudioSource>().volume);
            Assert.Equal(0f, GameObject.Find("LobbySoundDirector/lobbySound").GetComponent<AudioSource>().volume);

            // Killing the server while the player is connected must raise the no-network dialog
            // and leave the state Disconnected.
            server.Kill(true);
            Dialog("Network isn't connected!");
            Assert.Equal(ConnectionState.Disconnected, JBNetworkKit.mInstance.GetConnectionState());
        }
        finally { server.Dispose(); }
        // With a new server up, the lobby reconnects by itself within 4 seconds of game time, with
        // no command sent.
        using var again = TestGame.StartServer();
        float t = Time.time;
        Assert.True(TestGame.Until(() => PhotonNetwork.connected));
        Assert.InRange(Time.time - t, 0f, 4f);
    }

    [Fact]
    public void J2_SwitchingRegionSavesItAndReconnects()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        // Clearing the flag makes Until wait for the connection made after the region switch, not
        // the earlier one.
        JBNetworkKit.mInstance.mConnectedToLobby = false;
        Host.Exec("toggle Canvas/Regions/Region_JP on");
        Assert.True(TestGame.Until(() => JBNetworkKit.mInstance.mConnectedToLobby));
        Assert.Equal(JBServerRegion.JP, UserdataController.GetDefaultServer());
        // Only a region other than the current one needs a switch.
        Assert.False(JBNetworkKit.mInstance.NeedSwitchServer(JBServerRegion.JP));
        Assert.True(JBNetworkKit.mInstance.NeedSwitchServer(JBServerRegion.EU));
        TestGame.Start("UINewLobby"); // nothing saved: the default (255) names no region, so the current one stays
        Assert.Equal(CloudRegionCode.jp, PhotonNetwork.PhotonServerSettings.PreferredRegion);
        Assert.False(JBNetworkKit.mInstance.NeedSwitchServer(JBServerRegion.JP));
    }

    [Fact]
    public void J3_TheCreatorEntersTheMatchAsMasterAndTheRoomNamesItsCreator()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        Host.Exec("type Canvas/RoomNameInput r1");
        Host.Exec("click Canvas/CreateRoomBtn");
        Assert.True(TestGame.Until(() => Application.loadedLevelName == "GameScene_1"));
        // The room holds 10 players, and its "creator" property carries the saved player name.
        Assert.Equal(("r1", 1, 10, "alice"), (PhotonNetwork.room.name, PhotonNetwork.room.playerCount, PhotonNetwork.room.maxPlayers, PhotonNetwork.room.customProperties["creator"]));
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.NotNull(JBNetworkGlobalInfo.mInstance);
    }

    [Fact]
    public void J4_AnotherPlayersRoomIsListedWithCreatorAndPlayerCount()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        // Bob creates a four-seat room and stays 4 seconds so that it gets listed.
        using var bob = Other("call JBNetworkKit.CreateRoom r2 true true 4", "wait 4");
        Assert.True(TestGame.Until(() => Listed("r2")));
        // Single also checks that the list holds only Bob's room.
        var room = JBNetworkKit.mInstance.GetRoomList().Single();
        Assert.Equal(("r2", 1, 4, "bob", true), (room.name, room.playerCount, room.maxPlayers, room.customProperties["creator"], room.open));
        Assert.Equal("1/4", Host.Find("Canvas/RoomList/RoomCell_1/mGoPlayerNumInfo").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void J5_ChoosingARoomCellTwiceJoinsAndTheMasterIsTold()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        using var bob = Other("click Canvas/CreateRoomBtn", "wait 4", "show");
        Assert.True(TestGame.Until(() => PhotonNetwork.GetRoomList().Length == 1));
        string name = PhotonNetwork.GetRoomList()[0].name;
        // The first toggle only selects the cell and the second one joins, which is why the room
        // is still null in between.
        Host.Exec("toggle Canvas/RoomList/RoomCell_1");
        Assert.Equal(name, Lobby.mCurrentSelectRoomName);
        Assert.Null(PhotonNetwork.room);
        Host.Exec("toggle Canvas/RoomList/RoomCell_1");
        Assert.True(TestGame.Until(() => Application.loadedLevelName == "GameScene_1"));
        Assert.Equal((name, 2, false), (PhotonNetwork.room.name, PhotonNetwork.room.playerCount, PhotonNetwork.isMasterClient));
        // ReadToEnd returns once Bob's process closes its output. The output is passed as the
        // failure message.
        string shown = bob.StandardOutput.ReadToEnd();
        Assert.True(shown.Contains("alice</color> join the room."), shown);
    }

    [Fact]
    public void JoinsFailOnTakenNameFullAndMissingRooms()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        // A one-seat room already holding Bob is both a taken name and a full room.
        using var bob = Other("call JBNetworkKit.CreateRoom full true true 1", "wait 6");
        Assert.True(TestGame.Until(() => Listed("full")));
        Host.Exec("type Canvas/RoomNameInput full");
        Host.Exec("click Canvas/CreateRoomBtn");
        Dialog("Room Name Already Exists!");
        Host.Exec("toggle Canvas/RoomList/RoomCell_1");
        Host.Exec("toggle Canvas/RoomList/RoomCell_1");
        Dialog("Room is full!");
        // The name field still reads "full", so a join by name fails too. A missing name and a
        // random join give the same dialog.
        Host.Exec("click Canvas/JoinRoomBtn");
        Dialog("Room is full or not exist!");
        Host.Exec("type Canvas/RoomNameInput nope");
        Host.Exec("click Canvas/JoinRoomBtn");
        Dialog("Room is full or not exist!");
        Host.Exec("click Canvas/RandomRoomBtn");
        Dialog("Room is full or not exist!");
        Assert.Equal("UINewLobby", Application.loadedLevelName);
    }

    [Fact]
    public void AClosedRoomIsNotJoinable()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        Host.Exec("click Canvas/CreateRoomBtn");
        Assert.True(TestGame.Until(() => JBRoomLogic.mInstance != null && JBRoomLogic.mInstance.localCharacter != null));
        // Ending the game closes the room, so Bob's cell join and random join both fail while the
        // room stays listed.
        JBRoomLogic.mInstance.GameOver("true^Robbers escaped");
        using var bob = Other("toggle Canvas/RoomList/RoomCell_1", "toggle Canvas/RoomList/RoomCell_1", "show", "click Canvas/RandomRoomBtn", "wait 1", "show");
        string shown = bob.StandardOutput.ReadToEnd();
        Assert.Contains("\"Room is not joinable!\"", shown);
        Assert.Contains("\"Room is full or not exist!\"", shown);
        Assert.Equal(1, PhotonNetwork.room.playerCount);
    }

    [Fact]
    public void J6_WhenTheMasterQuitsTheOtherBecomesMasterAndSceneObjectsStay()
    {
        using var server = TestGame.StartServer();
        EnterLobby();
        using var bob = Other("click Canvas/CreateRoomBtn", "wait 4",
            "click Canvas/PauseBtn", "click Canvas/UIPauseDirector/pauseNode/QuitBtn", "click Canvas/UIGameManager/generalTipNode/generalTipBtn", "wait 3", "show");
        Assert.True(TestGame.Until(() => PhotonNetwork.GetRoomList().Length == 1));
        Host.Exec("click Canvas/RandomRoomBtn");
        // Alice joins Bob's room and, as the second player, is not master until Bob quits.
        Assert.True(TestGame.Until(() => PhotonNetwork.room != null && PhotonNetwork.room.playerCount == 2 && JBNetworkGlobalInfo.mInstance != null));
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.True(TestGame.Until(() => PhotonNetwork.isMasterClient));
        Assert.Equal(1, PhotonNetwork.room.playerCount);
        Assert.NotNull(JBNetworkGlobalInfo.mInstance);
        // The chests made while Bob was master are still there after he leaves,
        // GameDataKit.chestNum of them.
        Assert.Equal(GameDataKit.chestNum, Object.FindObjectsOfType<ChestPrefab>().Length);
        Assert.Contains("bob</color> leave the room.", UIMessageManager.mInstance.systemMsgText.text);
        // Bob's quit takes his process back to the lobby scene.
        Assert.Contains("scene UINewLobby", bob.StandardOutput.ReadToEnd());
    }
}
