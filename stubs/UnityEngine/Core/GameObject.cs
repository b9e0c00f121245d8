// Stand-in for the Unity engine, not Unity's code: GameObject (components, tags, layers, activation, SendMessage, Find).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal bool m_Prefab;
        private string m_Tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
            Attach(typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool bare)
        {
            m_Name = name;
            PlayerLoop.s_Objects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here, whereas Unity throws when the tag is not defined in the
            // project's tag list.
            set { m_Tag = value; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        // Active and in the world (not part of a prefab asset): gets messages, Find* see it.
        internal bool Live
        {
            get { return activeInHierarchy && !m_Transform.root.gameObject.m_Prefab; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            PlayerLoop.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.s_Objects)
            {
                // Only exact names are compared here, whereas Unity's Find also accepts a path
                // such as "Parent/Child" and walks the hierarchy.
                if (!go.m_Destroyed && go.m_Name == name && go.Live) return go;
            }
            return null;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type type in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (type != null && !type.IsAbstract && GetComponent(type) == null) AddComponent(type);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType != m_Transform.GetType()) m_Transform.ReplaceWith((Transform)Attach(componentType));
                return m_Transform;
            }
            Component component = Attach(componentType);
            PlayerLoop.Wake(component);
            return component;
        }

        // Creates the component the way Unity does, through its (maybe non-public) parameterless constructor.
        internal Component Attach(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            if (component is Transform)
            {
                if (m_Transform == null) m_Transform = (Transform)component;
                if (m_Components.Count > 0) return component;
                m_Components.Insert(0, component);
            }
            else
            {
                m_Components.Add(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (type.IsInstanceOfType(component) && !component.m_Destroyed) return component;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component component in m_Components)
            {
                if (component.GetType().Name == type && !component.m_Destroyed) return component;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        // Depth first, on active objects only, as Unity does by default.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(m_Transform, found);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }


        private static void Collect<T>(GameObject go, List<T> found)
        {
            foreach (Component component in go.m_Components)
            {
                if (component is T && !component.m_Destroyed) found.Add((T)(object)component);
            }
        }

        private static void CollectInChildren<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            Collect(t.gameObject, found);
            foreach (Transform child in t.m_Children) CollectInChildren(child, found);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        // Calls the method (public or not, no parameter or one) on every MonoBehaviour of the object; no receiver is fine.
        public void SendMessage(string methodName, object value)
        {
            // Unity's default SendMessage logs an error when no component has the method, whereas
            // here a missing receiver is skipped silently.
            if (!Live) return;
            foreach (Component component in m_Components.ToArray())
            {
                if (!(component is MonoBehaviour) || component.m_Destroyed) continue;
                MethodInfo method = PlayerLoop.FindMethod(component.GetType(), methodName, true);
                if (method != null) PlayerLoop.Invoke(component, method, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
        }

        // ---- destroying ----

        internal void DestroyNow()
        {
            List<Component> components = new List<Component>();
            Gather(m_Transform, components);
            foreach (Component component in components) PlayerLoop.SetOn(component, false);
            foreach (Component component in components) component.DestroyNow();
            foreach (GameObject go in Subtree()) { go.m_Destroyed = true; PlayerLoop.s_Objects.Remove(go); }
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
        }

        private void Gather(Transform t, List<Component> components)
        {
            components.AddRange(t.gameObject.m_Components);
            foreach (Transform child in t.m_Children) Gather(child, components);
        }

        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            list.Add(this);
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].m_Transform.m_Children) list.Add(child.gameObject);
            }
            return list;
        }
    }
}
