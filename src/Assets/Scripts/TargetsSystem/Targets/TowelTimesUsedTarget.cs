/*
 * Counts how often the PlayerUsesActionToolEvent fires and checks that count against the
 * configured Amount. The constructor subscribes on the PlayerEventManager singleton, the handler
 * increments a counter, and CheckTargetCompleted applies the TargetCompletionType rule through the
 * base class's CompleteTarget or FailTarget. GetCurrentValue exposes the count. Destroy must run
 * to remove the handler from the manager's event.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Level.Util;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets.Utils;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    [Serializable]
    public class TowelTimesUsedTarget : BaseTarget
    {
        /// <summary>
        /// Number of action-tool uses seen; it only increases.
        /// </summary>
        private int _towelTimesUsed;
        
        /// <summary>
        /// PlayerEventManager must already exist, since the subscription happens inside the
        /// constructor.
        /// </summary>
        public TowelTimesUsedTarget(BaseTarget baseTarget) : base(baseTarget)
        {
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
        }

        /// <summary>
        /// Counts each event regardless of the player or the actionTool argument.
        /// </summary>
        private void OnPlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool) 
        {
            _towelTimesUsed++;
        }

        public override bool CheckTargetCompleted()
        {
            // An unlisted completion type changes nothing and returns the current Completed state.
            switch (TargetCompletionType)
            {
                // Active only while the target is open and not deferred to the end of the day.
                // With Amount 3, two uses complete, and a third use sets CantBeCompletedAnymore
                // and fails permanently.
                case TargetCompletionType.HAVE_LESS_THAN:
                // CANT BE COMPLETED ANYMORE: Amount: 2, Current: 1 -> Current: 2 || Amount: 2, Current: 1 -> Current 3
                if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_towelTimesUsed < Amount)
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
                // Strictly greater: Amount 3 needs four uses. It never fails.
                case TargetCompletionType.HAVE_MORE_THAN:
                    if (_towelTimesUsed > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // The int cast drops any fractional part of Amount for the equality test
                        // only.
                        if (_towelTimesUsed == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else
                        {
                            // Exceeding Amount is final because the count never drops, so the
                            // target is locked as impossible. Being short fails only until more
                            // uses arrive.
                            if (_towelTimesUsed > Amount)
                            {
                                CantBeCompletedAnymore = true;
                            }
                            FailTarget();
                        }    
                    }
                    break;
                // Inclusive minimum: Amount 3 completes on the third use.
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (_towelTimesUsed >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                // Inclusive maximum with the same permanent failure: with Amount 3, three uses
                // complete and a fourth fails for good.
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_towelTimesUsed <= Amount)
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
            
            // The result comes from the base class state changed above.
            return Completed;
        }
        
        /// <summary>
        /// Progress is the use count converted to float.
        /// </summary>
        protected override float GetCurrentValue()
        {
            return _towelTimesUsed;
        }

        /// <summary>
        /// The null check lets Destroy run safely after PlayerEventManager has been torn down.
        /// </summary>
        public override void Destroy()
        {
            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent -= OnPlayerUsesActionToolEvent;
            }
        }
    }
}
