using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// "Scenes/LoadingScene": the progress bar that the game's SceneManager finds and fills while the next scene loads.
    /// </summary>
    public static class LoadingScene
    {
        public static void Register()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Scenes/LoadingScene", Create);
        }

        private static void Create()
        {
            GameObject screen = Build.UIObject("LoadingScreen", null);
            Build.Slider("ProgressBar", screen.transform, 0f, 1f, 0f);
        }
    }
}
