// Part of the plain Unity engine stand-in: MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Script component. PlayerLoop calls its Awake, Start, Update, LateUpdate and OnDestroy (any access modifier) as Unity does.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it. Null on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_GameObject != null && !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            c.Step();
            if (!c.m_Done) PlayerLoop.m_Coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }

        public void StopAllCoroutines() { foreach (var c in PlayerLoop.m_Coroutines) if (c.m_Owner == this) c.m_Done = true; }
    }

    public class YieldInstruction { }

    /// <summary>Resumes after this many seconds of game time (at least one frame later).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes after LateUpdate of the current frame (of the next one if yielded between frames).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: a stack of routines (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private float m_WakeTime;
        private int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= m_Frame;
            if (endOfFrame) return false;
            if (m_Wait is Coroutine c) return c.m_Done;
            return Time.frameCount > m_Frame && Time.time >= m_WakeTime;
        }

        /// <summary>Runs until the next yield that waits (null, WaitForSeconds, WaitForEndOfFrame, Coroutine) or the end.</summary>
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    m_Done = true;
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = cur;
                m_Frame = cur is WaitForEndOfFrame && !PlayerLoop.m_BeforeEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                m_WakeTime = cur is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
                return;
            }
        }
    }
}
