namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    /// <summary>
    /// The player moments that have a sound
    /// </summary>
    public enum PlayerAnimationEvent
    {
        /// <summary>
        /// Unity stores enum fields by integer value. Where these are serialized, inserting or
        /// reordering members changes what existing assets refer to.
        /// </summary>
        PlayerStoppedApplyingSunscreen,
        PlayerStartedApplyingSunscreen,
        PlayerUsesSlide,
        PlayerAppliedSunscreen,
        PlayerLeavingSlide,
        PlayerStartedUsingSlide,
        PlayerFallIntoWater,
        PlayerStoppedDroppingPickup,
        PlayerStartedDroppingPickup,
        PlayerStoppedPickingUpPickup,
        PlayerStartedPickingUpPickup,
        PlayerIsSwimming,
        PlayerFootHitStoneGround,
        PlayerFootHitGrassGround,
        PlayerFootHitPoolStairsInPool,
        PlayerFootHitPoolStairsOutOfPool,
        PlayerFootHitSand,
        PlayerWalkWithBucket
    }
}
