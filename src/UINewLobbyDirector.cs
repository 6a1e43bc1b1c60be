using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The lobby scene's director: the chosen room, the one-button message dialog, the loading dialog and the
// time limit on a join or create that gets no answer.
public class UINewLobbyDirector : MonoBehaviour
{
    public static UINewLobbyDirector mInstance;

    public string mCurrentSelectRoomName = string.Empty;
    public RoomInfo mCurrentSelectRoomInfo;

    public GameObject dialogOneButtonObj;
    public Text dialogOneButtonText;
    public GameObject loadingDialogObj;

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
