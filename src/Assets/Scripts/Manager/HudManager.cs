/*
 * Gives the HUD read-only access to values held by other managers. It passes on the clock from
 * GameTimeManager and the guest counters from GuestManager as floats. It forwards the held pickup
 * to the Hud's item indicator, and it hides the HUD while the game is paused by following
 * GameManager's pause-changed event.
 */
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class HudManager : MonoSingleton<HudManager>
    {
        public Hud Hud;

        private HudManager()
        {
        }

        /// <summary>
        /// Returns CurrentTimeOfDay, the in-game minute of the day, not elapsed seconds.
        /// </summary>
        public float GameplayTime
        {
            get { return GameTimeManager.Instance.CurrentTimeOfDay; }
        }

        public float LivingGuestsCount
        {
            get { return GuestManager.Instance.GuestsInParkCounter; }
        }

        public float BurningGuestsCount
        {
            get { return GuestManager.Instance.BurnedGuestCounter; }
        }

        public float DeathGuestCount
        {
            get { return GuestManager.Instance.KillCounter; }
        }

        /// <summary>
        /// Write-only. Null clears the indicator, and the call is ignored while no Hud is assigned.
        /// </summary>
        public AbstractPickupable Pickupable
        {
            set
            {
                if (Hud == null)
                {
                    return;
                }

                if (value == null)
                {
                    Hud.ItemIndicator.UnSet();
                }
                else
                {
                    Hud.ItemIndicator.Set(value);
                }
            }
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            GameManager.Instance.PauseStateChangedEvent += OnPauseStateChangedEvent;

            // The event reports only later changes, so a pause that is already active is applied
            // here. When the game is not paused, the HUD keeps its current active state.
            if (GameManager.Instance.Paused)
            {
                OnPauseStateChangedEvent(true);
            }
        }

        private void OnPauseStateChangedEvent(bool isPaused)
        {
            Hud.gameObject.SetActive(!isPaused);
        }

        protected override void OnSingletonDestroy()
        {
            if (!GameManager.SingletonIsNull())
            {
                GameManager.Instance.PauseStateChangedEvent -= OnPauseStateChangedEvent;
            }
        }
    }
}
