/*
 * Keeps the most recent pool temperature from temperature-changed events and judges it against
 * Amount as a single end-of-level verdict. Every completion type either completes or fails on each
 * call to CheckTargetCompleted, so the result reflects whichever reading arrived last. Destroy
 * unhooks the handler when SingletonIsNull returns false.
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
    public class PoolTemperatureAtEndOfLevelTarget : BaseTarget
    {
        /// <summary>
        /// Defaults to 0 until the first temperature event, so a check made before any event
        /// compares 0 with Amount.
        /// </summary>
        private float _poolTemperatureAtEndOfLevel;

        public PoolTemperatureAtEndOfLevelTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<InteractableEventManager>.Instance.PoolTemperatureChangedEvent += OnPoolTemperatureChangedEvent;
        }

        void OnPoolTemperatureChangedEvent(float temperature)
        {
            // Overwrites rather than accumulates: readings of 30 then 26 leave 26.
            _poolTemperatureAtEndOfLevel = temperature;
        }

        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                // Strictly below Amount completes and equal fails. With Amount 28, a reading of 28
                // fails here but completes under HAVE_MAXIMUM_INCLUDING_AMOUNT.
                case TargetCompletionType.HAVE_LESS_THAN:
                    if (_poolTemperatureAtEndOfLevel < Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    if (_poolTemperatureAtEndOfLevel > Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    // Exact match is a tolerance test: the value counts as equal to Amount when
                    // their gap is under _floatPrecision.
                    if (Math.Abs(_poolTemperatureAtEndOfLevel - Amount) < _floatPrecision) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (_poolTemperatureAtEndOfLevel >= Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    if (_poolTemperatureAtEndOfLevel <= Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
            }

            return Completed;
        }

        protected override float GetCurrentValue()
        {
            return _poolTemperatureAtEndOfLevel;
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
