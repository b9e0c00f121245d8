/*
 * Lists each kind of level objective, from burning guests to towel, whistle, pool, slide, parasol,
 * sunscreen and supersoaker counts.
 */
namespace PoolPartyPanic.Assets.Scripts.TargetsSystem
{
    /// <summary>
    /// Which objective a level target is
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// None comes first, so it is the enum's default value, 0.
        /// </summary>
        None,
        GuestsMaxBurning,
        GuestsBurned,
        GuestsBurnedToDeath,
        GuestMaxSatisfaction,
        GuestMaxInPool,
        TowelTimesUsed,
        TowelGuestsHitTotal,
        TowelGuestsHitInASingleWhip,
        TowelAccuracy,
        WhistleTimesUsed,
        WhistleGuestsFollowedInSingleWhistle,
        WhistleGuestsFollowedTotal,
        PoolMaxTemperature,
        PoolTemperatureAtEndOfLevel,
        SlideTimesUsed,
        ParasolTimesOpened,
        SunscreensApplied,
        SupersoakerUsedTime
    }
}
