namespace ObveVo
{
    // The animated parts of the character, in the order of REAnimator's curve arrays; Length counts them.
    public enum BoneType
    {
        Head,
        Body,
        LeftHand,
        RightHand,
        LeftLeg,
        RightLeg,
        Length
    }
}
