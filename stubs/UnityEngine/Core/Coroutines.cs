// Stand-in for UnityEngine coroutines (Coroutine, yield instructions) and MonoBehaviour.Invoke scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaled + time; }
        public override bool keepWaiting => Time.unscaled + 1e-6 < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();

        internal static void Clear() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine up to its next yield that waits.</summary>
        static void Advance(Coroutine c)
        {
            c.waitFor = null; c.resumeTime = 0; c.resumeFrame = 0;
            while (!c.done)
            {
                var e = c.stack.Peek();
                var moved = Engine.Guard(() => e.MoveNext());
                if (c.done) return;
                if (moved is not true)
                {
                    c.stack.Pop();
                    if (moved == null || c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                switch (e.Current)
                {
                    case IEnumerator sub: c.stack.Push(sub); continue;
                    case Coroutine other: if (other.done) continue; c.waitFor = other; return;
                    case WaitForSeconds w: c.resumeFrame = Time.frameCount + 1; c.resumeTime = Time.scaled + w.seconds; return;
                    // WaitForEndOfFrame also lands here and resumes next frame; Unity resumes it
                    // at the end of the current frame.
                    default: c.resumeFrame = Time.frameCount + 1; return;
                }
            }
        }

        internal static void RunDue()
        {
            foreach (var c in running.ToList())
            {
                if (c.done || Time.frameCount < c.resumeFrame || Time.scaled + 1e-6 < c.resumeTime || (c.waitFor != null && !c.waitFor.done)) continue;
                Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running) if (c.owner == (object)owner) c.done = true;
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.scaled + delay));

        internal static void RunInvokes()
        {
            var due = invokes.Where(i => Time.scaled + 1e-6 >= i.due).OrderBy(i => i.due).ToList();
            foreach (var i in due)
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                // A method that cannot be found is skipped silently here; Unity logs an error for
                // such an Invoke.
                Engine.Call(i.owner, i.method);
            }
        }
    }
}
