/*
 * Turns the HUD's guest satisfaction into a percentage and judges it against Amount as a single
 * pass-or-fail check. The value is read from the HUD at construction and refreshed on every
 * guest-satisfied event. It is read again at check time whenever the HUD is not null, so
 * CheckTargetCompleted judges the latest HUD figure. Every completion type either completes or
 * fails the target on each call. Destroy unhooks the handler when SingletonIsNull returns false.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using System.Xml.Serialization;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    [Serializable]
    public class GuestsSatisfactionAtEndOfDayTarget : BaseTarget
    {
        /// <summary>
        /// Satisfaction scaled by 100: a HUD value of 0.75 is held and compared as 75.
        /// </summary>
        private float _guestsSatisfactionAtEndOfDay;

        public GuestsSatisfactionAtEndOfDayTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += OnGuestGetsSatisfiedEvent;
            _guestsSatisfactionAtEndOfDay = MonoSingleton<HudManager>.Instance.Hud.GuestSatisfaction * 100;
        }

        /// <summary>
        /// The satisfaction argument is ignored and the HUD total is reread, so the field follows
        /// the aggregate figure rather than one guest's value.
        /// </summary>
        void OnGuestGetsSatisfiedEvent(Guest guest, float satisfaction)
        {
            _guestsSatisfactionAtEndOfDay = MonoSingleton<HudManager>.Instance.Hud.GuestSatisfaction *100;
        }

        public override bool CheckTargetCompleted()
        {
            // When the HUD is null, the last cached value is judged instead.
            if (MonoSingleton<HudManager>.Instance.Hud != null) _guestsSatisfactionAtEndOfDay = MonoSingleton<HudManager>.Instance.Hud.GuestSatisfaction * 100;
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    if (_guestsSatisfactionAtEndOfDay < Amount)
                    {
                        CompleteTarget();
                    }
                    else { FailTarget(); }
                break;
            case TargetCompletionType.HAVE_MORE_THAN:
                    if (_guestsSatisfactionAtEndOfDay > Amount)
                    {
                        CompleteTarget();
                    }
                    else { FailTarget(); }
                break;
            case TargetCompletionType.HAVE_EXACTLY:
                    // Equality is a tolerance test: 80.0001 counts as exactly 80 whenever
                    // _floatPrecision is larger than the 0.0001 gap.
                    if (Math.Abs(_guestsSatisfactionAtEndOfDay - Amount) < _floatPrecision)
                    {
                        CompleteTarget();
                    }
                    else { FailTarget(); }
                break;
            case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    if (_guestsSatisfactionAtEndOfDay >= Amount)
                    {
                        CompleteTarget();
                    }
                    else { FailTarget(); }
                break;
            case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    if (_guestsSatisfactionAtEndOfDay <= Amount)
                    {
                        CompleteTarget();
                    }
                    else { FailTarget(); }
                break;
            }

            return Completed;
        }

        protected override float GetCurrentValue()
        {
            return _guestsSatisfactionAtEndOfDay;
        }

        public override void Destroy()
        {
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent -= OnGuestGetsSatisfiedEvent;
            }
        }
    }
}
