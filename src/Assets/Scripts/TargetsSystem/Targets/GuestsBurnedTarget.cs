using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// Represents a target where the player has to either burn a specific amount of guests or have burned less than an amount of guests.
    /// </summary>
    [System.Serializable]
    public class GuestsBurnedTarget : BaseTarget
    {
        /// <summary>
        /// Total count of guests that were burned.
        /// </summary>
        private int _guestsBurned;

        /// <summary>
        /// Creates a new GuestsBurnedTarget instance of the given baseTarget.
        /// </summary>
        /// <param name="baseTarget">The base target to build the GuestsBurnedTarget upon.</param>
        public GuestsBurnedTarget(BaseTarget baseTarget) : base(baseTarget)
        { 
            // This subscription is removed only in Destroy. Until then the event manager keeps
            // this instance counting.
            MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire += OnGuestCaughtFire; 
        }

        /// <summary>
        /// Increases the guests burned counter if a guest has caught fire.
        /// </summary>
        /// <param name="guest">The guest that caught fire.</param>
        private void OnGuestCaughtFire(Guest guest)
        {
            // Counts events, not distinct guests: a guest catching fire twice counts twice.
            _guestsBurned++;
        }

        /// <summary>
        /// Checks if the player has completed the target.
        /// </summary>
        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // While the end-of-day flag is set this case waits for
                    // CheckTargetEndOfDayCompleted. Otherwise it is decided on every poll. Amount
                    // 3: up to 2 burns completes, and the third locks the target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsBurned < Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            CantBeCompletedAnymore = true;
                            FailTarget();
                        }
                    }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    // The counter never decreases, so once passed this stays passed. Amount 5
                    // needs 6 burns.
                    if (_guestsBurned > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Amount is truncated, so 2.7 means 2. Below the amount it fails without
                        // lockout and can still complete later. Above it the lockout is final
                        // because the counter only rises.
                        if (_guestsBurned == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            if (_guestsBurned > Amount)
                                CantBeCompletedAnymore = true;
                            FailTarget();
                        }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    // Inclusive: Amount 5 completes at the fifth burn.
                    if (_guestsBurned >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Same as HAVE_LESS_THAN but inclusive. Amount 3 allows 3 burns, and the
                    // fourth locks the target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsBurned <= Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            CantBeCompletedAnymore = true;
                            FailTarget();
                        }
                    }
                    break;
            }

            // May be true from an earlier poll even when this call changed nothing.
            return Completed;
        }

        /// <summary>
        /// Gets the current value of guests burned.
        /// </summary>
        /// <returns>The total count of the guests burned.</returns>
        protected override float GetCurrentValue()
        {
            return _guestsBurned;
        }

        /// <summary>
        /// Unregisters from any listeners that have been registered in the constructor.
        /// </summary>
        public override void Destroy()
        {
            // Skips unsubscribing when the manager singleton no longer exists.
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire -= OnGuestCaughtFire;
            }
        }
    }
}
