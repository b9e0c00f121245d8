// Stand-in for the Unity engine, not Unity's code: the frame loop (messages by reflection, coroutines, end-of-frame destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // stand-in: what the Unity player loop does; only host/ and tests/ call its public members.
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<Component> s_StartQueue = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
        // While a scene is being built, Awake/OnEnable wait until it is complete (as Unity deserializes a scene before waking it).
        internal static bool s_Loading;
        private static double s_FixedAccumulator;

        // stand-in: one frame of 1/30 s: Start, FixedUpdate steps (+ triggers), Update, coroutines, LateUpdate, end of frame.
        public static void RunFrame()
        {
            SceneManager.LoadPending();
            Time.s_FrameCount++;
            Time.s_Unscaled += Time.FrameLength;
            // Every frame advances game time by the same Time.FrameLength, scaled by timeScale, so
            // time does not depend on how long the frame took to run; Unity measures each frame's
            // real duration instead.
            Time.s_DeltaTime = Time.FrameLength * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            RunStarts();
            s_FixedAccumulator += Time.s_DeltaTime;
            while (Time.timeScale > 0f && s_FixedAccumulator + 1e-6 >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                Send(FixedUpdate);
                Physics.RunTriggers();
                Time.s_InFixedStep = false;
            }
            RunStarts();
            Send(Update);
            RunCoroutines(false);
            Send(LateUpdate);
            RunCoroutines(true);
            DestroyQueued();
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        // stand-in: runs frames for that much unscaled game time.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameLength - 1e-4);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        // stand-in: destroys every object (DontDestroyOnLoad ones and prefabs too) and resets time, input, coroutines and the loaded scene; scene and resource registrations stay.
        public static void Reset()
        {
            s_Loading = true;
            for (int round = 0; round < 3 && s_Objects.Count > 0; round++)
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.transform.parent == null) go.DestroyNow();
                }
            }
            foreach (GameObject go in s_Objects) go.m_Destroyed = true;
            s_Objects.Clear();
            s_DestroyQueue.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_Loading = false;
            s_FixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Application.QuitRequested = false;
        }

        // stand-in: makes a hierarchy a prefab asset: it gets no messages, Find* skip it, scene loads keep it; Instantiate makes live copies.
        // Mark the root before adding components (or build it inside a scene builder) so that no Awake runs on the asset.
        public static void MarkPrefab(GameObject root)
        {
            root.m_Prefab = true;
            Refresh(root);
        }

        // ---- component life cycle ----

        // Awake (once, when its object is active) then OnEnable/OnDisable as its enabled and active state says.
        internal static void Wake(Component component)
        {
            if (s_Loading || component.m_Destroyed) return;
            GameObject go = component.m_GameObject;
            if (!component.m_Awoken)
            {
                if (!go.Live) return;
                component.m_Awoken = true;
                s_StartQueue.Add(component);
                Call(component, Awake);
                if (component.m_Destroyed) return;
            }
            SetOn(component, component.IsEnabled && go.Live);
        }

        internal static void SetOn(Component component, bool on)
        {
            if (component.m_On == on) return;
            component.m_On = on;
            Call(component, on ? OnEnable : OnDisable);
        }

        // After activation changes: wakes, enables or disables the components below go; inactive objects lose their coroutines.
        internal static void Refresh(GameObject go)
        {
            foreach (GameObject g in go.Subtree())
            {
                bool active = g.Live;
                foreach (Component component in g.m_Components.ToArray())
                {
                    Wake(component);
                    if (!active) StopCoroutines(component, null);
                }
            }
        }

        internal static void WakeAll()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed) continue;
                foreach (Component component in go.m_Components.ToArray()) Wake(component);
            }
        }

        private static void RunStarts()
        {
            for (int i = 0; i < s_StartQueue.Count;)
            {
                Component component = s_StartQueue[i];
                if (!component.m_Destroyed && !component.m_On)
                {
                    i++;
                    continue;
                }
                s_StartQueue.RemoveAt(i);
                if (component.m_Destroyed) continue;
                component.m_Started = true;
                Call(component, Start);
            }
        }

        private static void Send(int message)
        {
            List<Component> targets = new List<Component>();
            foreach (GameObject go in s_Objects)
            {
                foreach (Component component in go.m_Components)
                {
                    if (component.m_On && component.m_Started && Calls(component)[message] != null) targets.Add(component);
                }
            }
            foreach (Component component in targets)
            {
                if (component.m_On && !component.m_Destroyed) Call(component, message);
            }
        }

        private static void DestroyQueued()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queued = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queued) Object.DestroyImmediate(obj);
            }
        }

        // ---- calling methods by name ----

        internal const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7;
        private static readonly string[] s_Messages = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy" };

        internal static void Call(Component component, int message)
        {
            Action call = Calls(component)[message];
            if (call == null) return;
            try
            {
                call();
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        // The component's message methods as delegates, looked up once.
        private static Action[] Calls(Component component)
        {
            if (component.m_Calls != null) return component.m_Calls;
            component.m_Calls = new Action[s_Messages.Length];
            for (int i = 0; i < s_Messages.Length; i++)
            {
                MethodInfo method = FindMethod(component.GetType(), s_Messages[i], false);
                if (method == null) continue;
                // A message method that returns a value is called by reflection and its result is
                // dropped, so an IEnumerator Start does not run as a coroutine here, unlike Unity,
                // which starts it as one.
                if (method.ReturnType == typeof(void)) component.m_Calls[i] = (Action)method.CreateDelegate(typeof(Action), component);
                else component.m_Calls[i] = () => method.Invoke(component, null);
            }
            return component.m_Calls;
        }

        // The most derived method of that name, public or not, without parameters (or with one when oneParameter).
        internal static MethodInfo FindMethod(Type type, string name, bool oneParameter)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name, oneParameter), out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = method.GetParameters().Length;
                    if (method.Name == name && !method.IsGenericMethodDefinition && (count == 0 || (oneParameter && count == 1))) { found = method; break; }
                }
            }
            s_Methods[(type, name, oneParameter)] = found;
            return found;
        }

        // Exceptions from game code are written like Unity's console and the loop goes on.
        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            // Only the exception type, the message and the first stack-trace line are written to
            // standard output here; Unity's console keeps the whole stack trace.
            Console.Out.WriteLine("ERROR: " + e.GetType().Name + ": " + e.Message);
            string trace = e.StackTrace ?? "";
            Console.Out.WriteLine("  " + trace.Split('\n')[0].Trim());
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.m_Owner = owner;
            coroutine.m_Routine = routine;
            coroutine.m_Stack.Push(routine);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Component owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner) && (routine == null || coroutine.m_Routine == routine)) coroutine.m_Done = true;
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends.
        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                IEnumerator top = coroutine.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    coroutine.m_Done = true;
                    return;
                }
                if (coroutine.m_Done) return;
                if (!more)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0) coroutine.m_Done = true;
                    continue;
                }
                object wait = top.Current;
                if (wait is IEnumerator && !(wait is CustomYieldInstruction))
                {
                    coroutine.m_Stack.Push((IEnumerator)wait);
                    continue;
                }
                coroutine.m_Wait = wait;
                coroutine.m_Frame = Time.s_FrameCount;
                if (wait is WaitForSeconds) coroutine.m_Until = Time.s_Time + ((WaitForSeconds)wait).m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine coroutine)
        {
            object wait = coroutine.m_Wait;
            if (wait is WaitForEndOfFrame || Time.s_FrameCount <= coroutine.m_Frame) return false;
            if (wait is WaitForSeconds) return Time.s_Time + 1e-6 >= coroutine.m_Until;
            if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
            if (wait is Coroutine) return ((Coroutine)wait).m_Done;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done) continue;
                if (endOfFrame ? coroutine.m_Wait is WaitForEndOfFrame : Ready(coroutine)) Step(coroutine);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
