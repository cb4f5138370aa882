// Stand-in for Unity's coroutine scheduler, yield instructions, AsyncOperation and MonoBehaviour.Invoke (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // In this stub Time.realtimeSinceStartup is the running sum of the deltas passed
                // to EngineLoop.Frame, so this wait ends after that much simulated unscaled time
                // and does not advance between Frame calls, unlike Unity, which measures the real
                // clock.
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_Until;
                if (!wait) m_Until = -1f;
                return wait;
            }
        }
        public override void Reset() { m_Until = -1f; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void Complete()
        {
            if (isDone) return;
            isDone = true; progress = 1f;
            var c = m_Completed; m_Completed = null;
            c?.Invoke(this);
        }
        internal void SetProgress(float p) { progress = p; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame, m_WaitFixedPass;
        internal float m_ResumeAt;
        internal Coroutine() { }
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> s_Active = new List<Coroutine>();
        internal static int s_FixedPass;
        internal enum Phase { Update, EndOfFrame, Fixed }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner == null || !owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            c.m_Stack.Push(routine);
            s_Active.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitFixedPass = s_FixedPass;
                if (y is WaitForSeconds ws) c.m_ResumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Active.Remove(c);
            foreach (var w in s_Active.ToArray())
                if (w.m_Wait == c && !w.m_Done && w.m_Owner != null && w.m_Owner.gameObject.IsLive) Step(w);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            var w = c.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed && s_FixedPass > c.m_WaitFixedPass;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.frameCount > c.m_WaitFrame && Time.time >= c.m_ResumeAt;
            if (w is Coroutine n) return n.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount > c.m_WaitFrame;
        }

        internal static void Run(Phase phase)
        {
            if (phase == Phase.Fixed) s_FixedPass++;
            foreach (var c in s_Active.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner == null) { Finish(c); continue; }
                if (!c.m_Owner.gameObject.IsLive) continue;
                if (Ready(c, phase)) Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_Active.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && match(c)) Finish(c);
        }
    }

    static class Invokes
    {
        sealed class Entry { internal MonoBehaviour owner; internal string method; internal float due, rate; internal bool dead; }
        static readonly List<Entry> s_List = new List<Entry>();

        internal static void Clear() => s_List.Clear();
        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
            => s_List.Add(new Entry { owner = owner, method = method, due = Time.time + time, rate = rate });
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_List) if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.dead = true;
            s_List.RemoveAll(e => e.dead);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var e in s_List) if (!e.dead && ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) return true;
            return false;
        }
        internal static void Run()
        {
            foreach (var e in s_List.ToArray())
            {
                if (e.dead || e.due > Time.time) continue;
                if (e.owner == null) { e.dead = true; continue; }
                if (!e.owner.gameObject.IsLive) continue;
                if (e.rate > 0f) e.due += e.rate; else e.dead = true;
                var m = EngineLoop.FindMethod(e.owner.GetType(), e.method, null);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); e.dead = true; continue; }
                EngineLoop.Call(e.owner, m, null);
            }
            s_List.RemoveAll(e => e.dead);
        }
    }
}
