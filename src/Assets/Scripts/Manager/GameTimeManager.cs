/*
 * Runs the in-game clock for a level and the countdown at its end. On each level load it finds the
 * scene's SceneConfig and sets CurrentTimeOfDay to that config's day start minute. FixedUpdate
 * then moves the clock forward so that it goes from the start minute to the stop minute over
 * GameplayDurationInSeconds of real time. When the stop minute is reached, Update fires the
 * level-over and day-ended events once. StartLevel records a real start time. About eight seconds
 * before that start time plus the gameplay duration, Update fires the day-almost-over event and
 * starts a coroutine that plays ticks at a rising speed and then turns off player input.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class GameTimeManager : MonoSingleton<GameTimeManager>
    {
        public delegate void LevelOverEventHandler();

        public event LevelOverEventHandler OnLevelOverEvent;

        /// <summary>
        /// Set once the stop minute is reached, so the end events fire once per level. It is
        /// cleared in OnLevelLoaded only when a SceneConfig is found.
        /// </summary>
        private bool _isOver;

        private SceneConfig _currentSceneConfig;
        /// <summary>
        /// Time.time at the last StartLevel call. The almost-over check and the countdown measure
        /// from it, and it stays 0 until StartLevel runs.
        /// </summary>
        private float _gameStartedTime;

        /// <summary>
        /// Makes sure the almost-over event and the countdown start at most once for each
        /// StartLevel call.
        /// </summary>
        private bool _dayAlmostOver;

        /// <summary>
        /// Minute of the day, on the same scale as DayStartTimeInMinutes. HudManager.GameplayTime
        /// reads it.
        /// </summary>
        public float CurrentTimeOfDay { get; set; }

        private GameTimeManager()
        {
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            // The handler is subscribed for later loads and then called directly, so the level
            // that is already loaded gets set up too.
            SceneManager.Instance.OnLevelLoadedEvent += OnLevelLoaded;
            OnLevelLoaded();
        }

        public void OnLevelLoaded()
        {
            // If no SceneConfig is found, the clock and _isOver keep their earlier values. The
            // null checks then make Update and FixedUpdate do nothing, but the guest counters are
            // still reset.
            _currentSceneConfig = FindObjectOfType<SceneConfig>();
            if (_currentSceneConfig != null)
            {
                CurrentTimeOfDay = _currentSceneConfig.DayConfig.DayStartTimeInMinutes;
                _isOver = false;
            }

            GuestManager.Instance.ResetCounters();
        }

        private void Update()
        {
            if (GameManager.Instance.Paused || _currentSceneConfig == null || _isOver)
            {
                return;
            }

            // The events fire here before _isOver is set. From the next frame on, the early return
            // also skips the almost-over check below.
            if (CurrentTimeOfDay >= _currentSceneConfig.DayConfig.DayStopTimeInMinutes)
            {
                if (!_isOver)
                {
                    if (OnLevelOverEvent != null) OnLevelOverEvent();
                    GameTimeEventManager.Instance.FireDayEndedEvent();
                    Log.Info(Log.Regards.Development, "Day ended event was fired");
                }

                _isOver = true;
            }

            // Fires once less than 8 seconds are left. For example, with a start at 10 s and a
            // duration of 120 s, it fires when Time.time passes 122.
            if (_gameStartedTime + _currentSceneConfig.DayConfig.GameplayDurationInSeconds < Time.time + 8 &&
                !_dayAlmostOver)
            {
                GameTimeEventManager.Instance.FireDayAlmostOverEvent();
                _dayAlmostOver = true;
                StartCoroutine(StartFinalCountDown());
            }
        }

        private void FixedUpdate()
        {
            if (_currentSceneConfig != null && CurrentTimeOfDay < _currentSceneConfig.DayConfig.DayStopTimeInMinutes)
            {
                // Example: start minute 600 and stop minute 1080 give 480 minutes. Over 240 s that
                // is 2 game minutes per second, so a fixed step of 0.02 s adds 0.04 minutes.
                var totalMinutesInDay = _currentSceneConfig.DayConfig.DayStopTimeInMinutes -
                                        _currentSceneConfig.DayConfig.DayStartTimeInMinutes;

                // The float cast makes this a floating-point division.
                var gameMinutesPerSecond = (float)totalMinutesInDay /
                                                _currentSceneConfig.DayConfig.GameplayDurationInSeconds;

                var minutesAddedInSingleFixedUpdate = Time.fixedDeltaTime * gameMinutesPerSecond;

                CurrentTimeOfDay += minutesAddedInSingleFixedUpdate;
            }
        }

        /// <summary>
        /// Resets the countdown baseline. StopAllCoroutines stops any countdown left from an
        /// earlier run, so two countdowns never play at the same time. The clock itself is reset in
        /// OnLevelLoaded, not here.
        /// </summary>
        public void StartLevel()
        {
            _gameStartedTime = Time.time;
            _dayAlmostOver = false;
            StopAllCoroutines();

            GameTimeEventManager.Instance.FireDayStartedEvent();
        }

        /// <summary>
        /// The SceneManager check comes first, so teardown does not touch a SceneManager singleton
        /// that is already gone.
        /// </summary>
        protected override void OnSingletonDestroy()
        {
            if (!SceneManager.SingletonIsNull())
            {
                SceneManager.Instance.OnLevelLoadedEvent -= OnLevelLoaded;
            }
        }

        /// <summary>
        /// Ticks in three phases that share one deadline: every 0.5 s until under 4 s remain, every
        /// 0.25 s until under 1.75 s, and every 0.1 s until under 0.1 s. tickCount carries across
        /// the phases, so tick and tock keep alternating. Each sound first waits until the game is
        /// unpaused.
        /// </summary>
        public IEnumerator StartFinalCountDown()
        {
            var tickCount = 0;
            while (_gameStartedTime + _currentSceneConfig.DayConfig.GameplayDurationInSeconds >= Time.time + 4)
            {
                yield return new WaitUntil(() => !GameManager.Instance.Paused);
                AudioManager.Instance.PlaySoundEffect(tickCount++ % 2 == 0
                    ? AudioManager.SoundEffect.CountDownTick
                    : AudioManager.SoundEffect.CountDownTock);
                yield return new WaitForSeconds(.5f);
            }

            while (_gameStartedTime + _currentSceneConfig.DayConfig.GameplayDurationInSeconds >= Time.time + 1.75)
            {
                yield return new WaitUntil(() => !GameManager.Instance.Paused);
                AudioManager.Instance.PlaySoundEffect(tickCount++ % 2 == 0
                    ? AudioManager.SoundEffect.CountDownTick
                    : AudioManager.SoundEffect.CountDownTock);
                yield return new WaitForSeconds(.25f);
            }

            while (_gameStartedTime + _currentSceneConfig.DayConfig.GameplayDurationInSeconds >= Time.time + .1)
            {
                yield return new WaitUntil(() => !GameManager.Instance.Paused);
                AudioManager.Instance.PlaySoundEffect(tickCount++ % 2 == 0
                    ? AudioManager.SoundEffect.CountDownTick
                    : AudioManager.SoundEffect.CountDownTock);
                yield return new WaitForSeconds(.1f);
            }

            // Plays after the last phase ends, and then player input checking is switched off for
            // the rest of the level.
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.FinalCountDown);

            GameManager.Instance.Player.InputController.CheckInput = false;
        }
    }
}
