using System;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// Represents a target where the player has to either have a specific amount of guests at the same time in the pool or have less guests at the same time in the pool.
    /// </summary>
    [Serializable]
    public class GuestsMaxInPoolTarget : BaseTarget
    {
        /// <summary>
        /// Maximum count of guests that were at the same time in the pool.
        /// </summary>
        private int _guestsMaxInPool;

        /// <summary>
        /// Total count of guests that are currently in the pool.
        /// </summary>
        private int _guestsCurrentInPool;

        /// <summary>
        /// Creates a new GuestsMaxInPoolTarget instance of the given baseTarget.
        /// </summary>
        /// <param name="baseTarget">The base target to build the GuestsMaxInPoolTarget upon.</param>
        public GuestsMaxInPoolTarget(BaseTarget baseTarget) : base(baseTarget)
        { 
            // Both counters start at zero when this instance is created. Only enter and leave
            // events after that move them.
            MonoSingleton<GuestEventManager>.Instance.GuestsLeftPoolEvent += OnGuestsLeftPoolEvent; 
            MonoSingleton<GuestEventManager>.Instance.GuestEnteredPoolEvent += OnGuestEnteredPoolEvent; 
        }

        /// <summary>
        /// Increases the counters on how many guests are currently in the pool and 
        /// how many guests are max at the same time in the pool if a guest has entered a pool.
        /// </summary>
        /// <param name="pool">The pool the guest entered.</param>
        /// <param name="guest">The ignored param.</param>
        private void OnGuestEnteredPoolEvent(Pool pool, Guest.Guest guest)
        {
            // Peak tracking. Enter, enter, leave, enter gives current 2, peak 2; the peak never
            // goes down.
            _guestsCurrentInPool++;
            if (_guestsCurrentInPool > _guestsMaxInPool) 
                _guestsMaxInPool = _guestsCurrentInPool;
        }

        /// <summary>
        /// Decreases the counter on how many guests are currently in the pool if a guest has left a pool.
        /// </summary>
        /// <param name="pool">The ignored param.</param>
        /// <param name="guest">The ignored param.</param>
        private void OnGuestsLeftPoolEvent(Pool pool, Guest.Guest guest)
        {
            // Only the current count drops; the recorded peak stays.
            _guestsCurrentInPool--;
        }

        /// <summary>
        /// Checks if the player has completed the target.
        /// </summary>
        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Decided on the peak. Amount 4 completes while the peak is at most 3, and a
                    // peak of 4 locks the target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsMaxInPool < Amount)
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
                    // The peak only rises, so once above Amount this stays completed.
                    if (_guestsMaxInPool > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Compared against the truncated Amount. A lower peak fails but stays
                        // open; a higher peak is final.
                        if (_guestsMaxInPool == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            if (_guestsMaxInPool > Amount)
                                CantBeCompletedAnymore = true;
                            FailTarget();
                        }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    // Inclusive: Amount 4 completes once four guests are in the pool at the same
                    // time.
                    if (_guestsMaxInPool >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Inclusive bound on the peak. Amount 4 allows four at once; a fifth
                    // simultaneous guest locks the target as failed.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsMaxInPool <= Amount)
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
        /// Gets the current value of guests max in pool.
        /// </summary>
        /// <returns>The total count of the guests guest max in pool.</returns>
        protected override float GetCurrentValue()
        {
            return _guestsMaxInPool;
        }

        /// <summary>
        /// Unregisters from any listeners that have been registered in the constructor.
        /// </summary>
        public override void Destroy()
        {
            // Skips unsubscribing when the manager singleton no longer exists.
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestsLeftPoolEvent -= OnGuestsLeftPoolEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestEnteredPoolEvent -= OnGuestEnteredPoolEvent;
            }
        }
    }
}
