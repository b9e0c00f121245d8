/*
 * Shows one main-menu panel at a time. The main panel opens on Start, and SwitchScreen swaps to
 * another panel when a UI event passes an enum index. The class also loads scenes through
 * SceneManager and quits the application.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.MainMenuScripts
{
    /// <summary>
    /// MainMenu
    /// 
    /// Script has all the functionality for the MainMenu
    /// </summary>
    public class MainMenu : MonoBehaviour
    {
        private enum MainMenuScreen
        {
            MainScreen,
            SettingsScreen
        }

        [SerializeField]
        private GameObject _mainScreenPanel;
        [SerializeField]
        private GameObject _settingsScreenPanel;

        private MainMenuScreen _currentScreen;
        /// <summary>
        /// The panel currently shown. SwitchScreen deactivates it before anything else, so it must
        /// already be set, and Start sets it only when the main panel is assigned.
        /// </summary>
        private GameObject _currentScreenGameObject;

        private void Start()
        {
            // Sets screen to MainScreen when the MainMenu loads.

            if (_mainScreenPanel != null)
            {
                _currentScreen = MainMenuScreen.MainScreen;
                _currentScreenGameObject = _mainScreenPanel;
                _currentScreenGameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Switches to passed screen of type MainMenuScreen
        /// </summary>
        /// <param name="mainMenuScreen">The screen to switch to</param>
        public void SwitchScreen(int mainMenuScreen)
        {
            // The int comes from UI event wiring, where 0 is MainScreen and 1 is SettingsScreen.
            // Other values, or an unassigned target panel, match no assignment, so the panel just
            // closed is reopened.
            _currentScreen = (MainMenuScreen)mainMenuScreen;
            // Close old screen.
            _currentScreenGameObject.SetActive(false);
            // Open new screen.
            switch (_currentScreen)
            {
                case MainMenuScreen.MainScreen:
                    if (_mainScreenPanel != null)
                    {
                        _currentScreenGameObject = _mainScreenPanel;
                    }
                    break;
                case MainMenuScreen.SettingsScreen:
                    if (_settingsScreenPanel != null)
                    {
                        _currentScreenGameObject = _settingsScreenPanel;
                    }
                    break;
            }

            _currentScreenGameObject.SetActive(true);
        }

        public void LoadScene(string sceneName)
        {
            MonoSingleton<SceneManager>.Instance.LoadScene(sceneName);
        }

        public void Quit()
        {
            // Application.Quit has no effect when running inside the Unity Editor.
            Application.Quit();
        }
    }
}
