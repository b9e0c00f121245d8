/*
 * Acts as the per-scene hub that other components read their settings from. In Awake it registers
 * itself as the SceneManager's current scene info, collects the Entrance components on its own
 * GameObject and passes the spawning flag to the GuestManager. Start then initialises the target
 * collector, the level timer and the slide manager, and makes sure a sun light is assigned.
 * Entrance, DayNightCycle and Pool read CurrentSceneInfo in their own Start methods, so the
 * registration must happen in Awake, before any Start runs.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Target = PoolPartyPanic.Assets.Scripts.TargetsSystem.Target;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    using GuestsSatisfactionAtEndOfDayTarget =
        com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets.GuestsSatisfactionAtEndOfDayTarget;

    public class SceneConfig : MonoBehaviour
    {
        [Tooltip("This variable must be unique for each level !!! ")]
        public int LevelNumber;

        [Space(10)] 
        public bool IsTutorial;

        [Space(12)] 
        public SpawnerConfig SpawnerConfig;
        public ScoreConfig ScoreConfig;
        public GuestConfig GuestConfig;
        public PlayerConfig PlayerConfig;
        public DayConfig DayConfig;
        
        public List<Entrance> Entrances { get; set; }

        private void Awake()
        {
            // This must run before the other components' Start methods, because they read
            // CurrentSceneInfo without checking it for null.
            MonoSingleton<SceneManager>.Instance.CurrentSceneInfo = this;
            // This collects only the entrances on this GameObject. Each Entrance.Start adds itself
            // if it is missing and skips it if it is already listed, so no entrance appears twice.
            Entrances = new List<Entrance>(GetComponents<Entrance>());

            MonoSingleton<GuestManager>.Instance.SpawningEnabled =
                SpawnerConfig.SpawningEnabled;
        }

        /// <summary>
        /// Handles initialisation of game scene.
        /// </summary>
        /// No guards are used, all required resources should be in the scene. If data is missing the game fails and should be notification.
        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            MonoSingleton<TargetCollector>.Instance.Initialize();
            MonoSingleton<GameTimeManager>.Instance.StartLevel();
            MonoSingleton<SlideManager>.Instance.StartManager();
            
            // A light already registered by DayNightCycle.Start is kept. Otherwise a DayNightCycle
            // on this object is used, and SunLight stays null if this object has none.
            if (DayConfig.SunLight == null)
                DayConfig.SunLight = GetComponent<DayNightCycle>();
        }
    }
}
