/*
 * Measures how long players spend using a SuperSoaker and judges that time against Amount. A start
 * event records Time.time and marks the soaker in use; a stop event adds the elapsed span to the
 * running total. GetCurrentValue adds any span still in progress, so CheckTargetCompleted sees
 * live time even mid-use. Every completion type completes or fails on each call. Destroy removes
 * both handlers when SingletonIsNull returns false.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using System.Xml.Serialization;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    public class SupersoakerUsedTime : BaseTarget
    {
        /// <summary>
        /// Time.time of the latest start; only meaningful while _isBeingUsed is true.
        /// </summary>
        private float _startedUsingPickupTime;
        private bool _isBeingUsed;
        /// <summary>
        /// Seconds from finished spans only; the open span is added in GetCurrentValue.
        /// </summary>
        private float _totalTimeUsed;

        public SupersoakerUsedTime(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<PlayerEventManager>.Instance.PlayerStartedUsingPickupableEvent += OnPlayerStartedUsingPickupableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerStoppedUsingPickupableEvent += OnPlayerStoppedUsingPickupableEvent;
        }

        void OnPlayerStartedUsingPickupableEvent(Player player, AbstractPickupable pickup)
        {
            if (pickup is SuperSoaker)
            {
                // A second start without a stop in between overwrites this, so the time before it
                // is not counted.
                _startedUsingPickupTime = Time.time;
                _isBeingUsed = true;
            }
        }

        void OnPlayerStoppedUsingPickupableEvent(Player player, AbstractPickupable pickup)
        {
            if (pickup is SuperSoaker)
            {
                // Adds the span since the last start: a start at 12 s and a stop at 20 s adds 8 s.
                _totalTimeUsed += Time.time - _startedUsingPickupTime;
                _isBeingUsed = false;
            }
        }

        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Each case reads GetCurrentValue, so an unfinished span counts toward the
                    // verdict.
                    if (GetCurrentValue() < Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    if (GetCurrentValue() > Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (Math.Abs(GetCurrentValue() - Amount) < _floatPrecision) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (GetCurrentValue() >= Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    if (GetCurrentValue() <= Amount) { CompleteTarget(); } else { FailTarget(); }
                    break;
            }

            return Completed;
        }

        protected override float GetCurrentValue()
        {
            if (!_isBeingUsed)
            {
                return _totalTimeUsed;
            }
            else
            {
                // With a total of 5 s and a start at 10 s, at 14 s this gives 5 + 4 = 9 s.
                return _totalTimeUsed + (Time.time - _startedUsingPickupTime);
            }
        }

        public override void Destroy()
        {
            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerEventManager>.Instance.PlayerStartedUsingPickupableEvent -= OnPlayerStartedUsingPickupableEvent;
                MonoSingleton<PlayerEventManager>.Instance.PlayerStoppedUsingPickupableEvent -= OnPlayerStoppedUsingPickupableEvent;
            }
        }
    }
}
