// Stand-in for the Unity engine, not Unity's code: scenes (the host registers a builder per scene path; the order is the build list).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_Path;

        internal Scene(string path)
        {
            m_Path = path;
        }

        public string name
        {
            get { return m_Path == null ? "" : m_Path.Substring(m_Path.LastIndexOf('/') + 1); }
        }

        public string path
        {
            get { return m_Path == null ? "" : "Assets/" + m_Path + ".unity"; }
        }
    }

    public static class SceneUtility
    {
        // The scene's "Assets/....unity" path at that place in the build list, or "" when there is none.
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.s_Paths.Count ? new Scene(SceneManager.s_Paths[buildIndex]).path : "";
        }
    }

    public static class SceneManager
    {
        internal static readonly List<string> s_Paths = new List<string>();
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        private static Scene s_Active;
        private static string s_Pending;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // stand-in: adds a scene to the build list ("Scenes/Menu" -> "Assets/Scenes/Menu.unity"); build creates its objects.
        public static void RegisterScene(string path, Action build)
        {
            if (!s_Builders.ContainsKey(path)) s_Paths.Add(path);
            s_Builders[path] = build;
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        // Takes effect at the end of the current frame (or at the start of the next one when called between frames).
        public static void LoadScene(string sceneName)
        {
            string path = Find(sceneName);
            if (path != null) s_Pending = path;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            string path = Find(sceneName);
            if (path == null) return null;
            AsyncOperation operation = new AsyncOperation();
            operation.m_Path = path;
            s_Operations.Add(operation);
            return operation;
        }

        // A scene is named by its path, its name or its "Assets/....unity" path.
        private static string Find(string sceneName)
        {
            foreach (string path in s_Paths)
            {
                Scene scene = new Scene(path);
                if (path == sceneName || scene.name == sceneName || scene.path == sceneName) return path;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return null;
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            string path = s_Pending;
            s_Pending = null;
            Load(path);
        }

        internal static void EndOfFrame()
        {
            LoadPending();
            foreach (AsyncOperation operation in s_Operations.ToArray())
            {
                // Progress climbs a fixed 0.3 per end of frame here, so an allowed async load
                // finishes on its third end of frame. In Unity the pace follows the real load.
                operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                if (operation.progress >= 0.9f && operation.allowSceneActivation)
                {
                    s_Operations.Remove(operation);
                    Load(operation.m_Path);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        // Unloads what isn't DontDestroyOnLoad, builds the new scene, wakes it, raises activeSceneChanged.
        private static void Load(string path)
        {
            foreach (GameObject go in PlayerLoop.s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy && !go.m_Prefab) go.DestroyNow();
            }
            Scene previous = s_Active;
            s_Active = new Scene(path);
            PlayerLoop.s_Loading = true;
            try
            {
                s_Builders[path]();
            }
            finally
            {
                PlayerLoop.s_Loading = false;
            }
            PlayerLoop.WakeAll();
            if (activeSceneChanged != null)
            {
                try
                {
                    activeSceneChanged(previous, s_Active);
                }
                catch (Exception e)
                {
                    PlayerLoop.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            s_Active = new Scene();
            s_Pending = null;
            s_Operations.Clear();
            activeSceneChanged = null;
        }
    }
}
