/*
 * Relays pool temperature changes. FirePoolTemperatureChangedEvent forwards the given float
 * unchanged to any subscribers. This class sits in a different namespace from the other event
 * managers.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.Manager.Event
{
    public class InteractableEventManager : MonoSingleton<InteractableEventManager>
    {
        public delegate void PoolTemperatureChangedEventHandler(float temperature);

        public event PoolTemperatureChangedEventHandler PoolTemperatureChangedEvent;

        public void FirePoolTemperatureChangedEvent(float temperature)
        {
            if (PoolTemperatureChangedEvent != null)
            {
                PoolTemperatureChangedEvent(temperature);
            }
        }
    }
}
