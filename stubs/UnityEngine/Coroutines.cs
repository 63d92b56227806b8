// Stand-in for Unity's engine (UnityEngine), written for this project: yield instructions,
// Coroutine and the runner that steps coroutines in the frame's phases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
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

    // Polled each frame until keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting => !m_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting => m_predicate();
    }

    // Done at once, except a scene load's, which is done at the end of the frame.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done = true;

        public bool isDone => m_done;
        public float progress => m_done ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            Poll,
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
        internal object m_poll;
        internal List<Coroutine> m_waiters;

        internal Coroutine()
        {
        }
    }

    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> s_live = new List<Coroutine>();
        private static int s_endOfFramePhase = -1;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_live.Add(c);
            Run(c);
            return c;
        }

        private static void WaitOn(Coroutine parent, Coroutine child)
        {
            if (child.m_waiters == null)
            {
                child.m_waiters = new List<Coroutine>();
            }
            child.m_waiters.Add(parent);
            parent.m_wait = Coroutine.Wait.Nested;
        }

        // Steps the coroutine until it waits on something or ends. An exception is logged and
        // ends that coroutine only.
        private static void Run(Coroutine c)
        {
            while (!c.m_done)
            {
                c.m_wait = Coroutine.Wait.None;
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
                    Finish(c);
                    return;
                }
                object y = c.m_routine.Current;
                c.m_waitFrame = Time.frameCount;
                if (y is Coroutine || (y is IEnumerator && !(y is CustomYieldInstruction)))
                {
                    // A coroutine that has already ended lets the parent go on at once.
                    Coroutine child = y as Coroutine ?? Start(c.m_owner, (IEnumerator)y, null);
                    if (!child.m_done)
                    {
                        WaitOn(c, child);
                        return;
                    }
                }
                else if (y is CustomYieldInstruction)
                {
                    if (((CustomYieldInstruction)y).keepWaiting)
                    {
                        c.m_poll = y;
                        c.m_wait = Coroutine.Wait.Poll;
                        return;
                    }
                }
                else if (y is WaitForSeconds)
                {
                    c.m_until = Time.time + ((WaitForSeconds)y).m_Seconds;
                    c.m_wait = Coroutine.Wait.Seconds;
                    return;
                }
                else if (y is WaitForEndOfFrame)
                {
                    // Yielded while this frame's end-of-frame coroutines run: the next frame's.
                    c.m_until = s_endOfFramePhase == Time.frameCount ? 1f : 0f;
                    c.m_wait = Coroutine.Wait.EndOfFrame;
                    return;
                }
                else if (y is AsyncOperation && !((AsyncOperation)y).isDone)
                {
                    c.m_poll = y;
                    c.m_wait = Coroutine.Wait.Poll;
                    return;
                }
                else
                {
                    c.m_wait = Coroutine.Wait.NextFrame;
                    return;
                }
            }
        }

        // Parents waiting on it resume at once, in the same frame.
        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_live.Remove(c);
            ResumeWaiters(c, true);
        }

        private static void ResumeWaiters(Coroutine c, bool now)
        {
            if (c.m_waiters == null)
            {
                return;
            }
            Coroutine[] waiters = c.m_waiters.ToArray();
            c.m_waiters = null;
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
                    w.m_waitFrame = Time.frameCount;
                }
            }
        }

        // Stops the matching coroutines; one that waited on a stopped coroutine (and is not stopped
        // itself) resumes in the next frame.
        internal static void StopWhere(Predicate<Coroutine> match)
        {
            List<Coroutine> stopped = s_live.FindAll(match);
            foreach (Coroutine c in stopped)
            {
                c.m_done = true;
                s_live.Remove(c);
            }
            foreach (Coroutine c in stopped)
            {
                ResumeWaiters(c, false);
            }
        }

        internal static void Clear()
        {
            s_live.ForEach(c => c.m_done = true);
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
                return !(c.m_until > 0f && c.m_waitFrame == Time.frameCount);
            }
            if (c.m_waitFrame >= Time.frameCount)
            {
                return false;
            }
            if (phase == Coroutine.Wait.Seconds)
            {
                return Time.time >= c.m_until;
            }
            if (phase == Coroutine.Wait.Poll)
            {
                try
                {
                    return c.m_poll is AsyncOperation ? ((AsyncOperation)c.m_poll).isDone : !((CustomYieldInstruction)c.m_poll).keepWaiting;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopWhere(x => x == c);
                    return false;
                }
            }
            return true;
        }

        internal static void RunPhase(Coroutine.Wait phase)
        {
            if (phase == Coroutine.Wait.EndOfFrame)
            {
                s_endOfFramePhase = Time.frameCount;
            }
            foreach (Coroutine c in s_live.ToArray())
            {
                if (IsDue(c, phase))
                {
                    Run(c);
                }
            }
        }

        // The coroutine phase after Update: next-frame ones, then timed ones, then polled ones.
        internal static void RunFramePhase()
        {
            RunPhase(Coroutine.Wait.NextFrame);
            RunPhase(Coroutine.Wait.Seconds);
            RunPhase(Coroutine.Wait.Poll);
        }
    }
}
