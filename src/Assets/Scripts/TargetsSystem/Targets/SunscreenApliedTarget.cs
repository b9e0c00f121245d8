/*
 * Counts guest-creamed events and judges that tally against Amount. Each event adds one regardless
 * of which guest it names, so creaming the same guest twice counts twice. As the tally only grows,
 * CheckTargetCompleted may be called repeatedly. Lower bounds wait to be reached, while upper
 * bounds and exact targets set CantBeCompletedAnymore once overshot and are not evaluated again.
 * Destroy unhooks the handler when SingletonIsNull returns false.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using System.Xml.Serialization;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    public class SunscreenApliedTarget : BaseTarget
    {
        /// <summary>
        /// Number of creaming events since construction; never reset or decremented.
        /// </summary>
        private int _timesApplied;

        public SunscreenApliedTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
            MonoSingleton<GuestEventManager>.Instance.GuestGetsCreamedEvent += OnGuestGetsCreamedEvent;
        }

        void OnGuestGetsCreamedEvent(Guest guest)
        {
            _timesApplied++;
        }

        public override bool CheckTargetCompleted()
        {
            switch (TargetCompletionType)
            {
                case TargetCompletionType.HAVE_LESS_THAN:
                    // A tally already at or above Amount can never fall back, so the failure is
                    // marked permanent.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_timesApplied < Amount)
                        {
                            CompleteTarget();
                        }
                        else { CantBeCompletedAnymore = true; FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MORE_THAN:
                    if (_timesApplied > Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_EXACTLY:
                    if (!CantBeCompletedAnymore)
                    {
                        // Truncating Amount means 2.5 matches a tally of 2. A tally of 3 exceeds
                        // 2.5 and ends the chance to match.
                        if (_timesApplied == (int)Amount)
                        {
                            CompleteTarget();
                        }
                        else { if (_timesApplied > Amount) { CantBeCompletedAnymore = true; } FailTarget(); }
                    }
                    break;
                case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
                    // Meeting Amount exactly is enough here; below it, the target just stays open.
                    if (_timesApplied >= Amount)
                    {
                        CompleteTarget();
                    }
                    break;
                case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
                    // Completes while the tally stays at or under Amount; one application past it
                    // locks out further checks.
                    if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
                    {
                        if (_timesApplied <= Amount)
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
            return _timesApplied;
        }

        public override void Destroy()
        {
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestGetsCreamedEvent -= OnGuestGetsCreamedEvent;
            }
        }
    }
}
