using PoolPartyPanic.Assets.Scripts;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// Represents a target where the player has to either have a specific max guest satisfaction or have a lower max guest satisfaction.
    /// </summary>
    [System.Serializable]
    public class GuestsMaxSatisfactionTarget : BaseTarget
    {
        /// <summary>
        /// Maximum of guest satisfaction that was present at any time.
        /// </summary>
        private float _guestsMaxSatisfaction;

        /// <summary>
        /// Total of guest satisfaction that is currently present.
        /// </summary>
        private float _guestCurrentSatisfaction;

        /// <summary>
        /// Creates a new GuestsMaxSatisfactionTarget instance of the given baseTarget.
        /// </summary>
        /// <param name="baseTarget">The base target to build the GuestsMaxSatisfactionTarget upon.</param>
        public GuestsMaxSatisfactionTarget(BaseTarget baseTarget) : base(baseTarget)
        { 
            // The maximum starts at the HUD value at construction, scaled by 100. For example,
            // 0.42 becomes 42, so Amount uses the same scale.
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += OnGuestGetsSatisfiedEvent;
            _guestsMaxSatisfaction = MonoSingleton<HudManager>.Instance.Hud.GuestSatisfaction * 100;
        }

        /// <summary>
        /// Adjusts the guest max satisfaction and the guest current satisfaction counter if a guest has gotten satisfied.
        /// </summary>
        /// <param name="guest">The guest that gotten satisfied.</param>
        /// <param name="satisfaction">The ignored param.</param>
        private void OnGuestGetsSatisfiedEvent(Guest guest, float satisfaction)
        {
            // Reads the overall HUD value; the guest and satisfaction arguments are ignored.
            _guestCurrentSatisfaction = MonoSingleton<HudManager>.Instance.Hud.GuestSatisfaction * 100;
            // The maximum only ever rises. A later drop in satisfaction never lowers it.
            if (_guestCurrentSatisfaction > _guestsMaxSatisfaction) 
                _guestsMaxSatisfaction = _guestCurrentSatisfaction;
        }

        /// <summary>
        /// Checks if the player has completed the target.
        /// </summary>
        public override bool CheckTargetCompleted()
        {
            // Refreshes before evaluating so changes without an event still count. When Hud is
            // null, the last recorded maximum is used.
            if (MonoSingleton<HudManager>.Instance.Hud != null) OnGuestGetsSatisfiedEvent(null, 0);
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Skipped when CheckLessThanAtEndOfDay is set. Because the maximum never
                    // falls, the first check at or above Amount fails the target for good.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsMaxSatisfaction < Amount)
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
                    // There is no fail branch, so the target stays pending until the maximum
                    // passes Amount.
                    if (_guestsMaxSatisfaction > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Equal means within _floatPrecision. Overshooting fails for good, since
                        // the maximum cannot come back down; staying below keeps it pending.
                        if (System.Math.Abs(_guestsMaxSatisfaction - Amount) < _floatPrecision)
                        {
                            CompleteTarget();
                        }
                        else if (_guestsMaxSatisfaction > Amount)
                        {
                            CantBeCompletedAnymore = true;
                            FailTarget();
                        }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (_guestsMaxSatisfaction >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // The same rule as HAVE_LESS_THAN, but reaching Amount exactly still passes.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_guestsMaxSatisfaction <= Amount)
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
        /// Gets the current value of guest max satisfaction.
        /// </summary>
        /// <returns>The total count of the guest max satisfaction.</returns>
        protected override float GetCurrentValue()
        {
            return _guestsMaxSatisfaction;
        }

        /// <summary>
        /// Unregisters from any listeners that have been registered in the constructor.
        /// </summary>
        public override void Destroy()
        {
            // SingletonIsNull is checked first so teardown works after the manager is gone.
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent -= OnGuestGetsSatisfiedEvent;
            }
        }
    }
}
