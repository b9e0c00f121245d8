using com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem
{
    /// <summary>
    /// Holds up to three configured targets plus the end-of-day satisfaction target for the current
    /// scene, and polls them every frame.
    /// </summary>
    public class TargetCollector : MonoSingleton<TargetCollector>
    {
        /// <summary>
        /// The active score for the current level.
        /// </summary>
        private Level.Config.ScoreConfig _scoreConfig;
        
        /// <summary>
        /// Target data of the first target.
        /// </summary>
        private Target _target1;

        /// <summary>
        /// Target details of the first target.
        /// </summary>
        private BaseTarget _target1Details;

        /// <summary>
        /// Target data of the second target.
        /// </summary>
        private Target _target2;
        
        /// <summary>
        /// Target details of the second target.
        /// </summary>
        private BaseTarget _target2Details;
        
        /// <summary>
        /// Target data of the third target.
        /// </summary>
        private Target _target3;
        
        /// <summary>
        /// Target details of the third target.
        /// </summary>
        private BaseTarget _target3Details;
        
        /// <summary>
        /// Target details of the guest satisfaction at end of day target.
        /// </summary>
        private BaseTarget _satisfactionTarget;
        
        /// <summary>
        /// Must run before the first Update, because Update calls the satisfaction target without a
        /// null check.
        /// </summary>
        public void Initialize()
        {
            // Old targets are destroyed first so they drop their event subscriptions. Otherwise
            // they would keep counting alongside the new ones.
            CleanUpOldTargets();
            SetTargets();
        }
        
        private void CleanUpOldTargets()
        {
            _satisfactionTarget?.Destroy();
            _target1Details?.Destroy();
            _target2Details?.Destroy();
            _target3Details?.Destroy();
        }
        
        private void SetTargets()
        {
            // The configured BaseTarget in each Target is replaced by a concrete subclass built
            // from its values. Each concrete constructor subscribes to manager events, so every
            // instance stored here has to reach CleanUpOldTargets later.
            _scoreConfig = MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.ScoreConfig;
            _target1 = _scoreConfig.Target1;
            _target2 = _scoreConfig.Target2;
            _target3 = _scoreConfig.Target3;
            
            // ChooseTarget reads the configured TargetDetails before this assignment overwrites
            // it. The copy starts with fresh counters.
            _target1.TargetDetails = ChooseTarget(_target1);
            _target2.TargetDetails = ChooseTarget(_target2);
            _target3.TargetDetails = ChooseTarget(_target3);
            
            // Set target details
            _target1Details = _target1.TargetDetails;
            _target2Details = _target2.TargetDetails;
            _target3Details = _target3.TargetDetails;
            
            // Set satisfaction target
            _scoreConfig.SatisfactionTarget = new GuestsSatisfactionAtEndOfDayTarget(_scoreConfig.SatisfactionTarget);
            // The satisfaction target is always created, so it is the one target Update polls
            // unconditionally.
            _satisfactionTarget = _scoreConfig.SatisfactionTarget;
        }
        
        /// <summary>
        /// Maps the configured type to its concrete target. None and unknown types return null, and
        /// every caller skips null.
        /// </summary>
        private BaseTarget ChooseTarget(Target target)
        {
            switch (target.TargetType)
            {
                case TargetType.None:
                    return null;
                case TargetType.GuestsMaxBurning:
                    return new GuestsMaxBurningTarget(target.TargetDetails);
                case TargetType.GuestsBurned:
                    return new GuestsBurnedTarget(target.TargetDetails);
                case TargetType.GuestsBurnedToDeath:
                    return new GuestsBurnedToDeathTarget(target.TargetDetails);
                case TargetType.GuestMaxSatisfaction:
                    return new GuestsMaxSatisfactionTarget(target.TargetDetails);
                case TargetType.GuestMaxInPool:
                    return new GuestsMaxInPoolTarget(target.TargetDetails);
                case TargetType.TowelTimesUsed:
                    return new TowelTimesUsedTarget(target.TargetDetails);
                case TargetType.TowelGuestsHitTotal:
                    return new TowelGuestsHitTotalTarget(target.TargetDetails);
                case TargetType.TowelGuestsHitInASingleWhip:
                    return new TowelGuestsHitInSingleWhipTarget(target.TargetDetails);
                case TargetType.TowelAccuracy:
                    return new TowelAccuracyTarget(target.TargetDetails);
                case TargetType.WhistleTimesUsed:
                    return new WhistleTimesUsedTarget(target.TargetDetails);
                case TargetType.WhistleGuestsFollowedInSingleWhistle:
                    return new WhistleGuestsFollowedInSingleWhistleTarget(target.TargetDetails);
                case TargetType.WhistleGuestsFollowedTotal:
                    return new WhistleGuestsFollowedTotalTarget(target.TargetDetails);
                case TargetType.PoolMaxTemperature:
                    return new PoolMaxTemperatureTarget(target.TargetDetails);
                case TargetType.PoolTemperatureAtEndOfLevel:
                    return new PoolTemperatureAtEndOfLevelTarget(target.TargetDetails);
                case TargetType.SlideTimesUsed:
                    return new SlideTotalTimesUsedTarget(target.TargetDetails);
                case TargetType.ParasolTimesOpened:
                    return new ParasolTotalTimesUsedTarget(target.TargetDetails);
                case TargetType.SunscreensApplied:
                    return new SunscreenApliedTarget(target.TargetDetails);
                case TargetType.SupersoakerUsedTime:
                    return new SupersoakerUsedTime(target.TargetDetails);
                default:
                    // An unhandled TargetType only logs a warning. That slot then has no target
                    // and is never checked.
                    Log.Warn(Log.Regards.Development,"Choosing default state in TargetCollector, because state {0} is missing in the switch.", target.TargetType.ToString());
                    return null;
                    
            }
        }
        
        /// <summary>
        /// Runs every frame, so event counters are turned into completed or failed results within
        /// one frame of changing.
        /// </summary>
        private void Update()
        {
            // Check for SatisfactionTarget every update cycle.
            _satisfactionTarget.CheckTargetCompleted();

            // Check the rest of the targets every update cycle.
            if(_target1Details != null)
                CheckTargetCompleted(_target1Details);
            if(_target2Details != null)
                CheckTargetCompleted(_target2Details);
            if(_target3Details != null)
                CheckTargetCompleted(_target3Details);
        }

        /// <summary>
        /// Ending of the day time so check these targets that need to be checked at end of day.
        /// </summary>
        public void CheckEndOfDayTargets()
        {
            // Only slots flagged CheckLessThanAtEndOfDay are evaluated here. The satisfaction
            // target is not part of this pass.
            if (_target1Details != null)
                CheckEndOfDayTargetCompleted(_target1Details);
            if (_target2Details != null)
                CheckEndOfDayTargetCompleted(_target2Details);
            if (_target3Details != null)
                CheckEndOfDayTargetCompleted(_target3Details);
        }
        
        /// <summary>
        /// Checks if at this given point in time the target is completed.
        /// </summary>
        /// <param name="targetDetails">The target to check completion for.</param>
        private void CheckTargetCompleted(BaseTarget targetDetails)
        {
            // A target marked unreachable is no longer polled, so it stops firing events every
            // frame.
            if (targetDetails != null && !targetDetails.CantBeCompletedAnymore)
            {
                targetDetails.CheckTargetCompleted();
            }
        }
        
        /// <summary>
        /// Checks if at this given point in time the target is completed.
        /// </summary>
        /// <param name="targetDetails">The target to check completion for.</param>
        private void CheckEndOfDayTargetCompleted(BaseTarget targetDetails)
        {
            // CheckTargetEndOfDayCompleted clears the flag, so a second end-of-day call skips this
            // target.
            if (targetDetails != null && targetDetails.CheckLessThanAtEndOfDay)
            {
                targetDetails.CheckTargetEndOfDayCompleted();
            }
        }

        /// <summary>
        /// Releases the targets' event subscriptions when the singleton goes away.
        /// </summary>
        protected override void OnSingletonDestroy()
        {
            CleanUpOldTargets();
        }
    }
}
