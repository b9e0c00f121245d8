/*
 * Controls the in-level pause overlay. The Pause input opens _model with the main pause screen and
 * sets GameManager.Paused. Pressing Pause again, or calling ClosePauseScreen, hides the overlay
 * and clears the flag, and the overlay also closes itself once the game ends. SwitchScreen swaps
 * the active panel and refreshes the target display when returning to the main screen. The restart
 * button stays non-interactable until the main camera's CountdownTimer raises StartEvent, and that
 * handler is detached in OnDestroy.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.PauseScreenScripts
{
    /// <summary>
    /// PauseMenu
    /// 
    /// Script has all the functionality for the PauseMenu
    /// </summary>
    public class PauseMenu : MonoBehaviour
    {
        /// <summary>
        /// Public so other screens can pass its values to SwitchScreen as ints; the declaration
        /// order fixes them as MainScreen 0 and SettingsScreen 1.
        /// </summary>
        public enum PauseMenuScreen
        {
            MainScreen,
            SettingsScreen
        }

        [SerializeField]
        private GameObject _mainScreenPanel;

        [SerializeField]
        private GameObject _settingsScreenPanel;

        [SerializeField]
        private GameObject _model;

        private PauseMenuScreen _currentScreen;
        /// <summary>
        /// The panel currently active under _model. Update, SwitchScreen and ClosePauseScreen all
        /// dereference it, so the main panel must be assigned.
        /// </summary>
        private GameObject _currentScreenGO;

        private void Start()
        {
            if (_mainScreenPanel == null || _settingsScreenPanel == null || _model == null)
            {
                Log.Warn(Log.Regards.Design, "Public fields not set, might run in to problems!");
            }

            if (_mainScreenPanel != null)
            {
                _currentScreen = PauseMenuScreen.MainScreen;
                _currentScreenGO = _mainScreenPanel;
            }
            if (Camera.main != null)
            {
                // Assumes the main camera carries a CountdownTimer and the main panel carries a
                // PauseMenuMainScreen.
                Camera.main.GetComponent<CountdownTimer>().StartEvent += OnStartGameEvent;
                _mainScreenPanel.GetComponent<PauseMenuMainScreen>().RestartButton.interactable = false;
            }
        }

        private void OnStartGameEvent()
        {
            _mainScreenPanel.GetComponent<PauseMenuMainScreen>().RestartButton.interactable = true;
        }

        /// <summary>
        /// Switches to passed screen of type PauseMenuScreen
        /// </summary>
        /// <param name="pauseMenuScreen">The screen to switch to</param>
        public void SwitchScreen(int pauseMenuScreen)
        {
            // Values outside the enum match no case, so the panel just hidden is shown again.
            _currentScreen = (PauseMenuScreen)pauseMenuScreen;

            // Close old screen.
            _currentScreenGO.SetActive(false);

            // Open new screen.
            switch (_currentScreen)
            {
                case PauseMenuScreen.MainScreen:
                    if (_mainScreenPanel != null)
                    {
                        var mainScreen = _mainScreenPanel.GetComponent<PauseMenuMainScreen>();
                        if (mainScreen != null)
                        {
                            // Target progress is refreshed each time the main screen opens, so it
                            // reflects the state at that moment.
                            mainScreen.UpdateTargets();
                        }
                        _currentScreenGO = _mainScreenPanel;
                    }
                    break;
                case PauseMenuScreen.SettingsScreen:
                    if (_settingsScreenPanel != null)
                    {
                        _currentScreenGO = _settingsScreenPanel;
                    }
                    break;
            }

            _currentScreenGO.SetActive(true);
        }

        private void Update()
        {
            // Closing on game end is checked before any input and also clears Paused.
            if (_currentScreenGO.activeInHierarchy && MonoSingleton<GameManager>.Instance.GameEnded)
            {
                ClosePauseScreen();
                return;
            }

            if (Input.GetButtonDown("Pause") && !MonoSingleton<GameManager>.Instance.GameEnded)
            {
                if (!MonoSingleton<GameManager>.Instance.Paused)
                {
                    _model.SetActive(true);
                    SwitchScreen((int)PauseMenuScreen.MainScreen);
                    MonoSingleton<GameManager>.Instance.Paused = true;
                }
                else if (_currentScreenGO.activeInHierarchy)
                {
                    // While paused, a second press closes the overlay only if the current panel is
                    // active in the hierarchy.
                    ClosePauseScreen();
                }
            }
        }

        /// <summary>
        /// Resets to the main panel so the next open starts there, whichever sub-screen was
        /// showing.
        /// </summary>
        public void ClosePauseScreen()
        {
            _model.SetActive(false);
            _currentScreenGO.SetActive(false);
            _currentScreen = PauseMenuScreen.MainScreen;
            _currentScreenGO = _mainScreenPanel;
            MonoSingleton<GameManager>.Instance.Paused = false;
        }

        private void OnDestroy()
        {
            if (Camera.main != null && Camera.main.GetComponent<CountdownTimer>() != null)
            {
                Camera.main.GetComponent<CountdownTimer>().StartEvent -= OnStartGameEvent;
            }
        }
    }
}
