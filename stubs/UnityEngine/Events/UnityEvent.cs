// Stand-in for the Unity engine, not Unity's code: UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
        private object _owner;

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // The event a component keeps in a field. Object.Instantiate copies that field by reference, so a clone
        // first shares its original's event; on its first use here the clone gets its own event with the same listeners.
        internal static T Of<T>(ref T field, object owner) where T : UnityEventBase, new()
        {
            if (field == null || field._owner != owner)
            {
                T own = new T();
                own._owner = owner;
                if (field != null)
                {
                    own.calls.AddRange(field.calls);
                }
                field = own;
            }
            return field;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            calls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
