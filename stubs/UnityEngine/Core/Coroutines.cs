// Part of the engine stand-in: runs coroutines as Unity's player does (each step after Update,
// WaitForFixedUpdate after the fixed step, WaitForEndOfFrame at the end of the frame, nested routines inline).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Reset()
        {
            s_Running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running)
                if (ReferenceEquals(c.m_Owner, owner))
                    c.m_Done = true;
        }

        internal static void StopAllOn(GameObject go)
        {
            foreach (Coroutine c in s_Running)
                if (c.m_Owner.m_GameObject == go)
                    c.m_Done = true;
        }

        /// <summary>Resumes every coroutine whose wait has ended in this phase.</summary>
        internal static void Run(Phase phase)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || !Ready(c, phase))
                    continue;
                Step(c);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.m_Waiting;
            if (w is WaitForEndOfFrame)
                return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate)
                return phase == Phase.FixedUpdate;
            if (phase != Phase.Update || (c.m_YieldFrame == Time.frameCount && !c.m_YieldInFixed))
                return false;
            if (w is WaitForSeconds)
                return Time.time >= c.m_WaitUntil;
            Coroutine inner = w as Coroutine;
            if (inner != null)
                return inner.m_Done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
                return op.isDone;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null)
                return !custom.keepWaiting;
            return true;
        }

        static void Step(Coroutine c)
        {
            c.m_Waiting = null;
            while (!c.m_Done)
            {
                if (c.m_Owner.m_Destroyed || c.m_Stack.Count == 0)
                {
                    c.m_Done = true;
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.ReportException(e);
                    c.m_Done = true;
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction))
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null)
                    c.m_WaitUntil = Time.time + wfs.m_Seconds;
                c.m_Waiting = y;
                c.m_YieldFrame = Time.frameCount;
                c.m_YieldInFixed = Time.s_InFixedStep;
                return;
            }
        }
    }

    /// <summary>Part of the engine stand-in: Invoke and InvokeRepeating timers, run after Update.</summary>
    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;
            public bool cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Reset()
        {
            s_Entries.Clear();
        }

        internal static void Add(MonoBehaviour target, string method, float time, float rate)
        {
            s_Entries.Add(new Entry { target = target, method = method, due = Time.time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_Entries)
                if (ReferenceEquals(e.target, target) && (method == null || e.method == method))
                    e.cancelled = true;
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.cancelled || e.due > Time.time)
                    continue;
                if (e.target.m_Destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.rate > 0f)
                    e.due += e.rate;
                else
                    e.cancelled = true;
                if (e.target.gameObject.activeInHierarchy && !Messages.Invoke(e.target, e.method, null))
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }
    }
}
