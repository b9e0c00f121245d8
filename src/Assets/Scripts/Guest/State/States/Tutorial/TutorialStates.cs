namespace PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial
{
    /// <summary>
    /// A step of a tutorial guest's sequence: the in-park state it runs
    /// </summary>
    public enum TutorialStates
    {
        Idle,
        Swimming,
        RestingOnChair,
        Walking,
        UsingSlide
    }
}
