/*
 * Relays player button input as parameterless press and release events for four buttons: interact,
 * action, alarm and pickup. Input code calls the matching Fire method, and each subscriber is
 * invoked in turn. No button state is stored, so a subscriber must track whether a button is held
 * from the press and release pair.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class InputEventManager : MonoSingleton<InputEventManager>
    {
        /// <summary>
        /// Each button has a press event and a release event, each with its own delegate type. They
        /// take no arguments, so handlers are not told which player pressed.
        /// </summary>
        public delegate void PlayerPressedInteractButtonEventHandler();
        public event PlayerPressedInteractButtonEventHandler PlayerPressedInteractButtonEvent;
        
        public delegate void PlayerReleasedInteractButtonEventHandler();
        public event PlayerReleasedInteractButtonEventHandler PlayerReleasedInteractButtonEvent;
        
        public delegate void PlayerPressedActionButtonEventHandler();
        public event PlayerPressedActionButtonEventHandler PlayerPressedActionButtonEvent;
        
        public delegate void PlayerReleasedActionButtonEventHandler();
        public event PlayerReleasedActionButtonEventHandler PlayerReleasedActionButtonEvent;
        
        public delegate void PlayerPressedAlarmButtonEventHandler();
        public event PlayerPressedAlarmButtonEventHandler PlayerPressedAlarmButtonEvent;
        
        public delegate void PlayerReleasedAlarmButtonEventHandler();
        public event PlayerReleasedAlarmButtonEventHandler PlayerReleasedAlarmButtonEvent;
        
        /// <summary>
        /// Pickup press and release are separate from interact, so a handler listening to one does
        /// not see the other.
        /// </summary>
        public delegate void PlayerPressedPickupButtonEventHandler();
        public event PlayerPressedPickupButtonEventHandler PlayerPressedPickupButtonEvent;
        
        public delegate void PlayerReleasedPickupButtonEventHandler();
        public event PlayerReleasedPickupButtonEventHandler PlayerReleasedPickupButtonEvent;

        /// <summary>
        /// Checks for null before raising, because an event with no subscribers is null and
        /// invoking it would throw.
        /// </summary>
        public void FirePlayerPressedInteractButtonEvent()
        {
            if (PlayerPressedInteractButtonEvent != null)
            {
                PlayerPressedInteractButtonEvent();
            }
        }
        
        /// <summary>
        /// A release is raised only when the caller reports one, and unmatched presses are not
        /// corrected here.
        /// </summary>
        public void FirePlayerReleasedInteractButtonEvent()
        {
            if (PlayerReleasedInteractButtonEvent != null)
            {
                PlayerReleasedInteractButtonEvent();
            }
        }
        
        public void FirePlayerPressedActionButtonEvent()
        {
            if (PlayerPressedActionButtonEvent != null)
            {
                PlayerPressedActionButtonEvent();
            }
        }

        public void FirePlayerReleasedActionButtonEvent()
        {
            if (PlayerReleasedActionButtonEvent != null)
            {
                PlayerReleasedActionButtonEvent();
            }
        }

        public void FirePlayerPressedAlarmButtonEvent()
        {
            if (PlayerPressedAlarmButtonEvent != null)
            {
                PlayerPressedAlarmButtonEvent();
            }
        }
        
        public void FirePlayerReleasedAlarmButtonEvent()
        {
            if (PlayerReleasedAlarmButtonEvent != null)
            {
                PlayerReleasedAlarmButtonEvent();
            }
        }

        /// <summary>
        /// Handlers run synchronously on the calling thread, in the order they were added.
        /// </summary>
        public void FirePlayerPressedPickupButtonEvent()
        {
            if (PlayerPressedPickupButtonEvent != null)
            {
                PlayerPressedPickupButtonEvent();
            }
            
        }

        public void FirePlayerReleasedPickupButtonEvent()
        {
            if (PlayerReleasedPickupButtonEvent != null)
            {
                PlayerReleasedPickupButtonEvent();
            }
        }
    }
}
