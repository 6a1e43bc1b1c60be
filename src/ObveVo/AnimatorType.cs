namespace ObveVo
{
    // The one-shot animations whose end REPlayerRenderer.OnAnimationFinished reports.
    public enum AnimatorType
    {
        EAT,
        WALK_EAT,
        IDLE_ATTACK_BOW,
        WALK_ATTACK_BOW
    }
}
