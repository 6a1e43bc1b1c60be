// State of a network animal; sent through PhotonStream as an int.
public enum AIState
{
    Idle,
    Patrol,
    Flee,
    Rush,
    Attack,
    Dead
}
