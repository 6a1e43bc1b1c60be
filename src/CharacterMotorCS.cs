using System;
using UnityEngine;

// The player's motor as far as the game asks: whether the player stands (grounded) and the damage of a
// fall that lasted too long. CalFallDamage turns fall damage off (ladders, auto moves, respawns); a fall
// counts only from lastFallTime on. OnLadder/OffLadder come from LadderPlayer.
public class CharacterMotorCS : MonoBehaviour
{
    public bool grounded = true;
    public bool CalFallDamage = true;
    public float lastFallTime;
    public float safeFallTime = 1f;
    public int fallDamagePerSecond = 50;

    private bool onLadder = false;
    private float lastHeight;
    private float fallStartTime = -1f;

    void Start()
    {
        lastHeight = transform.position.y;
    }

    void LateUpdate()
    {
        float height = transform.position.y;
        grounded = onLadder || height == lastHeight;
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
        fallStartTime = -1f;
    }

    void OffLadder()
    {
        onLadder = false;
    }
}
