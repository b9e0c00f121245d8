using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// What the Unity player does at start: the build settings' scenes, the Resources, the first scene.
    /// </summary>
    public static class Game
    {
        public static void Boot()
        {
            PlayerLoop.Reset();
            MenuScene.Register();
            LoadingScene.Register();
            LevelSelectScene.Register();
            LevelScene.Register();
            AudioAssets.Register();
            GuestPrefabs.Register();
            PlayerPrefab.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/Menu");
            PlayerLoop.RunFrame();
        }
    }
}
