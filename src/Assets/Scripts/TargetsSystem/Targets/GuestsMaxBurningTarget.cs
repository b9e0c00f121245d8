using System;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// Represents a target where the player has to either burn a specific amount of guests at the same time or have burned less guests at the same time.
    /// </summary>
    [Serializable]
    public class GuestsMaxBurningTarget : BaseTarget
    {
        /// <summary>
        /// Maximum count of guests that were at the same time burning.
        /// </summary>
        private int _guestsMaxBurning;

        /// <summary>
        /// Total count of guests that are currently burning.
        /// </summary>
        private int _guestsCurrentBurning;

        /// <summary>
        /// Creates a new GuestsMaxBurningTarget instance of the given baseTarget.
        /// </summary>
        /// <param name="baseTarget">The base target to build the GuestsMaxBurningTarget upon.</param>
        public GuestsMaxBurningTarget(BaseTarget baseTarget) : base(baseTarget)
        { 
            // All three subscriptions must be mirrored in Destroy, or the removed instance keeps
            // reacting to fire events.
            MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire += OnGuestCaughtFire;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent += OnGuestGetsExtinguishedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent;
        }

        /// <summary>
        /// Decreases the counter on how many guests are currently burning if a guest has been burned to crisp.
        /// </summary>
        private void OnGuestBurnedToCrispEvent(Guest.Guest guest)
        {
            // A guest burned to crisp stops burning. The current count drops, but the recorded
            // peak is kept.
            _guestsCurrentBurning--;
        }

        /// <summary>
        /// Decreases the counter on how many guests are currently burning if a guest gets extinguished.
        /// </summary>
        private void OnGuestGetsExtinguishedEvent(Guest.Guest guest)
        {
            _guestsCurrentBurning--;
        }

        /// <summary>
        /// Increases the max guests burning and guest current burning counter if a guest has caught fire.
        /// </summary>
        /// <param name="guest">The guest that caught fire.</param>
        private void OnGuestCaughtFire(Guest.Guest guest)
        {
            // Peak tracking. Fire, fire, extinguish, fire gives current 2, peak 2; the peak never
            // goes down.
            _guestsCurrentBurning++;
            if (_guestsCurrentBurning > _guestsMaxBurning) 
                _guestsMaxBurning = _guestsCurrentBurning;
        }

        /// <summary>
        /// Checks if the player has completed the target.
        /// </summary>
        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Decided on the peak, so once the peak reaches Amount the failure is final.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsMaxBurning < Amount)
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
                    // The peak never decreases, so exceeding Amount once keeps the target
                    // completed.
                    if (_guestsMaxBurning > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        if (_guestsMaxBurning == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            // Unlike the other targets, a peak below Amount does not fail here.
                            // Only exceeding it fails, and that is final because the peak cannot
                            // drop back.
                            if (_guestsMaxBurning > Amount)
                            {
                                CantBeCompletedAnymore = true;
                                FailTarget();
                            }
                        }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    // Inclusive: Amount 3 completes once three guests burn at the same time.
                    if (_guestsMaxBurning >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Inclusive bound on the peak. Amount 3 allows three simultaneous fires; a
                    // fourth at once locks the target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsMaxBurning <= Amount)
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

            return Completed;
        }

        /// <summary>
        /// Gets the current value of guests max burning.
        /// </summary>
        /// <returns>The total count of the guests guest max burning.</returns>
        protected override float GetCurrentValue()
        {
            return _guestsMaxBurning;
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
                MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent -= OnGuestGetsExtinguishedEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent -= OnGuestBurnedToCrispEvent;
            }
        }
    }
}
