/*
 * Loads scenes by way of a loading scene. LoadScene empties the guest, chair and spawn-point lists
 * and switches to Scenes/LoadingScene. It waits for the active-scene change, then loads the target
 * scene in the background while a Slider shows progress. When loading is done it sets
 * GameManager.GameEnded and raises OnLevelLoadedEvent, which GameTimeManager and SlideManager use
 * to rescan the new scene. CurrentSceneInfo is set from outside and read by GuestManager.
 */
using System;
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class SceneManager : MonoSingleton<SceneManager>
    {
        public delegate void OnLevelLoadedEventHandler();

        public event OnLevelLoadedEventHandler OnLevelLoadedEvent;

        /// <summary>
        /// Set before the loading scene is requested and cleared by the active-scene callback. The
        /// load coroutine waits until it is cleared.
        /// </summary>
        private bool _isOpeningLoadingScreen;

        private SceneManager()
        {
        }

        private void Awake()
        {
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += LevelWasLoaded;
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }

        /// <summary>
        /// Any change of the active scene clears the flag, not only the switch to the loading
        /// scene.
        /// </summary>
        private void LevelWasLoaded(Scene previousScene, Scene newScene)
        {
            if (_isOpeningLoadingScreen)
            {
                _isOpeningLoadingScreen = false;
            }
        }

        public void LoadScene(string sceneName)
        {
            StartCoroutine(LoadLevelWithProgress(sceneName));
        }

        public void LoadScene(int sceneNumber)
        {
            var sceneName = SceneUtility.GetScenePathByBuildIndex(sceneNumber);
            // Turns a build path into a scene name. For example, "Assets/Scenes/Level1.unity"
            // becomes "Scenes/Level1".
            LoadScene(sceneName.Replace("Assets/", string.Empty).Replace(".unity", string.Empty));
        }

        public void RestartScene()
        {
            // Reloads the current scene by name, through the same loading-screen path.
            LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        private IEnumerator LoadLevelWithProgress(string scene)
        {
            Log.Info(Log.Regards.Development, "Loading level with name '{0}'", scene);
            var time = DateTime.Now;

            _isOpeningLoadingScreen = true;

            // The lists are emptied before leaving the scene, so they do not keep entries from the
            // scene being unloaded.
            GuestManager.Instance.EmptyList();
            ChairManager.Instance.EmptyList();
            GuestManager.Instance.DeleteSpawnPoints();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/LoadingScene");

            yield return new WaitUntil(() => { return !_isOpeningLoadingScreen; });

            Log.Info(Log.Regards.Development, " Loaded loadingscreen in '{0}' seconds", (DateTime.Now - time).TotalSeconds);

            // The loading scene must contain a Slider, and the first one found shows the progress.
            var progressBar = FindObjectOfType<Slider>();
            progressBar.minValue = 0;
            progressBar.maxValue = 1;

            // A null result is treated as the scene being missing from the build settings, and the
            // load stops.
            var op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
            if (op == null)
            {
                Log.Warn(Log.Regards.Design, "Couldnt load scene with name {0}", scene);
                Log.Info(Log.Regards.Design, "Is {0} added to the build settings?", scene);
                yield break;
            }

            // Activation is allowed right away, so the scene switches in as soon as it is loaded
            // and isDone can become true.
            op.allowSceneActivation = true;
            while (!op.isDone)
            {
                progressBar.value = op.progress;
                yield return null;
            }

            GameManager.Instance.GameEnded = true;
            Log.Info(Log.Regards.Development, "Loaded '{0}' in '{1}' seconds", scene, (DateTime.Now - time).TotalSeconds);

            // Raised after the new scene has loaded, so subscribers can search it.
            if (OnLevelLoadedEvent != null)
            {
                OnLevelLoadedEvent();
            }

            yield return null;
        }

        protected override void OnSingletonDestroy()
        {
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= LevelWasLoaded;
        }

        public SceneConfig CurrentSceneInfo { get; set; }
    }
}
