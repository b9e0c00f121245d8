/*
 * Wraps SceneManager loads in public methods so UI events can open the main menu, the level
 * select, a level by world and level number, or any scene by path or build index.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI
{
    public class LoadSceneHelper : MonoBehaviour
    {
        public void LoadMainMenu()
        {
            LoadSceneByPath("Scenes/Menu");
        }

        public void LoadLevelSelect()
        {
            LoadSceneByPath("Scenes/LevelSelect");
        }

        /// <summary>
        /// The world number fills both placeholders, so (2, 3) builds
        /// "Scenes/Level/GameScenes/World_2/Level_2-3".
        /// </summary>
        public void LoadLevelLevel(int world, int level)
        {
            LoadSceneByPath(string.Format("Scenes/Level/GameScenes/World_{0}/Level_{0}-{1}", world, level));
        }

        public void LoadSceneByPath(string path)
        {
            MonoSingleton<SceneManager>.Instance.LoadScene(path);
        }

        public void LoadSceneByIndex(int index)
        {
            MonoSingleton<SceneManager>.Instance.LoadScene(index);
        }
    }
}
