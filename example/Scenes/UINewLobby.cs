// Scene builder: "UINewLobby", the room lobby (Photon connection, region choice, create/join/random, room cells).
using UnityEngine;
using UnityEngine.UI;

public static class UINewLobby
{
    /// <summary>
    /// Number of room cells copied from one prefab, named RoomCell_1 through RoomCell_6; each is
    /// left inactive after setup.
    /// </summary>
    const int Cells = 6;

    public static void Build()
    {
        // The audio manager is linked and wired before its object is switched on; the lobby sound
        // and network kit objects follow the same create-then-activate order.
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

        // Everything below hangs under this canvas, which is switched on only at the end, after
        // every child, button and cell is attached.
        GameObject root = MatchRegistry.Go("Canvas", null);
        Transform t = root.transform;
        UINewLobbyDirector director = MatchRegistry.Go("UINewLobbyDirector", t, typeof(UINewLobbyDirector)).GetComponent<UINewLobbyDirector>();
        GameObject dialog = MatchRegistry.Nest(director, "dialogOneButtonObj", "dialogOneButtonText");
        MatchRegistry.Btn("OkBtn", dialog.transform, () => dialog.SetActive(false));
        director.roomNameInputField = MatchRegistry.Go("RoomNameInput", t, typeof(InputField)).GetComponent<InputField>();
        // Room cells in a group without switch-off, so a second click on the chosen cell fires with isOn true.
        ToggleGroup list = MatchRegistry.Go("RoomList", t, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        list.allowSwitchOff = false;
        director.roomListNode = list.transform;
        // Wire runs only after roomNameInputField and roomListNode are set, and
        // director.loadingDialogObj is read only after Wire has run.
        Host.Wire(director);
        MatchRegistry.Off(dialog, director.loadingDialogObj);
        MatchRegistry.Go("UILobbyMusicManager", t, typeof(UILobbyMusicManager));

        ToggleGroup regions = MatchRegistry.Go("Regions", t, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // Five region toggles share one group and one handler and are named from the enum; for
        // example, JBServerRegion.EU gives Region_EU.
        foreach (JBServerRegion r in new[] { JBServerRegion.US, JBServerRegion.EU, JBServerRegion.ASIA, JBServerRegion.JP, JBServerRegion.AU })
            MatchRegistry.Tog("Region_" + r, regions.transform, regions, false, director.RegionToggleValueChanged);

        MatchRegistry.Btn("CreateRoomBtn", t, director.CreateRoomBtnPressed);
        MatchRegistry.Btn("JoinRoomBtn", t, director.JoinRoomBtnPressed);
        MatchRegistry.Btn("RandomRoomBtn", t, director.RandomRoomBtnPressed);

        // The prefab is built once and then copied. Each copy is parented under RoomList and
        // hooked to that group, with its own UIRoomInfoPrefab.ChosenRoom as the handler.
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
