// Stand-in for Unity's player loop (stand-in only entry point EngineLoop) and UnityEngine.Time: messages, lifecycle, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
        internal static int s_Loading;
        internal static bool s_InFrame;

        // ---- stand-in entry points ----
        public static void Frame(float deltaTime = 1f / 60f)
        {
            s_InFrame = true;
            try
            {
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                Time.BeginFrame(deltaTime);
                RunStarts();
                while (Time.BeginFixedStep())
                {
                    SendAll("FixedUpdate");
                    Guard(() => Physics.StandInFixedStep(Time.fixedDeltaTime));
                    Coroutines.Run(Coroutines.Phase.Fixed);
                }
                Time.EndFixedSteps();
                SendAll("Update");
                Coroutines.Run(Coroutines.Phase.Update);
                Invokes.Run();
                Guard(() => AI.NavMeshAgent.StandInStep(Time.deltaTime));
                SendAll("LateUpdate");
                Coroutines.Run(Coroutines.Phase.EndOfFrame);
                RunDestroys();
                SceneManager.RunPending();
                RunDestroys();
                Input.StandInFrameEnd();
            }
            finally { s_InFrame = false; }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void Reset()
        {
            var roots = s_Objects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null).Cast<Object>().ToList();
            DestroyNow(roots);
            s_Objects.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_PendingDestroy.Clear(); s_PendingAwake.Clear();
            s_Loading = 0;
            Coroutines.s_Active.Clear();
            Invokes.Clear();
            Time.StandInReset();
            Input.StandInReset();
            SceneManager.StandInReset();
            Resources.StandInReset();
            Application.StandInQuitRequested = false;
            PlayerPrefs.Reload();
        }

        public static GameObject MakeAsset(GameObject go)
        {
            if (go == null) return go;
            if (go.m_Transform.m_Parent != null) go.m_Transform.SetParent(null, true);
            bool wasLive = go.IsLive;
            go.m_IsAsset = true;
            go.m_Scene = 0;
            if (wasLive) HierarchyActiveChanged(go, false);
            return go;
        }

        // ---- registry ----
        internal static void Register(List<GameObject> gos)
        {
            foreach (var g in gos)
            {
                s_Objects.Add(g);
                if (g.m_Transform.m_Parent == null) g.m_Scene = SceneManager.CreationScene;
            }
            foreach (var g in gos)
                foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            foreach (var g in gos)
            {
                if (!g.IsLive) continue;
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && g.IsLive) { if (s_Loading > 0) s_PendingAwake.Add(mb); else Activate(mb); }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects() => s_Objects.ToArray().Where(g => g.IsLive);

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            bool goType = type == typeof(GameObject) || type == typeof(Object);
            for (int i = 0; i < s_Objects.Count; i++)
            {
                var g = s_Objects[i];
                if (g.m_Destroyed || (includeInactive ? g.IsAsset : !g.IsLive)) continue;
                if (goType) { result.Add(g); continue; }
                var cs = g.m_Components;
                for (int j = 0; j < cs.Count; j++) if (!cs[j].m_Destroyed && type.IsInstanceOfType(cs[j])) result.Add(cs[j]);
            }
            return result;
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var g in s_Objects)
            {
                if (g.m_Transform == t) return i;
                if (g.m_Transform.m_Parent == null && !g.m_Destroyed && g.m_Scene == t.m_GameObject.m_Scene) i++;
            }
            return 0;
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            s_Behaviours.Add(mb);
            if (!mb.gameObject.IsLive) return;
            if (s_Loading > 0) s_PendingAwake.Add(mb); else Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_PendingStart.Add(mb);
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.IsLive)
            {
                mb.m_OnEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.IsLive) return;
            if (mb.m_Enabled) Activate(mb); else Deactivate(mb);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowLive)
        {
            var list = new List<GameObject>();
            Collect(go.m_Transform, list, true);
            foreach (var g in list)
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (nowLive)
                    {
                        if (!g.IsLive) continue;
                        if (s_Loading > 0 && !mb.m_Awoken) { if (!s_PendingAwake.Contains(mb)) s_PendingAwake.Add(mb); }
                        else Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb);
                        Coroutines.Stop(mb, x => true);
                    }
                }
        }

        static void Collect(Transform t, List<GameObject> into, bool activeOnly)
        {
            if (activeOnly && !t.m_GameObject.m_ActiveSelf && into.Count > 0) return;
            into.Add(t.m_GameObject);
            foreach (var c in t.m_Children) Collect(c, into, activeOnly);
        }

        internal static void BeginLoading() => s_Loading++;
        internal static void EndLoading()
        {
            if (--s_Loading > 0) return;
            var list = Sorted(s_PendingAwake);
            s_PendingAwake.Clear();
            foreach (var mb in list) if (!mb.m_Destroyed && mb.gameObject.IsLive) Activate(mb);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8 && s_PendingStart.Count > 0; pass++)
            {
                bool any = false;
                foreach (var mb in Sorted(s_PendingStart))
                {
                    if (mb.m_Destroyed) { s_PendingStart.RemoveAll(x => ReferenceEquals(x, mb)); continue; }
                    if (!mb.isActiveAndEnabled) continue;
                    s_PendingStart.RemoveAll(x => ReferenceEquals(x, mb));
                    mb.m_Started = true;
                    any = true;
                    Send(mb, "Start");
                }
                if (!any) break;
            }
        }

        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        static int Order(Type t)
        {
            if (!s_Order.TryGetValue(t, out var o))
                s_Order[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        static MonoBehaviour[] Sorted(IEnumerable<MonoBehaviour> items)
        {
            var list = items.ToArray();
            return list.Any(b => Order(b.GetType()) != 0) ? list.OrderBy(b => Order(b.GetType())).ToArray() : list;
        }

        static void SendAll(string message)
        {
            var list = Sorted(s_Behaviours.Where(b => Message(b.GetType(), message) != null));
            foreach (var mb in list)
                if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.IsLive) Call(mb, Message(mb.GetType(), message), null);
        }

        // ---- destroy ----
        static void RunDestroys()
        {
            for (int pass = 0; pass < 8 && s_PendingDestroy.Count > 0; pass++)
            {
                var due = s_PendingDestroy.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
                DestroyNow(due.Select(p => p.Key).ToList());
            }
        }

        internal static void DestroyNow(Object obj) => DestroyNow(new List<Object> { obj });

        internal static void DestroyNow(List<Object> objs)
        {
            var gos = new List<GameObject>();
            var comps = new List<Component>();
            foreach (var o in objs)
            {
                if (o == null) continue;
                if (o is GameObject go) Collect(go.m_Transform, gos, false);
                else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
                else if (o is Component c) comps.Add(c);
                else { SendSimple(o, "OnDisable", "OnDestroy"); o.m_Destroyed = true; }
            }
            var all = gos.Distinct().ToList();
            var mbs = comps.OfType<MonoBehaviour>().Concat(all.SelectMany(g => g.m_Components).OfType<MonoBehaviour>()).Where(m => !m.m_Destroyed).Distinct().ToList();
            foreach (var mb in mbs) Deactivate(mb);
            foreach (var mb in mbs) if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
            foreach (var c in comps) { c.m_Destroyed = true; c.m_GameObject?.m_Components.RemoveAll(x => ReferenceEquals(x, c)); }
            var set = new HashSet<GameObject>(all);
            foreach (var g in all)
            {
                var p = g.m_Transform.m_Parent;
                if (p != null && !set.Contains(p.m_GameObject)) p.m_Children.RemoveAll(x => ReferenceEquals(x, g.m_Transform));
                g.m_Destroyed = true;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
            }
            if (all.Count > 0) s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        internal static void DestroyScene(Func<GameObject, bool> inScene)
        {
            var roots = s_Objects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null && !g.m_IsAsset && inScene(g)).Cast<Object>().ToList();
            DestroyNow(roots);
        }

        // ---- messages by reflection ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Message(Type type, string name)
        {
            if (!s_Messages.TryGetValue(type, out var d)) s_Messages[type] = d = new Dictionary<string, MethodInfo>();
            if (!d.TryGetValue(name, out var m)) d[name] = m = FindMethod(type, name, null, true);
            return m;
        }

        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_Found = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, object value, bool noArgsOnly = false)
        {
            var key = (type, name, value?.GetType(), noArgsOnly);
            if (s_Found.TryGetValue(key, out var found)) return found;
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo zero = null, one = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(f))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) { if (zero == null) zero = m; }
                    else if (ps.Length == 1 && !noArgsOnly && one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
            return s_Found[key] = value != null ? one ?? zero : zero ?? one;
        }

        internal static void Call(object target, MethodInfo m, object value)
        {
            object r;
            try { r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); return; }
            if (r is IEnumerator e2 && target is MonoBehaviour mb) Coroutines.Start(mb, e2, m.Name);
        }

        static void Send(MonoBehaviour mb, string name)
        {
            var m = Message(mb.GetType(), name);
            if (m != null) Call(mb, m, null);
        }

        internal static void SendSimple(object target, params string[] names)
        {
            foreach (var n in names)
            {
                var m = target.GetType().GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) Call(target, m, null);
            }
        }

        internal static bool Deliver(GameObject go, string name, object value)
        {
            if (go == null || !go.IsLive) return false;
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                var m = FindMethod(mb.GetType(), name, value);
                if (m == null) continue;
                any = true;
                Call(mb, m, value);
            }
            return any;
        }
    }

    public static class Time
    {
        static float s_Time, s_Delta, s_FixedTime, s_Unscaled, s_UnscaledDelta, s_LevelLoad;
        static bool s_InFixed;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Unity's Time.maximumDeltaTime is a settable property with this default, but here the cap
        /// is fixed: a Frame(1f) call at timeScale 1 advances Time.time by only about 0.333,
        /// although unscaledTime still grows by 1.
        /// </summary>
        const float maximumDeltaTime = 1f / 3f;
        /// <summary>
        /// This value is stored but never read in this stub, whereas in Unity a non-zero
        /// captureFramerate makes each frame's delta 1/captureFramerate regardless of elapsed real
        /// time.
        /// </summary>
        public static int captureFramerate { get; set; }
        public static int frameCount { get; private set; }
        public static float time => s_InFixed ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        public static float unscaledTime => s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// Unity reads the real clock for this value; this stub returns unscaledTime, the sum of
        /// the deltas given to EngineLoop.Frame, so it stays unchanged between Frame calls.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoad;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Time += s_Delta;
        }
        internal static bool BeginFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + 1e-5f) return false;
            s_FixedTime += fixedDeltaTime;
            s_InFixed = true;
            return true;
        }
        internal static void EndFixedSteps() { s_InFixed = false; }
        internal static void LevelLoaded() { s_LevelLoad = s_Time; }
        internal static void StandInReset()
        {
            s_Time = s_Delta = s_FixedTime = s_Unscaled = s_UnscaledDelta = s_LevelLoad = 0f;
            s_InFixed = false; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; captureFramerate = 0;
        }
    }
}
