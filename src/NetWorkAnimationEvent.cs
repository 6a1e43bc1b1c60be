/*
 * Clears the Animator's attack flag on this object when an attack animation ends.
 */
using UnityEngine;

public class NetWorkAnimationEvent : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void AttackOver()
    {
        GetComponent<Animator>().SetBool("attack", false);
    }
}
