/*
 * Handles a click on one row of the lobby room list. The first toggle of a row only records it as
 * the selection and refreshes the room details. Turning the same row on again while connected
 * tries to join it: closed or full rooms get a dialog, otherwise a loading dialog shows and a join
 * with a timeout starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoomInfoPrefab : MonoBehaviour
{
	public Text mGoCreator;
	public Text mGoRoomName;
	public Text mGoPlayerNumInfo;
	public Image mGoRoomJoinable;

	public void ChosenRoom(Toggle toggle)
	{
		// Joining requires the row to already be the current selection, so a first click on a new
		// row skips this block.
		if (toggle.isOn && UINewLobbyDirector.mInstance.mCurrentSelectRoomName == mGoRoomName.text && JBNetworkKit.mInstance.GetConnectionState() == ConnectionState.Connected) {
			PhotonNetwork.player.name = UserdataController.GetUsername();
			if (UINewLobbyDirector.mInstance.mCurrentSelectRoomName != string.Empty) {
				// With no cached room info, the open and full checks are skipped and the join is
				// attempted directly.
				if (UINewLobbyDirector.mInstance.mCurrentSelectRoomInfo != null) {
					if (!UINewLobbyDirector.mInstance.mCurrentSelectRoomInfo.open) {
						UINewLobbyDirector.mInstance.ShowDialogOneButton("Room is not joinable!");
					}
					else {
						if (UINewLobbyDirector.mInstance.mCurrentSelectRoomInfo.playerCount == UINewLobbyDirector.mInstance.mCurrentSelectRoomInfo.maxPlayers) {
							UINewLobbyDirector.mInstance.ShowDialogOneButton("Room is full!");
						}
						else {
							UINewLobbyDirector.mInstance.ShowLoadingDialog();
							JBNetworkKit.mInstance.JoinRoom(UINewLobbyDirector.mInstance.mCurrentSelectRoomName);
							// The timeout coroutine runs on this row's MonoBehaviour, so it stops
							// if the row is disabled or destroyed.
							StartCoroutine(UINewLobbyDirector.mInstance.RoomExcuteTimeOut());
						}
					}
				}
				else {
					UINewLobbyDirector.mInstance.ShowLoadingDialog();
					JBNetworkKit.mInstance.JoinRoom(UINewLobbyDirector.mInstance.mCurrentSelectRoomName);
					StartCoroutine(UINewLobbyDirector.mInstance.RoomExcuteTimeOut());
				}
			}
		}

		// Runs on every call, so this row becomes the selection even when a join was started or
		// refused.
		UINewLobbyDirector.mInstance.mCurrentSelectRoomName = mGoRoomName.text;
		UINewLobbyDirector.mInstance.UpdateChosenRoomInfo();
	}

}
