namespace ObveVo
{
    // The player's action state, kept by RENetworkCharacter and seen by every client.
    public enum REPlayerState
    {
        Idle,
        Dead,
        IdleAttack,
        WalkAttack,
        IdleAttack_Bow,
        WalkAttack_Bow,
        Eat,
        WalkEat,
        Special_Dance,
        Special_SitDown,
        Special_Crouch,
        Special_HandsUp,
        Special_Happy,
        Special_Hug
    }
}
