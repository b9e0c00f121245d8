namespace PoolPartyPanic.Assets.Scripts.Guest.State
{
    /// <summary>
    /// What a guest is doing. The first five are the random picks, in the order of the chances in AbstractStateController.PickRandomState
    /// </summary>
    public enum GuestStates
    {
        Idle,
        Swimming,
        RestingOnChair,
        Walking,
        UsingSlide,
        WalkingTowards,
        EnterPark,
        KnockBack,
        OnFire,
        FireOut,
        BurnedCrisp,
        FollowPlayer
    }
}
