/*
 * Announces that a target has been completed or has failed. Each of the two events is raised
 * through its Fire method, which passes the BaseTarget to every subscribed handler and does
 * nothing when none are attached.
 */
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class TargetEventManager : MonoSingleton<TargetEventManager>
    {
        #region TargetCompletedEvent
        public delegate void TargetCompletedEventHandler(BaseTarget target);
        public event TargetCompletedEventHandler TargetCompletedEvent;

        /// <summary>
        /// Completion and failure are separate events, so a listener that cares about both must
        /// subscribe to each.
        /// </summary>
        public void FireTargetCompletedEvent(BaseTarget target)
        {
            if (TargetCompletedEvent != null) TargetCompletedEvent(target);
        }
        #endregion

        #region TargetFailedEvent
        public delegate void TargetFailedEventHandler(BaseTarget target);
        public event TargetFailedEventHandler TargetFailedEvent;

        public void FireTargetFailedEvent(BaseTarget target)
        {
            if (TargetFailedEvent != null) TargetFailedEvent(target);
        }
        #endregion
    }
}
