using UnityEngine;

// The match scene's secret ways: passage triggers move the local player to their places (scene positions set
// on this director); breaking the sewer entrance, cutting the wire and opening the plane door go to the master
// through JBRPC, and every client shows the fixtures as JBNetworkGlobalInfo has them. Also the NPC dialogs and
// the cop control room.
public class SecretPassageDirector : MonoBehaviour
{
    public static SecretPassageDirector mInstance;

    public Transform secretPassageInBathRoomPos;
    public Transform[] wildOutsidePos;
    public Transform[] secretPassageComeBackRoomPos;
    public Transform subwayEntrancePos;

    // Shown until opened or broken.
    public GameObject subwayEntranceObtacle;
    public GameObject wireMess;
    public GameObject planeDoor;
    public GameObject copOfficeDoor;
    // Shown once fitted.
    public GameObject ladder;
    public GameObject ladder2;
    public GameObject sails;
    public GameObject rudder;

    // By NPCIndex - 1.
    public GameObject[] npcDialogs;
    // By CopControllerRoom value.
    public GameObject[] copControllerRoomNodes;

    private bool comeBackPositionChosen = false;

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    void Update()
    {
        JBNetworkGlobalInfo info = JBNetworkGlobalInfo.mInstance;
        if (info == null)
        {
            return;
        }
        // The master draws once where the passage back to the jail comes out.
        if (!comeBackPositionChosen && PhotonNetwork.isMasterClient && secretPassageComeBackRoomPos != null && secretPassageComeBackRoomPos.Length > 0)
        {
            comeBackPositionChosen = true;
            JBRPC.mInstance.SetSecretPassageComeBackPositionIndex(Random.Range(0, secretPassageComeBackRoomPos.Length));
        }
        Show(subwayEntranceObtacle, !info.sewerOpen);
        Show(wireMess, !info.wireBroken);
        Show(planeDoor, !info.planeDoorOpen);
        Show(copOfficeDoor, !info.copOfficeDoorOpen);
        Show(ladder, info.ladderisSetup);
        Show(ladder2, info.ladderisSetup2);
        Show(sails, info.sailisSetup);
        Show(rudder, info.rudderisSetup);
    }

    private void Show(GameObject obj, bool show)
    {
        if (obj != null && obj.activeSelf != show)
        {
            obj.SetActive(show);
        }
    }

    private void MoveLocalPlayer(Transform place)
    {
        if (place != null && JBRoomLogic.mInstance.localPlayer != null)
        {
            JBRoomLogic.mInstance.localPlayer.transform.position = place.position;
        }
    }

    public void PlayerToSecretPassageInBathRoom()
    {
        MoveLocalPlayer(secretPassageInBathRoomPos);
    }

    public void PlayerToWildOutsideRandom()
    {
        if (wildOutsidePos != null && wildOutsidePos.Length > 0)
        {
            MoveLocalPlayer(wildOutsidePos[Random.Range(0, wildOutsidePos.Length)]);
        }
    }

    public void PlayerToSecretPassageComeBackRoom()
    {
        int index = JBNetworkGlobalInfo.mInstance != null ? JBNetworkGlobalInfo.mInstance.mSecretPassageComeBackRoomPositionIndex : 0;
        if (secretPassageComeBackRoomPos != null && index < secretPassageComeBackRoomPos.Length)
        {
            MoveLocalPlayer(secretPassageComeBackRoomPos[index]);
        }
    }

    public void PlayerBackToSubwayEntrance()
    {
        MoveLocalPlayer(subwayEntrancePos);
    }

    public void AttackSubwayEntranceObtacleInPlayGround()
    {
        JBRPC.mInstance.SetSewerStatus(true);
    }

    public void AttackWireMess()
    {
        JBRPC.mInstance.SetWireStatus(true);
    }

    public void AttackPlaneDoor()
    {
        JBRPC.mInstance.SetPlaneDoorStatus(true);
    }

    // A robber at an NPC: its dialog shows while he stays; the NPC's state (1 while talking) goes to the master.
    public void NPCDialogInMessFunc(int npcIndex, bool show)
    {
        if (npcDialogs != null && npcIndex >= 1 && npcIndex <= npcDialogs.Length)
        {
            Show(npcDialogs[npcIndex - 1], show);
        }
        if (npcIndex == 2)
        {
            JBRPC.mInstance.SetNpcStatus2(show ? 1 : 0);
        }
        else
        {
            JBRPC.mInstance.SetNpcStatus(show ? 1 : 0);
        }
    }

    // The cop in the control room: the node of that part of the room shows.
    public void DoCopsControllerRoom(CopControllerRoom type)
    {
        if (copControllerRoomNodes != null && (int)type < copControllerRoomNodes.Length)
        {
            Show(copControllerRoomNodes[(int)type], true);
        }
    }
}
