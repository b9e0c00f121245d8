using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// Represents a target where the player has to either burn a specific amount of guests to death or have burned less than an amount of guests to death.
    /// </summary>
    [System.Serializable]
    public class GuestsBurnedToDeathTarget : BaseTarget
    {
        /// <summary>
        /// Total count of guests that were burned to death.
        /// </summary>
        private int _guestsBurnedToDeath;

        /// <summary>
        /// Creates a new GuestsBurnedToDeathTarget instance of the given baseTarget.
        /// </summary>
        public GuestsBurnedToDeathTarget(BaseTarget baseTarget) : base(baseTarget)
        { 
            // Removed only in Destroy; until then every crisp event raises the count.
            MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent; 
        }

        /// <summary>
        /// Increases the guests burned to death counter if a guest has been burned to crisp.
        /// </summary>
        /// <param name="guest">The guest that has been burned to crisp</param>
        private void OnGuestBurnedToCrispEvent(Guest guest)
        {
            // One increment per event; the counter never decreases.
            _guestsBurnedToDeath++;
        }

        /// <summary>
        /// Checks if the player has completed the target.
        /// </summary>
        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Skipped while waiting for the end-of-day check. Amount 2: 0 or 1 deaths
                    // completes, and the second death locks the target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsBurnedToDeath < Amount)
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
                    // Strictly greater: Amount 2 needs a third death. The counter never drops, so
                    // success is permanent.
                    if (_guestsBurnedToDeath > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Compared against the truncated Amount. A lower count fails but stays
                        // open; a higher count is final.
                        if (_guestsBurnedToDeath == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            if (_guestsBurnedToDeath > Amount)
                                CantBeCompletedAnymore = true;
                            FailTarget();
                        }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    // Inclusive: Amount 2 completes at the second death.
                    if (_guestsBurnedToDeath >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Inclusive upper bound. Amount 2 tolerates two deaths; a third locks the
                    // target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsBurnedToDeath <= Amount)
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

            // Reflects the last completed or failed transition, not only this call.
            return Completed;
        }

        /// <summary>
        /// Gets the current value of guests burned to death.
        /// </summary>
        /// <returns>The total count of guests burned to death.</returns>
        protected override float GetCurrentValue()
        {
            return _guestsBurnedToDeath;
        }
        
        /// <summary>
        /// Unregisters from any listeners that have been registered in the constructor.
        /// </summary>
        public override void Destroy()
        {
            // Skips unsubscribing when the manager singleton no longer exists.
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent -= OnGuestBurnedToCrispEvent;
            }
        }
    }
}
