/*
 * Relays three parameterless day events, started, ended and almost over, from whoever calls the
 * Fire methods to the subscribers. No timing is kept here.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class GameTimeEventManager : MonoSingleton<GameTimeEventManager>
    {
        public delegate void DayStartedEventHandler();

        public event DayStartedEventHandler DayStartedEvent;

        public delegate void DayEndedEventHandler();

        public event DayEndedEventHandler DayEndedEvent;

        public delegate void DayAlmostOverEventHandler();

        public event DayAlmostOverEventHandler DayAlmostOverEvent;

    
        /// <summary>
        /// Each Fire method checks for null first, because raising an event that has no subscribers
        /// would throw. Handlers then run synchronously on the caller's thread, in the order they
        /// were added.
        /// </summary>
        public void FireDayStartedEvent()
        {
            if (DayStartedEvent != null)
            {
                DayStartedEvent();
            }
        }

        public void FireDayEndedEvent()
        {
            if (DayEndedEvent != null)
            {
                DayEndedEvent();
            }
        }

        public void FireDayAlmostOverEvent()
        {
            if (DayAlmostOverEvent != null)
            {
                DayAlmostOverEvent();
            }
        }
    }
}
