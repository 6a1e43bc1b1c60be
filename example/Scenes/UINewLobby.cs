// Scene builder: "UINewLobby", the room lobby (Photon connection, region choice, create/join/random, room cells).
using UnityEngine;
using UnityEngine.UI;

public static class UINewLobby
{
    const int Cells = 6;

    public static void Build()
    {
        GameObject audio = MatchRegistry.Go("UIAudioManager", null, typeof(AudioSource));
        UIAudioManager am = audio.AddComponent<UIAudioManager>();
        MatchRegistry.Link(am, false);
        Host.Wire(am);
        audio.SetActive(true);

        GameObject sound = MatchRegistry.Go("LobbySoundDirector", null);
        MatchRegistry.Go("lobbySound", sound.transform, typeof(AudioSource));
        sound.SetActive(true);

        GameObject kit = MatchRegistry.Go("JBNetworkKit", null, typeof(JBNetworkKit));
        kit.SetActive(true);

        GameObject root = MatchRegistry.Go("Canvas", null);
        Transform t = root.transform;
        UINewLobbyDirector director = MatchRegistry.Go("UINewLobbyDirector", t, typeof(UINewLobbyDirector)).GetComponent<UINewLobbyDirector>();
        GameObject dialog = MatchRegistry.Nest(director, "dialogOneButtonObj", "dialogOneButtonText");
        MatchRegistry.Btn("OkBtn", dialog.transform, () => dialog.SetActive(false));
        Host.Wire(director);
        MatchRegistry.Off(dialog, director.loadingDialogObj);
        MatchRegistry.Go("UILobbyMusicManager", t, typeof(UILobbyMusicManager));

        // Region choice, as the lobby's region toggles would call it.
        ToggleGroup regions = MatchRegistry.Go("Regions", t, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        foreach (JBServerRegion r in new[] { JBServerRegion.US, JBServerRegion.EU, JBServerRegion.ASIA, JBServerRegion.JP, JBServerRegion.AU })
        {
            JBServerRegion region = r;
            MatchRegistry.Tog("Region_" + r, regions.transform, regions, false, tg =>
            {
                if (tg.isOn && JBNetworkKit.mInstance.NeedSwitchServer(region)) JBNetworkKit.mInstance.SwitchServerRegion(region);
            });
        }

        // Create, join by name, random join.
        InputField nameInput = MatchRegistry.Go("RoomNameInput", t, typeof(InputField)).GetComponent<InputField>();
        MatchRegistry.Btn("CreateRoomBtn", t, () =>
        {
            string name = nameInput.text == string.Empty ? UserdataController.GetDefaultRoomName() : nameInput.text;
            PhotonNetwork.player.name = UserdataController.GetUsername();
            UINewLobbyDirector.mInstance.ShowLoadingDialog();
            JBNetworkKit.mInstance.CreateRoom(name, true, true, UserdataController.GetRoomPlayerNum());
            JBNetworkKit.mInstance.StartCoroutine(UINewLobbyDirector.mInstance.RoomExcuteTimeOut());
        });
        MatchRegistry.Btn("JoinRoomBtn", t, () =>
        {
            PhotonNetwork.player.name = UserdataController.GetUsername();
            UINewLobbyDirector.mInstance.ShowLoadingDialog();
            JBNetworkKit.mInstance.JoinRoom(nameInput.text);
            JBNetworkKit.mInstance.StartCoroutine(UINewLobbyDirector.mInstance.RoomExcuteTimeOut());
        });
        MatchRegistry.Btn("RandomRoomBtn", t, () =>
        {
            PhotonNetwork.player.name = UserdataController.GetUsername();
            UINewLobbyDirector.mInstance.ShowLoadingDialog();
            JBNetworkKit.mInstance.JoinRandomRoom();
            JBNetworkKit.mInstance.StartCoroutine(UINewLobbyDirector.mInstance.RoomExcuteTimeOut());
        });

        // Room cells in a group without switch-off, so a second click on the chosen cell fires with isOn true.
        ToggleGroup list = MatchRegistry.Go("RoomList", t, typeof(ToggleGroup), typeof(RoomListView)).GetComponent<ToggleGroup>();
        list.allowSwitchOff = false;
        GameObject cellPrefab = RoomCellPrefab.Build();
        for (int i = 1; i <= Cells; i++)
        {
            GameObject cell = (GameObject)Object.Instantiate(cellPrefab);
            cell.name = "RoomCell_" + i;
            cell.transform.SetParent(list.transform);
            UIRoomInfoPrefab info = cell.GetComponent<UIRoomInfoPrefab>();
            MatchRegistry.Hook(cell.GetComponent<Toggle>(), list, false, info.ChosenRoom);
            cell.SetActive(false);
        }
        root.SetActive(true);
    }
}

// The lobby's room list screen (not in src): one cell a listed room, refreshed when the lobby's list arrives.
public class RoomListView : MonoBehaviour
{
    void OnReceivedRoomListUpdate()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject cell = transform.GetChild(i).gameObject;
            cell.SetActive(i < rooms.Length);
            if (i >= rooms.Length) continue;
            UIRoomInfoPrefab info = cell.GetComponent<UIRoomInfoPrefab>();
            info.mGoCreator.text = rooms[i].customProperties["creator"] as string;
            info.mGoRoomName.text = rooms[i].name;
            info.mGoPlayerNumInfo.text = rooms[i].playerCount + "/" + rooms[i].maxPlayers;
            info.mGoRoomJoinable.gameObject.SetActive(rooms[i].open);
        }
    }
}
