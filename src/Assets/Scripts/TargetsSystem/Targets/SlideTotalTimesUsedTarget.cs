/*
 * Counts slide uses by players and judges the total against Amount. The count rises by one for
 * each player-uses-interactable event whose interactable is a Slide, and it never decreases. That
 * is what lets CheckTargetCompleted be polled repeatedly. Once the count passes an upper bound or
 * an exact target, CantBeCompletedAnymore is set and that case stops being evaluated. Destroy
 * detaches the handler when SingletonIsNull returns false.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using System.Xml.Serialization;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    [Serializable]
    public class SlideTotalTimesUsedTarget : BaseTarget
    {
        /// <summary>
        /// Starts at 0 for each target instance; only the event handler changes it.
        /// </summary>
        private int _slideTimesUsed;
        
        public SlideTotalTimesUsedTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
        }

        void OnPlayerUsesInteractableEvent(Player player, AbstractInteractable interactable)
        {
            if (interactable is Slide)
            {
                _slideTimesUsed++;
            }
        }

        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Skipped once locked out or while CheckLessThanAtEndOfDay is set. Otherwise a
                    // count still under Amount completes now, and reaching Amount fails for good.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_slideTimesUsed < Amount)
                        {
                            CompleteTarget();
                        }
                        else { CantBeCompletedAnymore=true; FailTarget();}
                    }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    // Lower bounds never fail: the target stays open until enough uses accumulate.
                    if (_slideTimesUsed > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Compared with Amount truncated to int: Amount 5 needs exactly 5 uses. A
                        // sixth use locks the target, while fewer uses only fail for the moment.
                        if (_slideTimesUsed == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else { if(_slideTimesUsed > Amount) { CantBeCompletedAnymore = true; } FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (_slideTimesUsed >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Same gate as HAVE_LESS_THAN, but a count equal to Amount still completes.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_slideTimesUsed <= Amount)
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
            return _slideTimesUsed;
        }

        public override void Destroy()
        {
            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent -= OnPlayerUsesInteractableEvent;
            }
        }
    }
}
