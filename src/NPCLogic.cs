/*
 * Opens and closes an NPC dialog through the secret passage director as the local robber player
 * enters and leaves this trigger. NPC 2 only opens when the player's weapon is "Purse", and
 * isDialogShown keeps it from closing a dialog it never opened.
 */
using UnityEngine;

public class NPCLogic : MonoBehaviour
{
    private bool isDialogShown = false;
    public int NPCIndex = 1;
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
        if (other.gameObject == JBRoomLogic.mInstance.localPlayer&&
            JBRoomLogic.mInstance.localCharacter.playerAttributes.team==PunTeams.Team.robber)
        {
            // For NPC 2, isDialogShown records whether the dialog opened, so an exit without the
            // purse sends no close call.
            if(NPCIndex==2)
            {
                if (JBRoomLogic.mInstance.localCharacter.playerAttributes.weapon == "Purse")//背着钱包才能触发
                {
                    SecretPassageDirector.mInstance.NPCDialogInMessFunc(NPCIndex, true);
                    isDialogShown = true;
                }
            }
            else
            {
                SecretPassageDirector.mInstance.NPCDialogInMessFunc(NPCIndex, true);
            }
            
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == JBRoomLogic.mInstance.localPlayer&&
            JBRoomLogic.mInstance.localCharacter.playerAttributes.team==PunTeams.Team.robber)
        {
            if (NPCIndex == 2)
            {
                if (isDialogShown)
                {
                    isDialogShown = false;
                    SecretPassageDirector.mInstance.NPCDialogInMessFunc(NPCIndex, false);
                }
            }
            else
            {
                // Other NPCs send a close on every exit by the local robber, whether or not a
                // dialog was opened.
                SecretPassageDirector.mInstance.NPCDialogInMessFunc(NPCIndex, false);
            }
        }
    }
    
}
