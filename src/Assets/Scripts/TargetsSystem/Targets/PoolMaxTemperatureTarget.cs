/*
 * Tracks the highest pool temperature reported by temperature-changed events and judges that peak
 * against Amount. The peak only ever rises, so CheckTargetCompleted can run many times. Lower
 * bounds complete once the peak passes them. Upper bounds and exact matches set
 * CantBeCompletedAnymore once the peak overshoots, since no later event can bring it back down.
 * Destroy unhooks the handler when SingletonIsNull returns false.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using System.Xml.Serialization;
using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    [Serializable]
    public class PoolMaxTemperatureTarget : BaseTarget
    {
        /// <summary>
        /// Starts at 0, so before any event, or if every reported temperature is 0 or below, the
        /// peak reads 0.
        /// </summary>
        private float _poolMaxTemperature;

        public PoolMaxTemperatureTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<InteractableEventManager>.Instance.PoolTemperatureChangedEvent += OnPoolTemperatureChangedEvent;
        }

        void OnPoolTemperatureChangedEvent(float temperature)
        {
            // Keeps the running maximum: readings of 25, 31, 28 leave 31.
            if (temperature > _poolMaxTemperature)
            {
                _poolMaxTemperature = temperature;
            }
        }

        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Failing is permanent here because the peak cannot fall. While
                    // CheckLessThanAtEndOfDay is set, this case is skipped entirely.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_poolMaxTemperature < Amount)
                        {
                            CompleteTarget();
                        }
                        else { CantBeCompletedAnymore = true; FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    if (_poolMaxTemperature > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // A peak within _floatPrecision of Amount completes. A peak below Amount
                        // only fails for now, because it may still rise to match.
                        if (Math.Abs(_poolMaxTemperature - Amount) < _floatPrecision)
                        {
                            CompleteTarget();
                        }
                        else { if (_poolMaxTemperature > Amount) { CantBeCompletedAnymore = true; } FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    // Reaching Amount completes; staying below leaves the target open without
                    // failing.
                    if (_poolMaxTemperature >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_poolMaxTemperature <= Amount)
                        {
                            CompleteTarget();
                        }
                        else { CantBeCompletedAnymore = true; FailTarget(); }
                    }
                    break;
            }

            return Completed;
        }

        protected override float GetCurrentValue()
        {
            return _poolMaxTemperature;
        }

        public override void Destroy()
        {
            if (!MonoSingleton<InteractableEventManager>.SingletonIsNull())
            {
                MonoSingleton<InteractableEventManager>.Instance.PoolTemperatureChangedEvent -= OnPoolTemperatureChangedEvent;
            }
        }
    }
}
