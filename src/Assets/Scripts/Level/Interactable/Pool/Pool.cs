/*
 * Simulates a pool's water temperature and handles guests and players entering and leaving the
 * water. Every physics step it switches the steam effect on or off against a threshold, raises
 * Heatlevel by a fixed rate derived from the gameplay length, clamps it to MinHeatLevel through 99
 * and broadcasts the new value. Its trigger tells apart a guest's sphere collider from the guest's
 * body. Only the body marks the guest as in the water and fires the guest enter and leave events.
 * Players get PlayerIsInPool and CurrentPool set or cleared, and player events fire. The pool is
 * never interactable from the UI.
 */
using System;
using System.Collections.Generic;
using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Logger = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool
{
    public class Pool : AbstractInteractable
    {
        /// <summary>
        /// This is the lower clamp for Heatlevel and the low end of the Thermometer's scale.
        /// </summary>
        [Range(0, 99)]
        public float MinHeatLevel;
        [Range(0, 99)]
        public float Heatlevel = 24f;
        [Range(0, 2)]
        public float HeatIncreaseMultiplier = 0.1f;
        [Range(0, 99)]
        public float PoolCoolingPoint = 20f;
        [Range(0, 99)]
        public float PoolHeatinPoint = 60f;
        [Range(0, 99)]
        public float SwimReduceHeatPoint = 20f;
        PoolSteam _poolSteam;
        [Range(0, 99)]
        public float PoolSteamStartTemp = 60f; // Temperature when steam will start on pool

        /// <summary>
        /// The heating rate and the Thermometer scale use 100, while UpdatePoolHeatLevel caps the
        /// temperature at 99.
        /// </summary>
        public static readonly float MaxHeatLevel = 100;
        /// <summary>
        /// Created empty in Start.
        /// </summary>
        public List<Guest.Guest> guestsInPool { get; set; }

        private float _heatIncreaselevel;
        private bool _swimChangeReduced = false;

        private void Start()
        {
            var gameplayDurationInSeconds = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.DayConfig.GameplayDurationInSeconds;

            // This is the base increase per physics step. For example, 300 s with a fixedDeltaTime
            // of 0.02 gives 15000 steps, so 100 / 15000 is about 0.0067 per step. With the default
            // multiplier of 0.1 this becomes about 0.00067, which is 10 degrees over the day, from
            // 24 to about 34. A duration of 0 gives an infinite rate, which the clamp pins at 99.
            // fixedDeltaTime is read only once, here.
            _heatIncreaselevel = MaxHeatLevel / (gameplayDurationInSeconds / Time.fixedDeltaTime);
            _heatIncreaselevel = _heatIncreaselevel * HeatIncreaseMultiplier; // Reducing gametime temp speed
            _poolSteam = GetComponentInChildren<PoolSteam>();
            guestsInPool = new List<Guest.Guest>();
        }

        private void FixedUpdate()
        {
            // The steam check runs before the heat update, so it reacts to the temperature of the
            // previous step.
            CheckPoolSteamEmission();
            UpdatePoolHeatLevel();
        }

        private void CheckPoolSteamEmission()
        {
            // A missing steam child logs this warning on every physics step.
            if (_poolSteam == null)
            {
                Logger.Warn(Logger.Regards.Design,
                    "Pool is missing PoolSteamParticle");
                return;
            }

            // Both comparisons are strict, so at exactly PoolSteamStartTemp the steam keeps its
            // current state.
            if (Heatlevel > PoolSteamStartTemp && !_poolSteam.Active)
            {
                _poolSteam.Active = true;
            }
            else if (Heatlevel < PoolSteamStartTemp && _poolSteam.Active)
            {
                _poolSteam.Active = false;
            }
        }

        public override void Interact(Action action, bool physical = false)
        {
            action.Invoke();
        }

        /// <summary>
        /// For detection with the guests and player, further action will be added for game play.
        /// </summary>
        /// <param name="other"></param>
        protected override void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                // Are they entering the waterplane?
                if (other is SphereCollider) // is this the guests sphere or the guest itself entering? 
                {
                    // Only the guest's body counts as entering the water. For the sphere collider,
                    // collisions with this pool's first Collider are disabled.
                    Physics.IgnoreCollision(other,
                        GetComponent<Collider>()); // Disable the collision once they hit it for the first time, otherwise the logic gets messed up.
                }
                else
                {
                    // Hes entering with his actual body
                    Guest.Guest guest = other.gameObject
                                             .GetComponent<Guest.Guest>();
                    if (guest == null)
                    {
                        Logger.Error(Logger.Regards.Design,
                            "{0} has tag 'Guest' doest not contain 'Guest' script!",
                            other);
                        return;
                    }

                    // Marks the guest as in the water, with this pool as the reference, before the
                    // enter event fires.
                    guest.GuestInteractionHandler.HitWater(true, this);
                    MonoSingleton<GuestEventManager>.Instance
                                                    .FireGuestEnteredPoolEvent(
                                                        this, guest);
                }
            }

            if (other.CompareTag("Player"))
            {
                PlayerInteractionHandler playerInteractions =
                    other.gameObject
                         .GetComponent<Player.Player>()
                         .Interactions;
                if (playerInteractions != null)
                {
                    // Other code can use CurrentPool to find which pool the player is in. The exit
                    // handler resets both fields.
                    playerInteractions.PlayerIsInPool = true;
                    playerInteractions.CurrentPool = this;
                    MonoSingleton<PlayerEventManager>.Instance
                                                     .FirePlayerEnteredPoolEvent(
                                                         other.gameObject
                                                              .GetComponent<
                                                                  Player.Player
                                                              >(), this);
                }
                else
                {
                    Logger.Error(Logger.Regards.Design,
                        "{0} has tag 'Player', but does not have the player script.",
                        other);
                }
            }
        }

        protected void UpdatePoolHeatLevel()
        {
            // The value is clamped to 99 rather than MaxHeatLevel, so the temperature never
            // reaches 100.
            Heatlevel = Mathf.Clamp(
                Heatlevel + _heatIncreaselevel, MinHeatLevel, 99);

            // The event fires on every physics step, even when the value is pinned at a clamp
            // bound.
            MonoSingleton<InteractableEventManager>.Instance.FirePoolTemperatureChangedEvent(Heatlevel);
        }

        protected override void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                if (other.GetType() == typeof(SphereCollider))
                {
                    // Mirrors OnTriggerEnter, but matches the exact SphereCollider type.
                    Physics.IgnoreCollision(other,
                        GetComponent<Collider>());
                    // Disable the collision once they hit it for the first time, otherwise the logic gets messed up.
                }
                else
                {
                    Guest.Guest guest = other.gameObject
                                             .GetComponent<Guest.Guest>();
                    if (guest == null)
                    {
                        Logger.Error(Logger.Regards.Design,
                            "{0} has tag 'Guest' doest not contain 'Guest' script!",
                            other);
                        return;
                    }

                    // Passing null clears the guest's pool reference as it leaves the water.
                    guest.GuestInteractionHandler.HitWater(false, null);
                    MonoSingleton<GuestEventManager>.Instance
                                                    .FireGuestLeftPoolEvent(
                                                        this, guest);
                }
            }
            else if (other.gameObject.CompareTag("Player"))
            {
                Player.Player player =
                    other.gameObject.GetComponent<Player.Player>();
                if (player != null)
                {
                    player.Interactions.PlayerIsInPool = false;
                    player.Interactions.CurrentPool = null;
                    MonoSingleton<PlayerEventManager>.Instance
                                                     .FirePlayerExitedPoolEvent(
                                                         player, this);
                }
                else
                {
                    Logger.Error(Logger.Regards.Design,
                        "{0} has tag 'Player', but does not have the player script.",
                        other);
                }
            }
        }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Pool;
        }

        /// <summary>
        /// Pool currently doesn't have any methodology to return meaningful information.
        /// This is why the method is returning false. Implementing a correct value will result in showing
        /// the UI element everytime the player comes near the pool.
        /// </summary>
        /// <returns>Always false</returns>
        public override bool CanInteract()
        {
            return false;
        }
    }
}
