using System.Collections.Generic;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// Searches through a whole hierarchy, where <see cref="Transform.Find"/> only looks at direct children
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Depth-first search of all descendants for the transform called <paramref name="name"/>; null when there is none
        /// </summary>
        public static Transform FindTransformWithNameInChildren(this Transform root, string name)
        {
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);

                if (child.name == name)
                    return child;

                Transform found = child.FindTransformWithNameInChildren(name);

                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// All components of type <typeparamref name="T"/> on <paramref name="root"/> and every object below it
        /// </summary>
        public static List<T> RecursiveGetComponentInChildren<T>(this Transform root) where T : Component
        {
            List<T> components = new List<T>(root.GetComponents<T>());

            for (int i = 0; i < root.childCount; i++)
            {
                components.AddRange(root.GetChild(i).RecursiveGetComponentInChildren<T>());
            }

            return components;
        }
    }
}
