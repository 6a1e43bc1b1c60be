/*
 * Holds the character on a ladder while it is inside a trigger tagged Ladder, and moves it along
 * that ladder's bottom-to-top direction in FixedUpdate, steered by the joystick's local position.
 * Entering and leaving the trigger latches and unlatches the player, turns fall damage off and
 * back on, and sends OnLadder or OffLadder to the object's other components. Pressing Jump
 * unlatches early.
 */
using System.Collections;
using UnityEngine;

public class LadderPlayer : MonoBehaviour
{
    private CharacterMotorCS mCharacterMotorCS;
    private Transform mInput;
    private Ladder currentLadder;
    public bool latchedToLadder = false;
    public bool inLandingPad = false;
    private GameObject mainCamera;
    private CharacterController controller;
    private ArrayList landingPads;
    private bool trigger = false;
    private float climbSpeed = 0.1f;
    public float climbDownThreshold = -0.4f;

    public Vector3 climbDirection = Vector3.zero;
    private Vector3 lateralMove = Vector3.zero;//横向
    private Vector3 forwardMove = Vector3.zero;//纵向
    private Vector3 ladderMovement = Vector3.zero;

    /// <summary>
    /// Holds the name of the last ladder entered. On exit, the player only unlatches if the
    /// collider has this same name, so leaving a differently named overlapping ladder keeps them
    /// latched.
    /// </summary>
    private string ladderName = string.Empty;
    // Use this for initialization
    void Start()
    {
        mCharacterMotorCS = GetComponent<CharacterMotorCS>();
        controller = GetComponent<CharacterController>();
        mInput = GetComponent<MobileFPSInputController>().joystick.transform;
        landingPads = new ArrayList();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ladder"))
        {
            LatchLadder(other.gameObject, other);
            trigger = true;
            ladderName = other.gameObject.name;
            mCharacterMotorCS.CalFallDamage = false;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ladder") && ladderName == other.gameObject.name)
        {
            UnlatchLadder();
            trigger = false;
            mCharacterMotorCS.CalFallDamage = true;
            mCharacterMotorCS.lastFallTime = Time.time;
        }
    }
    private void LatchLadder(GameObject latchedLadder, Collider collisionWaypoint)
    {
        currentLadder = latchedLadder.GetComponent<Ladder>();
        latchedToLadder = true;
        climbDirection = currentLadder.ClimbDirection();
        gameObject.SendMessage("OnLadder");
    }
    private void UnlatchLadder()
    {
        latchedToLadder = false;
        currentLadder = null;
        gameObject.SendMessage("OffLadder");
    }
    void FixedUpdate()
    {
        if (!latchedToLadder)
        {
            return;
        }
        // Jump unlatches but leaves trigger and fall damage as they were set on entry until
        // OnTriggerExit. Because latching only happens on enter, the player stays off the ladder
        // while still inside its trigger.
        if (Input.GetButton("Jump"))
        {
            //跳跃解除梯子状态
            UnlatchLadder();
            return;
        }
        Vector3 climb = climbDirection.normalized;//默认Y
        // The joystick's local y scales the climb: positive values move toward ladderTop and
        // negative values toward ladderBottom.
        climb *= mInput.localPosition.y;
        if (inLandingPad)
        {
            // On a landing pad, the input axes give sideways and forward motion; otherwise only
            // the joystick's x gives sideways motion.
            lateralMove = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        }
        else
        {
            lateralMove = new Vector3(mInput.localPosition.x, 0, 0);
        }
        lateralMove = transform.TransformDirection(lateralMove);
        // Sideways speed is a tenth of climb speed. With joystick (1, 1), the climb is 0.1 units
        // per second along the ladder and 0.01 sideways, once Move scales by deltaTime.
        ladderMovement = (climb * climbSpeed) + (lateralMove * climbSpeed * 0.1f);
        controller.Move(ladderMovement * Time.deltaTime);
    }

    private void RaycastCheck()
    {
        RaycastHit hit;
        CharacterController characterController = GetComponent<CharacterController>();
        Vector3 capsuleBottom = transform.position + characterController.center + Vector3.up * (-characterController.height * 0.5F);
        Vector3 capsuleTop = capsuleBottom + Vector3.up * characterController.height;

        // Casts the controller capsule forward by one radius; if nothing is hit, the player is
        // unlatched.
        if (Physics.CapsuleCast(capsuleBottom, capsuleTop, characterController.radius, transform.forward, out hit, characterController.radius))
        {
            return;
        }
        else
        {
            UnlatchLadder();
            trigger = false;
        }
    }

}
