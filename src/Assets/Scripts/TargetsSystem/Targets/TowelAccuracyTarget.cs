/*
 * Computes towel accuracy as the percentage of action-tool uses that slapped a guest, and judges
 * it against Amount. Two counters grow independently from guest-slapped and action-tool-used
 * events. CheckTargetCompleted turns them into a percentage, caches it, and then completes or
 * fails the target for every completion type. GetCurrentValue returns that cached figure, so it
 * only changes after a check.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using System.Xml.Serialization;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    [Serializable]
    public class TowelAccuracyTarget : BaseTarget
    {
        /// <summary>
        /// Cached percentage from the last CheckTargetCompleted call; 0 before the first.
        /// </summary>
        private float _towelAccuracy;

        private int _towelTimesUsed;
        private int _guestsHitTotal;

        public TowelAccuracyTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
        }

        /// <summary>
        /// Counts each slap regardless of guest or player.
        /// </summary>
        void OnGuestGetSlappedEvent(Guest guest, Player player)
        {
            _guestsHitTotal++;
        }

        /// <summary>
        /// Counts every action-tool use, whatever the tool, since the argument is not inspected.
        /// </summary>
        void OnPlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
        {
            _towelTimesUsed++;
        }

        public override bool CheckTargetCompleted()
        {
            // Float division: 3 hits over 4 uses gives 0.75 * 100 = 75. With no uses and no hits,
            // the result is NaN.
            _towelAccuracy = ((float)_guestsHitTotal / _towelTimesUsed) * 100;

            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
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
            // NaN from 0/0 is reported as 0, so a check with no activity compares 0 against
            // Amount.
            if (float.IsNaN(_towelAccuracy))
            {
                return 0f;
            }
            else
            {
                return _towelAccuracy;
            }
        }

        public override void Destroy()
        {
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent -= OnGuestGetSlappedEvent;
            }

            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent -= OnPlayerUsesActionToolEvent;
            }
        }
    }
}
