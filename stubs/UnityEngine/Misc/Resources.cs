// Stand-in for the Unity engine, not Unity's code: Resources.Load returns the assets the host registered by path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        // stand-in: what a Resources folder would hold.
        public static void Register(string path, Object asset)
        {
            Assets[path] = asset;
        }

        public static Object Load(string path)
        {
            Object asset;
            return Assets.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
