/*
 * Drives the end-of-day overlay. On Start it shows the pre-level targets panel behind a modal,
 * pauses the game and waits for the day-ended event. That event swaps the overlay to the results
 * panel. SwitchScreen hides whatever GameObject _currentScoreScreenGO tracks and activates the one
 * picked by the enum, so Start, SwitchScreen and CloseScoreScreen all share that field. The
 * results branch freezes play by dropping the held pickup, stopping spawning, marking the game
 * ended and hiding the HUD canvas, then hands off to the results panel's CheckTargets animation.
 */
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts
{
    public class ScoreScreen : MonoBehaviour
    {
        #region Enums

        /// <summary>
        /// SwitchScreen casts a plain int to these values without checking it, and there is no 1,
        /// so an index of 1 hides the current panel and activates nothing.
        /// </summary>
        public enum ScoreScreenPanel
        {
            TargetsBeforeLevelPanel = 0,
            ResultPanel = 2,
        }

        #endregion

        #region Private Fields

        private ScoreScreenPanel _currentScoreScreenPanel;
        private GameObject _currentScoreScreenGO;

        #endregion

        #region Inspector Fields

        [SerializeField] private ScoreScreenTargetsBeforeLevelPanel _targetsBeforeLevelScreen;
        [SerializeField] private ScoreScreenResultsPanel _resultsScreen;
        [SerializeField] private GameObject _modal;

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // If any reference is missing, Start exits before pausing or subscribing, so the
            // day-ended event never reaches this screen.
            if (_modal == null || _targetsBeforeLevelScreen == null || _resultsScreen == null)
            {
                Log.Warn(Log.Regards.Design, "Target system is missing one or more components! Check inspector for ScoreScreen!");
                return;
            }

            _currentScoreScreenPanel = ScoreScreenPanel.TargetsBeforeLevelPanel;
            _currentScoreScreenGO = _targetsBeforeLevelScreen.gameObject;

            _currentScoreScreenGO.SetActive(true);
            _modal.SetActive(true);

            // The game stays paused until CloseScoreScreen clears the flag; the subscription is
            // undone in OnDestroy.
            MonoSingleton<GameManager>.Instance.Paused = true;
            MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += OnDayEndedEvent;
        }

        private void OnDayEndedEvent()
        {
            // Targets are evaluated before the switch because the results branch calls
            // CheckTargets, which reads each target's Completed and CurrentValue.
            MonoSingleton<TargetCollector>.Instance.CheckEndOfDayTargets();
            SwitchScreen((int) ScoreScreenPanel.ResultPanel);
        }

        #endregion

        #region Public Methods

        public void SwitchScreen(int newScreenIndex)
        {
            _currentScoreScreenPanel = (ScoreScreenPanel) newScreenIndex;

            // This is null only when Start returned early or has not run yet.
            if (_currentScoreScreenGO != null)
            {
                _currentScoreScreenGO.SetActive(false);
            }
            else
            {
                Log.Warn(Log.Regards.Development, "_currentScoreScreenGo == null  in {0}", this);
            }

            switch (_currentScoreScreenPanel)
            {
                case ScoreScreenPanel.TargetsBeforeLevelPanel:
                    if (_targetsBeforeLevelScreen != null)
                    {
                        _currentScoreScreenGO = _targetsBeforeLevelScreen.gameObject;
                    }

                    _modal.SetActive(true);
                    _currentScoreScreenGO.SetActive(true);
                    break;
                case ScoreScreenPanel.ResultPanel:
                    if (_resultsScreen != null)
                    {
                        _currentScoreScreenGO = _resultsScreen.gameObject;

                        // drop the pickup currenty held by the player
                        if (MonoSingleton<GameManager>.Instance.Player.Interactions.IsHoldingPickUp())
                        {
                            MonoSingleton<GameManager>.Instance.Player.Interactions.CurrentPickup.Drop();
                        }

                        // The panel is activated before CheckTargets because Unity cannot start a
                        // coroutine on an inactive GameObject, and CheckTargets starts the results
                        // animation.
                        _modal.SetActive(true);
                        _currentScoreScreenGO.SetActive(true);
                        _resultsScreen.CheckTargets();

                        // stop spawning and disable hud
                        MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.SpawnerConfig.SpawningEnabled = false;
                        MonoSingleton<GameManager>.Instance.GameEnded = true;
                        MonoSingleton<HudManager>.Instance.Hud.GetComponent<Canvas>().enabled = false;

                        // display mouse cursor
                        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                    }

                    break;
            }
        }

        public void LoadMainMenu()
        {
            MonoSingleton<SceneManager>.Instance.LoadScene("Scenes/Menu");
        }

        public void LoadLevelSelect()
        {
            MonoSingleton<SceneManager>.Instance.LoadScene("Scenes/LevelSelect");
        }

        public void RestartLevel()
        {
            MonoSingleton<SceneManager>.Instance.RestartScene();
        }
        
        public void CloseScoreScreen()
        {
            // This undoes the pause and the GameEnded flag; spawning and the HUD canvas turned off
            // by the results branch are left as they are.
            _currentScoreScreenGO.SetActive(false);
            _modal.SetActive(false);
            
            MonoSingleton<GameManager>.Instance.Paused = false;
            MonoSingleton<GameManager>.Instance.GameEnded = false;
        }

        #endregion

        #region MonoBehaviour Methods

        private void OnDestroy()
        {
            // The singleton is checked first so the handler is removed only while the time event
            // manager still exists.
            if (!MonoSingleton<GameTimeEventManager>.SingletonIsNull())
            {
                MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent -= OnDayEndedEvent;
            }
        }

        #endregion

    }
}
