/*
 * Registers a factory for the menu scene. It builds a root that carries MainMenu and two screen
 * panels, with settings hidden at start. The main screen's buttons load the level select, switch
 * to settings or quit, and the settings screen gets the shared SettingsBuilder content plus a Back
 * button.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.UI.MainMenuScripts;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// "Scenes/Menu": the main screen and the settings screen, as the scene file holds them.
    /// </summary>
    public static class MenuScene
    {
        public static void Register()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Scenes/Menu", Create);
        }

        private static void Create()
        {
            GameObject root = Build.UIObject("MainMenu", null);
            GameObject main = Build.UIObject("MainScreen", root.transform);
            GameObject settings = Build.UIObject("SettingsScreen", root.transform);
            settings.SetActive(false);
            MainMenu menu = Build.Add<MainMenu>(root, ("_mainScreenPanel", main), ("_settingsScreenPanel", settings));

            Build.Button("Play", main.transform, () => menu.LoadScene("Scenes/LevelSelect"));
            // Screen index 1 is the settings screen and 0 the main one, as passed to SwitchScreen
            // here.
            Build.Button("Settings", main.transform, () => menu.SwitchScreen(1));
            Build.Button("Quit", main.transform, menu.Quit);

            SettingsBuilder.Build(settings.transform);
            Build.Button("Back", settings.transform, () => menu.SwitchScreen(0));

            // The text starts empty, and VersionLabel sits on the same object as the Text.
            Build.Add<VersionLabel>(Build.Text("Version", root.transform, "").gameObject);
            Build.Add<BackgroundMusic>(Build.Object("BackgroundMusic"), ("Music", AudioManager.BackgroundMusic.Menu));
        }
    }
}
