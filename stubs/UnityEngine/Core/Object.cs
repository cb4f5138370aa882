// Stand-in for UnityEngine.Object (Unity engine): names, ids, null-when-destroyed, Instantiate by reflection, deferred Destroy, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        internal string m_Name = "";

        public string name
        {
            get { var c = this as Component; return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;
        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xa = Alive(x), ya = Alive(y);
            if (!xa || !ya) return !xa && !ya;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            EngineLoop.s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
        }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored and the call is forwarded to
        /// EngineLoop.DestroyNow in every case, unlike Unity, which does not destroy an asset
        /// unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            var root = go.transform.root.gameObject;
            if (!root.m_IsAsset) root.m_Scene = Scene.DontDestroyHandle;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => EngineLoop.FindAll(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.FindAll(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => EngineLoop.FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => EngineLoop.FindAll(type, false).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => EngineLoop.FindAll(type, includeInactive).ToArray();
    }

    // Copies objects memberwise by reflection, as Unity's serializer would, remapping references inside the copied hierarchy.
    static class Cloner
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)CreateInstance(original.GetType());
                var memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { original, copy } };
                CopyFields(original, copy, original.GetType(), typeof(Object), memo, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) EngineLoop.SendSimple(so, "Awake", "OnEnable");
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var gos = new List<GameObject>();
            Collect(srcGo.transform, gos);
            foreach (var g in gos)
            {
                var ng = new GameObject(g.m_Name, g.transform is RectTransform, true);
                ng.m_ActiveSelf = g.m_ActiveSelf; ng.m_Tag = g.m_Tag; ng.m_Layer = g.m_Layer; ng.hideFlags = g.hideFlags;
                map[g] = ng; map[g.transform] = ng.transform;
                foreach (var c in g.m_Components)
                {
                    if (c is Transform) continue;
                    var nc = (Component)CreateInstance(c.GetType());
                    nc.m_GameObject = ng;
                    ng.m_Components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (var g in gos)
            {
                var ng = (GameObject)map[g];
                var t = g.transform; var nt = ng.transform;
                nt.m_LocalPosition = t.m_LocalPosition; nt.m_LocalRotation = t.m_LocalRotation; nt.m_LocalScale = t.m_LocalScale;
                if (t is RectTransform rt) ((RectTransform)nt).CopyLayout(rt);
                if (!ReferenceEquals(g, srcGo)) { var np = (Transform)map[t.m_Parent]; nt.m_Parent = np; np.m_Children.Add(nt); }
                foreach (var c in g.m_Components)
                {
                    if (c is Transform) continue;
                    var nc = map[c];
                    if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                    CopyFields(c, nc, c.GetType(), c is MonoBehaviour ? typeof(MonoBehaviour) : c is Behaviour ? typeof(Behaviour) : typeof(Component), map, 0);
                }
            }
            var root = (GameObject)map[srcGo];
            root.m_Name = srcGo.m_Name + "(Clone)";
            var rootT = root.transform;
            Vector3 wp = pos ?? srcGo.transform.position; Quaternion wr = rot ?? srcGo.transform.rotation;
            if (parent != null)
            {
                rootT.m_Parent = parent; parent.m_Children.Add(rootT);
                if (worldSpace) { rootT.position = wp; rootT.rotation = wr; }
            }
            else { rootT.m_LocalPosition = wp; rootT.m_LocalRotation = wr; }
            var all = new List<GameObject>();
            foreach (var g in gos) all.Add((GameObject)map[g]);
            EngineLoop.Register(all);
            return original is GameObject ? (Object)root : (Object)map[original];
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (var c in t.m_Children) Collect(c, into);
        }

        static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t); }
        }

        static FieldInfo[] Fields(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out var f)) return f;
                f = t.GetFields(Inst).Where(x => !x.IsLiteral && (IsEngine(t) || Serialized(x))).ToArray();
                return s_Fields[t] = f;
            }
        }

        static bool IsEngine(Type t) => t.Assembly == s_Engine;

        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        // A value type holding no references: its boxed copy is already a full copy.
        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            lock (s_Plain)
            {
                if (s_Plain.TryGetValue(t, out var p)) return p;
                s_Plain[t] = false;
                return s_Plain[t] = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => Plain(f.FieldType));
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            var t = f.FieldType;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
            return true;
        }

        // Copies fields declared in types from 'type' down to (not including) 'stop'.
        internal static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<object, object> memo, int depth)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (var f in Fields(t))
                {
                    var v = CopyValue(f.GetValue(src), engine, memo, depth + 1);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static readonly object Skip = new object();

        static object CopyValue(object v, bool engine, Dictionary<object, object> memo, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object uo) return memo.TryGetValue(uo, out var m) ? m : v;
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type || v is MemberInfo) return v;
            if (depth > 12) return engine ? v : Skip;
            if (t.IsValueType)
            {
                if (Plain(t)) return v;
                var box = CreateInstance(t);
                CopyFields(v, box, t, null, memo, depth);
                return box;
            }
            if (memo.TryGetValue(v, out var seen)) return seen;
            // A UnityEvent is replaced by a newly constructed instance of its type, so persistent
            // listeners set on the source are not carried over to the clone, unlike Unity, whose
            // Instantiate copies an event's serialized persistent calls.
            if (v is Events.UnityEventBase) { var e = CreateInstance(t); memo[v] = e; return e; }
            if (t.IsArray)
            {
                var a = (Array)v;
                if (Plain(t.GetElementType()) || t.GetElementType() == typeof(string)) return memo[v] = a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                memo[v] = na;
                for (int i = 0; i < a.Length; i++) { var x = CopyValue(a.GetValue(i), engine, memo, depth); if (x != Skip) na.SetValue(x, i); }
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                memo[v] = nl;
                foreach (var x in list) { var y = CopyValue(x, engine, memo, depth); nl.Add(y == Skip ? null : y); }
                return nl;
            }
            if (v is IDictionary dict && engine)
            {
                IDictionary nd;
                try { nd = (IDictionary)Activator.CreateInstance(t); } catch { return v; }
                memo[v] = nd;
                foreach (DictionaryEntry e in dict) nd[e.Key] = CopyValue(e.Value, engine, memo, depth);
                return nd;
            }
            if (engine ? !IsEngine(t) : !t.IsSerializable) return engine ? v : Skip;
            var n = CreateInstance(t);
            memo[v] = n;
            CopyFields(v, n, t, null, memo, depth);
            return n;
        }

        sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }
    }
}
