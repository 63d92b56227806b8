// Stand-in for Unity's engine (UnityEngine), written for this project: yield instructions,
// Coroutine and the runner that steps coroutines in the frame's phases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    // Always done at once here.
    public class AsyncOperation
    {
    }

    public sealed class Coroutine
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Nested
        }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;
        internal Wait m_wait;
        internal int m_waitFrame;
        internal float m_until;
        internal List<Coroutine> m_waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    internal static class CoroutineRunner
    {
        private static readonly List<Coroutine> s_live = new List<Coroutine>();
        private static int s_endOfFramePhase = -1;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_live.Add(c);
            Run(c);
            return c;
        }

        // Steps the coroutine until it waits on something or ends. An exception is logged and
        // ends that coroutine only.
        private static void Run(Coroutine c)
        {
            while (!c.m_done)
            {
                bool more;
                try
                {
                    more = c.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (c.m_done)
                {
                    return;
                }
                if (!more)
                {
                    // Parents waiting on it resume at once, in the same frame.
                    Stop(c);
                    ResumeWaiters(c, true);
                    return;
                }
                object y = c.m_routine.Current;
                c.m_waitFrame = Time.s_frameCount;
                c.m_wait = y is WaitForSeconds ? Coroutine.Wait.Seconds : y is WaitForEndOfFrame ? Coroutine.Wait.EndOfFrame : Coroutine.Wait.NextFrame;
                c.m_until = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).m_Seconds : 0f;
                if (y is WaitForEndOfFrame && s_endOfFramePhase == Time.s_frameCount)
                {
                    // Yielded while this frame's end-of-frame coroutines run: the next frame's.
                    c.m_until = 1f;
                }
                // A coroutine that has already ended lets the parent go on at once.
                Coroutine child = y as Coroutine ?? (y is IEnumerator ? Start(c.m_owner, (IEnumerator)y, null) : null);
                if (child == null || !child.m_done)
                {
                    child?.m_waiters.Add(c);
                    c.m_wait = child != null ? Coroutine.Wait.Nested : c.m_wait;
                    return;
                }
            }
        }

        private static void Stop(Coroutine c)
        {
            c.m_done = true;
            s_live.Remove(c);
        }

        private static void ResumeWaiters(Coroutine c, bool now)
        {
            Coroutine[] waiters = c.m_waiters.ToArray();
            c.m_waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.m_done || w.m_wait != Coroutine.Wait.Nested)
                {
                    continue;
                }
                if (now)
                {
                    Run(w);
                }
                else
                {
                    w.m_wait = Coroutine.Wait.NextFrame;
                    w.m_waitFrame = Time.s_frameCount;
                }
            }
        }

        // Stops the matching coroutines; one that waited on a stopped coroutine (and is not stopped
        // itself) resumes in the next frame.
        internal static void StopWhere(Predicate<Coroutine> match)
        {
            List<Coroutine> stopped = s_live.FindAll(match);
            stopped.ForEach(Stop);
            stopped.ForEach(c => ResumeWaiters(c, false));
        }

        internal static void Clear()
        {
            s_live.Clear();
            s_endOfFramePhase = -1;
        }

        private static bool IsDue(Coroutine c, Coroutine.Wait phase)
        {
            if (c.m_done || c.m_wait != phase)
            {
                return false;
            }
            if (phase == Coroutine.Wait.EndOfFrame)
            {
                return !(c.m_until > 0f && c.m_waitFrame == Time.s_frameCount);
            }
            return c.m_waitFrame < Time.s_frameCount && Time.time >= c.m_until;
        }

        // Next-frame ones and timed ones after Update, end-of-frame ones after OnGUI.
        internal static void RunPhase(Coroutine.Wait phase)
        {
            if (phase == Coroutine.Wait.EndOfFrame)
            {
                s_endOfFramePhase = Time.s_frameCount;
            }
            foreach (Coroutine c in s_live.ToArray())
            {
                if (IsDue(c, phase))
                {
                    Run(c);
                }
            }
        }
    }
}
