using ObveVo;
using UnityEngine;

// The player's touch input: joystick is the on-screen stick's knob, whose local position is the stick's push
// (LadderPlayer climbs by it). While the local player is alive, off the ladders and the stick is shown, the push
// walks the player along its facing (CharacterMotorCS moves it): a full push (maxPush) goes speedFactor metres a
// second for each point of playerAttributes.speed, so sprint, rage and hunger change the pace.
public class MobileFPSInputController : MonoBehaviour
{
    public Transform joystick;
    public float maxPush = 3f;
    public float speedFactor = 0.1f;
    public bool isWalking = false;

    private RENetworkCharacter networkCharacter;
    private CharacterMotorCS motor;
    private LadderPlayer ladderPlayer;

    void Awake()
    {
        if (joystick == null)
        {
            JoystickHide[] sticks = FindObjectsOfType<JoystickHide>();
            if (sticks.Length > 0)
            {
                joystick = sticks[0].Joystick;
            }
        }
        networkCharacter = GetComponent<RENetworkCharacter>();
        motor = GetComponent<CharacterMotorCS>();
        ladderPlayer = GetComponent<LadderPlayer>();
    }

    void Update()
    {
        Vector3 push = Vector3.zero;
        if (networkCharacter.photonView.isMine && networkCharacter.m_PlayerState != REPlayerState.Dead
            && joystick.gameObject.activeInHierarchy && !ladderPlayer.latchedToLadder)
        {
            push = new Vector3(joystick.localPosition.x, 0, joystick.localPosition.y) / maxPush;
            if (push.magnitude > 1)
            {
                push = push.normalized;
            }
        }
        isWalking = push != Vector3.zero;
        motor.inputMoveDirection = transform.TransformDirection(push) * (networkCharacter.playerAttributes.speed * speedFactor);
    }
}
