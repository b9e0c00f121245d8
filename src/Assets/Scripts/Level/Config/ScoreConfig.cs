/*
 * Holds the serializable scoring setup for a level. It has one end-of-day guest-satisfaction
 * target, three general targets, and a set of sprites used to show each target's status.
 */
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using UnityEngine;
using Target = PoolPartyPanic.Assets.Scripts.TargetsSystem.Target;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    using GuestsSatisfactionAtEndOfDayTarget =
        com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets.GuestsSatisfactionAtEndOfDayTarget;

    [System.Serializable]
    public class ScoreConfig
    {
        // Public Fields
        public GuestsSatisfactionAtEndOfDayTarget SatisfactionTarget;
        public Target Target1;
        public Target Target2;
        public Target Target3;

        public TargetGraphics Graphics;

        /// <summary>
        /// Contains one sprite for each display status of a target: not yet completed, completed,
        /// golden, and no longer completable.
        /// </summary>
        [System.Serializable]
        public class TargetGraphics
        {
            public Sprite Incompleted;
            public Sprite Completed;
            public Sprite Golden;
            public Sprite Incompletable;
        }
    }
}
