// Scheduler behind the stand-in's coroutines (UnityEngine): resumes them in the frame phases Unity uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            if (!running.Contains(c)) running.Add(c);
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done) { Stop(c); return; }
            object y = c.routine.Current;
            c.waitFrame = Time.frameCount;
            var seconds = y as WaitForSeconds;
            if (seconds != null) c.resumeAt = Time.time + seconds.seconds;
            var nested = y as IEnumerator;
            c.wait = nested != null ? c.owner.StartCoroutine(nested) : y;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            running.Remove(c);
        }

        // endOfFrame: resume only those waiting on WaitForEndOfFrame; otherwise all the others that are due.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && !IsDue(c)) continue;
                Step(c);
            }
        }

        static bool IsDue(Coroutine c)
        {
            if (c.waitFrame >= Time.frameCount) return false;
            if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
            var nested = c.wait as Coroutine;
            if (nested != null) return nested.done;
            var op = c.wait as AsyncOperation;
            return op == null || op.isDone;
        }

        internal static void Clear() { running.Clear(); }
    }
}
