using PoolPartyPanic.Assets.Scripts.Interfaces;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// Represents the base class for all targets.
    /// </summary>
    [System.Serializable]
    public class BaseTarget : IDestroyable
    {
        /// <summary>
        /// The way the current value is compared with <see cref="Amount"/>.
        /// </summary>
        public TargetCompletionType TargetCompletionType;
        
        /// <summary>
        /// The value for the target.
        /// </summary>
        public float Amount;
        
        /// <summary>
        /// A score is checked after the day ended. If the score gets lower than <see cref="Amount"/> than the target is counted as achieved. (Active only for End of Day targets!)
        /// </summary>
        [Tooltip("Checks if the current amount is less than the specified amount. Only works for HAVE_LESS_THAN and HAVE_MAXIMUM_INCLUDING_AMOUNT.")]
        public bool CheckLessThanAtEndOfDay;
        
        /// <summary>
        /// A description displayed at the end of a day.
        /// </summary>
        public string Description;
        
        /// <summary>
        /// A description displayed on the hud as target within play mode.
        /// </summary>
        public string TargetHudDescription;
        
        /// <summary>
        /// A description displayed on the target text window at the end of the day
        /// </summary>
        public string TargetCompletedText;
        
        /// <summary>
        /// A description displayed on the target text window at the end of the day if the target has not been reached.
        /// </summary>
        public string TargetFailedText;

        /// <summary>
        /// Float precision for comparing floats. Be careful when directly comparing floats because this will not work every time.
        /// </summary>
        protected float _floatPrecision = 0.05f;

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public BaseTarget() { /* Empty constructor */ }

        /// <summary>
        /// Copies the values from another target.
        /// </summary>
        /// <param name="baseTarget">The other target.</param>
        public BaseTarget(BaseTarget baseTarget)
        {
            // Copies only configuration. Completed, CantBeCompletedAnymore and any subclass
            // counters start at their defaults, so each copy begins from zero.
            TargetCompletionType = baseTarget.TargetCompletionType;
            Amount = baseTarget.Amount;
            CheckLessThanAtEndOfDay = baseTarget.CheckLessThanAtEndOfDay;
            Description = baseTarget.Description;
            TargetHudDescription = baseTarget.TargetHudDescription;
            TargetCompletedText = baseTarget.TargetCompletedText;
            TargetFailedText = baseTarget.TargetFailedText;
        }
        
        /// <summary>
        /// The current value for the type of target.
        /// </summary>
        public float CurrentValue
        {
            // Recomputed on every read; subclasses supply the value through GetCurrentValue.
            get => GetCurrentValue();
        }
        
        /// <summary>
        /// Determines if the target is by the player completed.
        /// </summary>
        public bool Completed { get; set; }
        
        /// <summary>
        /// Determines if a target can't be completed anymore because of the state they are currently in. 
        /// </summary>
        public bool CantBeCompletedAnymore { get; set; }
        
        /// <summary>
        /// Determines if the target has been completed.
        /// </summary>
        /// <returns>True if it has been completed otherwise false.</returns>
        public virtual bool CheckTargetCompleted()
        {
            // The base class has no completion rule and never reports completion.
            return false;
        }

        /// <summary>
        /// Checks if the target has been completed after the day has ended.
        /// </summary>
        public virtual void CheckTargetEndOfDayCompleted()
        {
            // Subclasses skip HAVE_LESS_THAN and HAVE_MAXIMUM_INCLUDING_AMOUNT while this flag is
            // set. Clearing it before the check is what lets that evaluation run. Later per-frame
            // polls then evaluate those cases too.
            if (CheckLessThanAtEndOfDay)
            {
                // No more checks afterwards performs at this point.
                CheckLessThanAtEndOfDay = false;
                CheckTargetCompleted();
            }
        }
        
        /// <summary>
        /// Sets the <see cref="Completed"/> to easily track it and fires the <see cref="TargetEventManager.FireTargetCompletedEvent"/> event to trigger all targets that have been registered next to it.  
        /// </summary>
        protected virtual void CompleteTarget()
        {
            // A target already marked unreachable never becomes completed and never fires the
            // completed event.
            if (!CantBeCompletedAnymore)
            {
                Completed = true;
                MonoSingleton<TargetEventManager>.Instance.FireTargetCompletedEvent(this);
            }
        }
        
        /// <summary>
        /// Sets the <see cref="Completed"/> to easily track it and fires the <see cref="TargetEventManager.FireTargetFailedEvent"/> event to trigger all targets that have been registered next to it.  
        /// </summary>
        protected virtual void FailTarget()
        {
            // Does not set CantBeCompletedAnymore; each caller decides whether a failure is final.
            Completed = false;
            MonoSingleton<TargetEventManager>.Instance.FireTargetFailedEvent(this);
        }

        /// <summary>
        /// Gets the current value of the target up to this point in time.
        /// </summary>
        protected virtual float GetCurrentValue()
        {
            // No tracked value in the base class.
            return 0;
        }

        /// <inheritdoc cref="IDestroyable"></inheritdoc>
        public virtual void Destroy() { /* Empty Destroy method. */ }
    }
} 
