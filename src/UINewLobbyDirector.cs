using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The lobby scene's director: the create, join, random-join and region controls, the room list, the chosen room,
// the one-button message dialog, the loading dialog and the time limit on a join or create that gets no answer.
public class UINewLobbyDirector : MonoBehaviour
{
    public static UINewLobbyDirector mInstance;

    public string mCurrentSelectRoomName = string.Empty;
    public RoomInfo mCurrentSelectRoomInfo;

    public GameObject dialogOneButtonObj;
    public Text dialogOneButtonText;
    public GameObject loadingDialogObj;
    public InputField roomNameInputField;
    public Transform roomListNode;

    public float roomExcuteTimeOut = 15f;
    private int roomExcuteIndex = 0;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void CreateRoomBtnPressed()
    {
        string roomName = roomNameInputField.text == string.Empty ? UserdataController.GetDefaultRoomName() : roomNameInputField.text;
        PhotonNetwork.player.name = UserdataController.GetUsername();
        ShowLoadingDialog();
        JBNetworkKit.mInstance.CreateRoom(roomName, true, true, UserdataController.GetRoomPlayerNum());
        StartCoroutine(RoomExcuteTimeOut());
    }

    public void JoinRoomBtnPressed()
    {
        PhotonNetwork.player.name = UserdataController.GetUsername();
        ShowLoadingDialog();
        JBNetworkKit.mInstance.JoinRoom(roomNameInputField.text);
        StartCoroutine(RoomExcuteTimeOut());
    }

    public void RandomRoomBtnPressed()
    {
        PhotonNetwork.player.name = UserdataController.GetUsername();
        ShowLoadingDialog();
        JBNetworkKit.mInstance.JoinRandomRoom();
        StartCoroutine(RoomExcuteTimeOut());
    }

    // The region toggles are named "Region_US", "Region_EU"...
    public void RegionToggleValueChanged(Toggle toggle)
    {
        JBServerRegion region = (JBServerRegion)System.Enum.Parse(typeof(JBServerRegion), toggle.name.Split('_')[1]);
        if (toggle.isOn && JBNetworkKit.mInstance.NeedSwitchServer(region))
        {
            JBNetworkKit.mInstance.SwitchServerRegion(region);
        }
    }

    // One room cell a listed room.
    void OnReceivedRoomListUpdate()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        for (int i = 0; i < roomListNode.childCount; i++)
        {
            GameObject cell = roomListNode.GetChild(i).gameObject;
            cell.SetActive(i < rooms.Length);
            if (i >= rooms.Length) continue;
            UIRoomInfoPrefab info = cell.GetComponent<UIRoomInfoPrefab>();
            info.mGoCreator.text = rooms[i].customProperties["creator"] as string;
            info.mGoRoomName.text = rooms[i].name;
            info.mGoPlayerNumInfo.text = rooms[i].playerCount + "/" + rooms[i].maxPlayers;
            info.mGoRoomJoinable.gameObject.SetActive(rooms[i].open);
        }
    }

    public void ShowDialogOneButton(string message)
    {
        dialogOneButtonText.text = message;
        dialogOneButtonObj.SetActive(true);
    }

    public void ShowLoadingDialog()
    {
        loadingDialogObj.SetActive(true);
    }

    public void HideLoadingDialog()
    {
        loadingDialogObj.SetActive(false);
    }

    // Ends a room join or create that has had no answer after roomExcuteTimeOut seconds. Whoever runs it, a
    // later StopRoomExcuteTimeOut() call (an answer came) cancels it.
    public IEnumerator RoomExcuteTimeOut()
    {
        int index = ++roomExcuteIndex;
        yield return new WaitForSeconds(roomExcuteTimeOut);
        if (index == roomExcuteIndex)
        {
            HideLoadingDialog();
            ShowDialogOneButton("Time out! Please try again.");
        }
    }

    public void StopRoomExcuteTimeOut()
    {
        roomExcuteIndex++;
    }

    // The chosen room's entry in the lobby's room list, or null when it is not listed.
    public void UpdateChosenRoomInfo()
    {
        mCurrentSelectRoomInfo = null;
        foreach (RoomInfo roomInfo in JBNetworkKit.mInstance.GetRoomList())
        {
            if (roomInfo.name == mCurrentSelectRoomName)
            {
                mCurrentSelectRoomInfo = roomInfo;
            }
        }
    }
}
