// Stand-in for the Unity engine, not Unity's code: coroutine handles and the yield instructions (run by PlayerLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;
        internal double m_Until;
        internal bool m_Done;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double m_Until;

        public WaitForSecondsRealtime(float time)
        {
            // The deadline here is fixed when the object is constructed and never reset, whereas
            // Unity's version starts counting at the first keepWaiting check and resets after
            // finishing, so one instance can be yielded again.
            m_Until = Time.s_Unscaled + time;
        }

        public override bool keepWaiting
        {
            get { return Time.s_Unscaled + 1e-6 < m_Until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    // Returned by SceneManager.LoadSceneAsync: progress rises over a few frames, the scene loads at 0.9 once activation is allowed.
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Path;

        public bool allowSceneActivation { get; set; } = true;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }
}
