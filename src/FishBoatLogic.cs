/*
 * When the local player enters this trigger while on the robber team, marks them over RPC as
 * leaving by boat.
 */
using UnityEngine;

public class FishBoatLogic : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == JBRoomLogic.mInstance.localPlayer&&
            JBRoomLogic.mInstance.localCharacter.playerAttributes.team==PunTeams.Team.robber)
        {
           JBRPC.mInstance.SetPlayerLeaveByBoat(true);
        }
    }

}
