/*
 * When the local player enters this trigger while on the cop team, asks the secret passage
 * director to run the cop controller room action for the room type set on this component.
 */
using UnityEngine;

public class CopControllerRoomLogic : MonoBehaviour
{
    public CopControllerRoom CopControllerRoomType;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == JBRoomLogic.mInstance.localPlayer &&
            JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            SecretPassageDirector.mInstance.DoCopsControllerRoom(CopControllerRoomType);
        }
    }
}
