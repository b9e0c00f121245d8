/*
 * Spawns guests and keeps count of them for the HUD. The day-started event turns spawning on and
 * the day-ended event turns it off. While it is on and the game is not paused, Update spawns a
 * guest at a random registered spawn point once SpawningDelay seconds have passed, as long as the
 * living count is below the maximum in SceneManager.CurrentSceneInfo. GuestsInParkCounter goes up
 * on the guest-enters-park event and down in BurnedToDeath. SceneManager empties the guest list
 * and the spawn points before each scene load, and GameTimeManager resets the counters when a
 * level loads.
 */
using System;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = System.Random;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class GuestManager : MonoSingleton<GuestManager>
    {
        public GuestFactory Factory;
        /// <summary>
        /// Stays null until the first AddSpawnPoint call. SpawnGuest refuses to run while it is
        /// null or empty.
        /// </summary>
        private List<Transform> _spawnpoints;

        /// <summary>
        /// Also set in Start, so the first spawn waits a full SpawningDelay.
        /// </summary>
        private float _lastSpawnTime;
        private int _changeToSpawn;

        private GuestManager()
        {
            // Created in the constructor, so the list exists before Awake or any spawn.
            LivingGuests = new List<Guest.Guest>();
        }

        /// <summary>
        /// EmptyList replaces this list instead of clearing it, so code that kept the old reference
        /// still sees the old guests.
        /// </summary>
        public List<Guest.Guest> LivingGuests { get; private set; }
        public int GuestsInParkCounter { get; set; }
        public int BurnedGuestCounter { get; set; }
        public int KillCounter { get; set; }
        public bool SpawningEnabled { get; set; }

        private void Awake()
        {
            // Loaded from a Resources asset named GuestFactory. The explicit cast requires that
            // asset to be a GuestFactory.
            Factory = (GuestFactory) Resources.Load("GuestFactory");

            // These three subscriptions are removed again in OnSingletonDestroy.
            GuestEventManager.Instance.GuestEntersParkEvent += OnGuestEntersParkEvent;

            GameTimeEventManager.Instance.DayStartedEvent += OnDayStartedEvent;
            GameTimeEventManager.Instance.DayEndedEvent += OnDayEndedEvent;
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            _lastSpawnTime = Time.time;
        }

        private void OnGuestEntersParkEvent(Guest.Guest guest, Entrance entrance)
        {
            GuestsInParkCounter++;
        }

        private void Update()
        {
            if(GameManager.Instance.Paused)
            {
                return;
            }

            if (!SpawningEnabled)
            {
                return;
            }

            // Spawning needs Time.time to be strictly past the last spawn time plus the delay. For
            // example, a last spawn at 10 s with a 3 s delay blocks spawning until after 13 s.
            if (_lastSpawnTime + SceneManager.Instance.CurrentSceneInfo.SpawnerConfig.SpawningDelay >= Time.time)
            {
                return;
            }

            // The timer resets even when SpawnGuest returns early for missing spawn points, so
            // that error is logged at most once per delay.
            if (LivingGuests.Count < SceneManager.Instance.CurrentSceneInfo.SpawnerConfig.MaximumAmountOfGuests)
            {
                SpawnGuest();
                _changeToSpawn = 0;
                _lastSpawnTime = Time.time;
            }
        }

        public void SpawnGuest()
        {
            if(_spawnpoints == null||_spawnpoints.Count == 0)
            {
                Log.Error(Log.Regards.Design,"List of spawnpoints is empty, cannot spawn any guests!");
                return;
            }

            if (GameManager.Instance.Paused)
            {
                return;
            }
            var newGuest = Factory.Produce();
            // Picks an index from 0 to Count-1 with System.Random, which the alias above selects
            // instead of UnityEngine.Random. A spawn point added twice is picked twice as often.
            newGuest.transform.position = _spawnpoints[new Random().Next(_spawnpoints.Count)].position;
            newGuest.SetActive(true);
            Log.Info(Log.Regards.Development, "{0} has been spawned", newGuest);

            LivingGuests.Add(newGuest.GetComponent<Guest.Guest>());
        }

        /// <summary>
        /// Creates the list on first use. Duplicate points are kept.
        /// </summary>
        public void AddSpawnPoint(Transform spawnpoint)
        {
            if(_spawnpoints == null)
            {
                _spawnpoints = new List<Transform>();
            }

            _spawnpoints.Add(spawnpoint);
            Log.Info(Log.Regards.Development, "Added {0} to the list of spawnpoints", spawnpoint);
        }

        public void EmptyList()
        {
            Log.Info(Log.Regards.Development, "Deleted all guests from the livingGuests list in {0}", this);
            LivingGuests = new List<Guest.Guest>();
        }

        /// <summary>
        /// Does nothing for a guest that is no longer in LivingGuests, so a second call for the
        /// same guest changes no counter. The burning count only drops if the guest is still on
        /// fire.
        /// </summary>
        public void BurnedToDeath(Guest.Guest guest)
        {
            if (LivingGuests.Contains(guest))
            {
                KillCounter++;

                if (guest.IsOnFire)
                {
                    BurnedGuestCounter--;
                }

                GuestsInParkCounter--;
                LivingGuests.Remove(guest);
            }
        }

        /// <summary>
        /// Only the three counters are reset. The living-guest list and the spawn points are left
        /// as they are.
        /// </summary>
        public void ResetCounters()
        {
            Log.Info(Log.Regards.Development, "Resetted the counters in {0}", this);
            GuestsInParkCounter = 0;
            KillCounter = 0;
            BurnedGuestCounter = 0;
        }

        /// <summary>
        /// Swaps in a new empty list, so later AddSpawnPoint calls fill it for the next scene.
        /// </summary>
        public void DeleteSpawnPoints()
        {
            Log.Info(Log.Regards.Development, "Deleted all spawnpoints from the {0}", this);
            _spawnpoints = new List<Transform>();
        }

        private void OnDayStartedEvent()
        {
            SpawningEnabled = true;
            Log.Info(Log.Regards.Development, "Spawning is Enabled in {0}", this);
        }

        private void OnDayEndedEvent()
        {
            SpawningEnabled = false;
            Log.Info(Log.Regards.Development, "Spawning is Disabled in {0}", this);
        }

        /// <summary>
        /// Each event source is checked before unsubscribing, so teardown does not reach a
        /// singleton that is already gone.
        /// </summary>
        protected override void OnSingletonDestroy()
        {
            if (!GuestEventManager.SingletonIsNull())
            {
                GuestEventManager.Instance.GuestEntersParkEvent -= OnGuestEntersParkEvent;
            }

            if (!GameTimeEventManager.SingletonIsNull())
            {
                GameTimeEventManager.Instance.DayStartedEvent -= OnDayStartedEvent;
                GameTimeEventManager.Instance.DayEndedEvent -= OnDayEndedEvent;
            }
        }
    }
}
