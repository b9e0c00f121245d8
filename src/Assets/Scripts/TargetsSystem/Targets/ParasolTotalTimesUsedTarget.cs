/*
 * Counts how many times a player uses a parasol and judges that count against Amount. Each
 * player-uses-interactable event that carries a Parasol adds one. CheckTargetCompleted may be
 * called repeatedly: because the count only grows, cases that can still be reached just wait.
 * Cases that are broken for good set CantBeCompletedAnymore, so later checks skip them. Destroy
 * removes the handler when SingletonIsNull returns false.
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
    public class ParasolTotalTimesUsedTarget : BaseTarget
    {
        private int _parasolTimesOpened;

        public ParasolTotalTimesUsedTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
        }

        /// <summary>
        /// Other interactables are ignored; only Parasol instances, including subclasses, increment
        /// the count.
        /// </summary>
        void OnPlayerUsesInteractableEvent(Player player, AbstractInteractable interactable)
        {
            if (interactable is Parasol)
            {
                _parasolTimesOpened++;
            }
        }

        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // Once the count reaches Amount it can never drop back, so failing here is
                    // permanent and the flag stops further evaluation. While
                    // CheckLessThanAtEndOfDay is set, this case does nothing.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_parasolTimesOpened < Amount)
                        {
                            CompleteTarget();
                        }
                        else { CantBeCompletedAnymore = true; FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    // No failure branch: the count may still rise past Amount on a later check.
                    if (_parasolTimesOpened > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Amount is truncated for the match, so with Amount 3.7 a count of 3
                        // completes. A count of 4 exceeds 3.7 and locks the target out.
                        if (_parasolTimesOpened == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else { if (_parasolTimesOpened > Amount) { CantBeCompletedAnymore = true; } FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (_parasolTimesOpened >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Same gate as HAVE_LESS_THAN, but a count equal to Amount still completes
                    // here.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_parasolTimesOpened <= Amount)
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
            return _parasolTimesOpened;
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
