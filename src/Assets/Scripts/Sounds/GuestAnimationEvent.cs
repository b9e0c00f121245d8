namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    /// <summary>
    /// The guest moments that have a sound
    /// </summary>
    public enum GuestAnimationEvent
    {
        /// <summary>
        /// Unity stores enum fields by integer value, so add new members at the end.
        /// </summary>
        GuestLeavingSlide,
        GuestStartedUsingSlide,
        GuestGetsLured,
        GuestGetExtinguished,
        GuestGetsCreamed,
        GuestGetHitByTowel,
        GuestEnteredPark,
        GuestStartBurning,
        GuestBurnedToCrisp,
        GuestBurning
    }
}
