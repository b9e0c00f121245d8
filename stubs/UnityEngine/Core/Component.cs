// Stand-in for the Unity engine, not Unity's code: Component, Behaviour, MonoBehaviour (coroutines, print) and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_On;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal Action[] m_Calls;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        internal override Object NameHolder
        {
            get { return m_GameObject ?? (Object)this; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        // Behaviours count as enabled only when enabled; other components always.
        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            PlayerLoop.SetOn(this, false);
            if (m_Awoken) PlayerLoop.Call(this, PlayerLoop.OnDestroy);
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
            PlayerLoop.StopCoroutines(this, null);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                PlayerLoop.Wake(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return m_Enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            PlayerLoop.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopCoroutines(this, null);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs when the object is created here, whereas Unity's
            // CreateInstance also calls the new object's Awake and OnEnable.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
