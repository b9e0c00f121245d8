// Stand-in for the Unity engine, not Unity's code: Animator running a state machine described by a stand-in RuntimeAnimatorController
// (what an .controller asset holds): states with a length, StateMachineBehaviours and animation events; parameters; one layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // stand-in: built by the host. The first state added is the default state.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<State> m_States = new List<State>();
        internal readonly List<Transition> m_Transitions = new List<Transition>();

        // stand-in: a state lasting length seconds, then going to next (null: it stays; its own name: it loops).
        public State AddState(string name, float length, string next = null)
        {
            State state = new State { name = name, length = length, next = next };
            m_States.Add(state);
            return state;
        }

        // stand-in: go from the state from (null: any state) to the state to when the trigger parameter is set
        // (value null; the trigger is used up), or when the bool / int parameter equals value.
        public void AddTransition(string from, string to, string parameter, object value = null)
        {
            m_Transitions.Add(new Transition { from = from, to = to, parameter = parameter, value = value });
        }

        internal State Find(string name)
        {
            return m_States.Find(s => s.name == name);
        }

        public class State
        {
            internal string name;
            internal float length;
            internal string next;
            internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

            // stand-in: a StateMachineBehaviour on this state.
            public State With(StateMachineBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                return this;
            }

            // stand-in: an animation event calling method (SendMessage) at time seconds into the state.
            public State Event(float time, string method)
            {
                int i = events.FindIndex(e => e.Key > time);
                events.Insert(i < 0 ? events.Count : i, new KeyValuePair<float, string>(time, method));
                return this;
            }
        }

        internal class Transition
        {
            internal string from;
            internal string to;
            internal string parameter;
            internal object value;
        }
    }

    // Each Update: a Play() asked for, else the first transition whose condition holds, then the state's time runs on
    // (Time.deltaTime * speed) firing its events, and at its end the next state. OnStateExit of the old state, then OnStateEnter of the new.
    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_Controller;
        public float speed = 1f;

        // Per-animator runtime state (not copied by Instantiate, as in Unity).
        [NonSerialized] private RuntimeAnimatorController.State m_State;
        [NonSerialized] private float m_Time;
        [NonSerialized] private int m_NextEvent;
        [NonSerialized] private string m_Play;
        [NonSerialized] private Dictionary<string, bool> m_Bools;
        [NonSerialized] private Dictionary<string, int> m_Ints;
        [NonSerialized] private HashSet<string> m_Triggers;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_State = null;
            }
        }

        private Dictionary<string, bool> Bools
        {
            get { return m_Bools ?? (m_Bools = new Dictionary<string, bool>()); }
        }

        private Dictionary<string, int> Ints
        {
            get { return m_Ints ?? (m_Ints = new Dictionary<string, int>()); }
        }

        private HashSet<string> Triggers
        {
            get { return m_Triggers ?? (m_Triggers = new HashSet<string>()); }
        }

        public bool GetBool(string name)
        {
            bool value;
            return Bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return Ints.TryGetValue(name, out value) ? value : 0;
        }

        public void SetInteger(string name, int value)
        {
            Ints[name] = value;
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }

        // Takes effect at the animator's next update; the state playing now goes on without restarting.
        public void Play(string stateName)
        {
            m_Play = stateName;
        }

        // Layers other than the base layer aren't modelled.
        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

        private void Update()
        {
            RuntimeAnimatorController controller = m_Controller;
            if (ReferenceEquals(controller, null) || controller.m_States.Count == 0) return;
            RuntimeAnimatorController.State target = null;
            if (m_Play != null)
            {
                target = controller.Find(m_Play);
                if (target == null) Debug.LogWarning("Animator.Play: State could not be found: " + m_Play);
                m_Play = null;
            }
            if (target == null) target = m_State == null ? controller.m_States[0] : Transition(controller);
            else if (target == m_State) target = null;
            if (target != null) Enter(target);

            m_Time += Time.deltaTime * speed;
            FireEvents();
            RuntimeAnimatorController.State state = m_State;
            if (m_Time < state.length || state.next == null) return;
            if (state.next == state.name)
            {
                m_Time = state.length > 0f ? m_Time % state.length : 0f;
                m_NextEvent = 0;
                FireEvents();
            }
            else if (controller.Find(state.next) != null)
            {
                Enter(controller.Find(state.next));
            }
        }

        private RuntimeAnimatorController.State Transition(RuntimeAnimatorController controller)
        {
            foreach (RuntimeAnimatorController.Transition t in controller.m_Transitions)
            {
                if (t.from != null && t.from != m_State.name) continue;
                bool go;
                if (t.value == null) go = Triggers.Remove(t.parameter);
                else if (t.to == m_State.name) go = false;
                else if (t.value is bool) go = GetBool(t.parameter) == (bool)t.value;
                else go = GetInteger(t.parameter) == (int)t.value;
                if (go) return controller.Find(t.to);
            }
            return null;
        }

        private void Enter(RuntimeAnimatorController.State state)
        {
            RuntimeAnimatorController.State old = m_State;
            m_State = state;
            m_Time = 0f;
            m_NextEvent = 0;
            if (old != null)
            {
                foreach (StateMachineBehaviour behaviour in old.behaviours) behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
            }
            foreach (StateMachineBehaviour behaviour in state.behaviours) behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        private void FireEvents()
        {
            RuntimeAnimatorController.State state = m_State;
            while (m_State == state && m_NextEvent < state.events.Count && state.events[m_NextEvent].Key <= m_Time)
            {
                m_NextEvent++;
                gameObject.SendMessage(state.events[m_NextEvent - 1].Value);
            }
        }
    }
}
