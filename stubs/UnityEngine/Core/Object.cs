// Stand-in for the Unity engine, not Unity's code: Object (fake null, Destroy, Instantiate with reference remap, FindObjectOfType, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal bool m_Destroyed;

        public string name
        {
            // Reading or setting the name of a destroyed object still works here, whereas Unity
            // throws for a destroyed object.
            get { return NameHolder.m_Name; }
            set { NameHolder.m_Name = value; }
        }

        // A component's name is its GameObject's.
        internal virtual Object NameHolder
        {
            get { return this; }
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (other == null || !ReferenceEquals(o, null)) && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        private static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        // Unity's "fake null": a destroyed object equals null (two different destroyed objects stay unequal).
        public static bool operator ==(Object x, Object y)
        {
            if (Alive(x) != Alive(y)) return false;
            return ReferenceEquals(x, y) || (!Alive(x) && (ReferenceEquals(x, null) || ReferenceEquals(y, null)));
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return Alive(exists);
        }

        // ---- destroying ----

        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !PlayerLoop.s_DestroyQueue.Contains(obj)) PlayerLoop.s_DestroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj)) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null) go.DestroyNow();
            else if (component != null) component.DestroyNow();
            else obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (component != null) go = component.gameObject;
            // A child object marks its root here, whereas Unity only honours DontDestroyOnLoad for
            // root objects and logs a warning otherwise.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        // ---- finding ----

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in PlayerLoop.s_Objects)
            {
                if (go is T && go.Live) found.Add(go as T);
                foreach (Component component in go.m_Components)
                {
                    if (component is T && !component.m_Destroyed && component.IsEnabled && go.Live) found.Add(component as T);
                }
            }
            return found.ToArray();
        }

        // ---- instantiating ----

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform source = SourceTransform(original);
            return source == null ? Clone(original) : Instantiate(original, null, source.position, source.rotation, source.localScale);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            Transform source = SourceTransform(original);
            if (source == null) return Clone(original);
            if (worldPositionStays || parent == null) return Instantiate(original, parent, source.position, source.rotation, source.localScale);
            return Instantiate(original, parent, parent.TransformPoint(source.localPosition), parent.rotation * source.localRotation, source.localScale);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Transform source = SourceTransform(original);
            return source == null ? Clone(original) : Instantiate(original, null, position, rotation, source.localScale);
        }

        private static Transform SourceTransform(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go != null) return go.transform;
            return component != null ? component.transform : null;
        }

        private static T Clone<T>(T original) where T : Object
        {
            // This is a shallow copy: arrays, lists and every other referenced field are shared
            // with the original, whereas Unity's Instantiate copies serialized data into new
            // collections.
            T copy = (T)original.MemberwiseClone();
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }

        private static T Instantiate<T>(T original, Transform parent, Vector3 position, Quaternion rotation, Vector3 scale) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> copies = new List<Component>();
            GameObject root = CloneObject(SourceTransform(original).gameObject, map, copies);
            root.m_Name += "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            if (parent != null) root.transform.Attach(parent);
            root.transform.position = position;
            root.transform.rotation = rotation;
            root.transform.localScale = scale;
            foreach (Component component in copies) PlayerLoop.Wake(component);
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject go = new GameObject(source.m_Name, true);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            foreach (Component component in source.m_Components)
            {
                Component copy = go.Attach(component.GetType());
                map[component] = copy;
                copies.Add(copy);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map, copies);
                childCopy.transform.Attach(go.transform);
            }
            return go;
        }

        // Copies what Unity would serialize: every field of engine types, public or [SerializeField] fields of game types; [NonSerialized] never.
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType && !((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && Serializable(field.FieldType))) continue;
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
        }

        private static bool Serializable(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface) return false;
            return !type.IsGenericType || type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object copy;
            if (!ReferenceEquals(obj, null)) return map.TryGetValue(obj, out copy) ? copy : obj;
            Array array = value as Array;
            if (array != null)
            {
                Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                return newArray;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            // Any other reference, such as an instance of a [Serializable] class, is shared
            // between the original and the clone, whereas Unity gives the clone its own copy.
            return value;
        }
    }
}
