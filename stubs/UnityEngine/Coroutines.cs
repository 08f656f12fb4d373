// Stand-in for the Unity engine's coroutine scheduler, yield instructions and Invoke timers (outside code, not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// Unity's AsyncOperation also reports progress, priority and allowSceneActivation; this stub
    /// only tracks whether it is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        // what the coroutine waits for
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        internal static List<Coroutine> running = new List<Coroutine>();
        sealed class Invocation { public MonoBehaviour owner; public string method; public float due; public float repeat; public bool cancelled; }
        static List<Invocation> invokes = new List<Invocation>();

        internal static void Clear()
        {
            foreach (Coroutine c in running) c.finished = true;
            running.Clear();
            invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.engGo == null || !owner.engGo.inScene || !owner.engGo.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be engStarted because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour o = c.owner;
            return !o.destroyed && o.engGo != null && !o.engGo.destroyed && o.engGo.activeInHierarchy;
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            c.stack.Clear();
            running.Remove(c);
        }

        // Runs the coroutine until its next real wait.
        static void Step(Coroutine c)
        {
            while (!c.finished)
            {
                if (!OwnerAlive(c)) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.finished) return; // stopped from inside
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator sub) { c.stack.Push(sub); continue; }
                c.wait = y;
                c.yieldFrame = Engine.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal enum Phase { Fixed, Normal, EndOfFrame }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.wait;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Normal || c.yieldFrame >= Engine.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is Coroutine other) return other.finished;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.finished) continue;
                if (!OwnerAlive(c)) { Finish(c); continue; }
                if (Ready(c, phase)) Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray()) if (c.owner == owner && c.methodName == methodName) Finish(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray()) if (c.owner == owner) Finish(c);
        }
        internal static void StopAllOf(GameObject go)
        {
            foreach (Coroutine c in running.ToArray()) if (c.owner.engGo == go) Finish(c);
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invokes) if (i.owner == owner && (method == null || i.method == method)) i.cancelled = true;
            invokes.RemoveAll(i => i.cancelled);
        }
        internal static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.destroyed) { i.cancelled = true; continue; }
                if (Time.time < i.due) continue;
                if (i.repeat > 0f) i.due += i.repeat; else i.cancelled = true;
                if (i.owner.engGo != null && i.owner.engGo.activeInHierarchy)
                    Messages.Call(i.owner, i.method, Messages.NoArg, false, out bool found);
            }
            invokes.RemoveAll(i => i.cancelled);
        }
    }
}
