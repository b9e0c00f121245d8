// Stand-in for the Unity engine, not Unity's code: LayerMask, with layer names numbered as they are first used (0 = "Default").
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layer list; Unity reads it from the project settings.
        private static readonly List<string> Names = new List<string> { "Default" };

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }

        // A name not seen before gets the next free number, as if it were in the project settings.
        public static int NameToLayer(string layerName)
        {
            int layer = Names.IndexOf(layerName);
            if (layer >= 0) return layer;
            Names.Add(layerName);
            return Names.Count - 1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < Names.Count ? Names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames) mask |= 1 << NameToLayer(name);
            return mask;
        }
    }
}
