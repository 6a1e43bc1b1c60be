using System;
using UnityEngine;

// The player's motor: it moves the local player through its CharacterController by the walk that
// MobileFPSInputController asks for (inputMoveDirection, metres a second) and by gravity while not on a ladder;
// the player is grounded when that move stands on a collider. It also deals the damage of a fall that lasted
// too long. CalFallDamage turns fall damage off (ladders, auto moves, respawns); a fall counts only from
// lastFallTime on. OnLadder/OffLadder come from LadderPlayer.
public class CharacterMotorCS : MonoBehaviour
{
    public bool grounded = true;
    public bool CalFallDamage = true;
    public float lastFallTime;
    public float safeFallTime = 1f;
    public int fallDamagePerSecond = 50;
    public Vector3 inputMoveDirection = Vector3.zero;

    private bool onLadder = false;
    private float lastHeight;
    private float fallStartTime = -1f;
    private float fallSpeed;
    private CharacterController controller;
    private PhotonView view;

    void Start()
    {
        lastHeight = transform.position.y;
        controller = GetComponent<CharacterController>();
        view = GetComponent<PhotonView>();
    }

    // Other clients' copies are moved by what their owner sends.
    void Update()
    {
        if (!view.isMine)
        {
            return;
        }
        Vector3 motion = inputMoveDirection;
        if (!onLadder)
        {
            fallSpeed -= Physics.gravity.y * Time.deltaTime;
            motion.y = -fallSpeed;
        }
        bool standing = (controller.Move(motion * Time.deltaTime) & CollisionFlags.Below) != 0;
        if (standing)
        {
            fallSpeed = 0;
        }
        grounded = onLadder || standing;
    }

    void LateUpdate()
    {
        float height = transform.position.y;
        if (!onLadder && height < lastHeight)
        {
            if (fallStartTime < 0)
            {
                fallStartTime = Time.time;
            }
        }
        else if (fallStartTime >= 0)
        {
            float fallTime = Time.time - Math.Max(fallStartTime, lastFallTime);
            fallStartTime = -1f;
            JBPlayerLogic playerLogic = GetComponent<JBPlayerLogic>();
            if (CalFallDamage && fallTime > safeFallTime && playerLogic != null)
            {
                JBDamageEventArgs args = new JBDamageEventArgs();
                args.damage = (int)((fallTime - safeFallTime) * fallDamagePerSecond);
                playerLogic.OnBeDamaged(null, args);
            }
        }
        lastHeight = height;
    }

    void OnLadder()
    {
        onLadder = true;
        fallSpeed = 0;
        fallStartTime = -1f;
    }

    void OffLadder()
    {
        onLadder = false;
    }
}
