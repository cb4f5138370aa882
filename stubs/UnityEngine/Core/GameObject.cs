// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tags, layers, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal int m_Scene;
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), false)
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool noRegister)
        {
            m_Name = name ?? "";
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!noRegister) EngineLoop.Register(new List<GameObject> { this });
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        internal bool IsAsset => m_Transform.root.m_GameObject.m_IsAsset;
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed) return false;
                for (var t = m_Transform; ; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                    if (t.m_Parent == null) return !t.m_GameObject.m_IsAsset;
                }
            }
        }
        /// <summary>
        /// Any string is accepted as a tag, and null or empty becomes Untagged, whereas Unity
        /// throws when the tag is not defined in the Tag Manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// Any int is stored here, whereas Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public Scene scene => IsAsset ? default(Scene) : new Scene(m_Transform.root.m_GameObject.m_Scene);
        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy && !IsAsset) EngineLoop.HierarchyActiveChanged(this, !was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) SwapToRect();
                return m_Transform;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add " + componentType.Name + " to " + name);
                return null;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null) return null;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != componentType && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        void SwapToRect()
        {
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent };
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (c.GetType().Name == type && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => Gather(typeof(T), 0, true).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Gather(typeof(T), 0, true).Cast<T>()); }
        public Component[] GetComponents(Type type) => Gather(type, 0, true).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Gather(type, 1, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Gather(typeof(T), 1, includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Gather(typeof(T), 1, includeInactive).Cast<T>()); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Gather(type, 1, includeInactive).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)Gather(typeof(T), 2, includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Gather(type, 2, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Gather(typeof(T), 2, includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => Gather(type, 2, includeInactive).ToArray();

        // mode 0: self, 1: self and children (depth first), 2: self and parents
        internal IEnumerable<Component> Gather(Type type, int mode, bool includeInactive)
        {
            if (mode == 0)
            {
                foreach (var c in m_Components.ToArray()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                yield break;
            }
            if (mode == 2)
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (includeInactive || t.m_GameObject.activeInHierarchy)
                        foreach (var c in t.m_GameObject.Gather(type, 0, true)) yield return c;
                yield break;
            }
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in Gather(type, 0, true)) yield return c;
            foreach (var ch in m_Transform.m_Children.ToArray())
                foreach (var c in ch.m_GameObject.Gather(type, 1, includeInactive)) yield return c;
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = m_Transform; t != null; t = t.m_Parent) any |= EngineLoop.Deliver(t.m_GameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string m, object p)
        {
            bool any = EngineLoop.Deliver(go, m, p);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) any |= Broadcast(ch.m_GameObject, m, p);
            return any;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            var path = parts.Where(p => p.Length > 0).ToArray();
            if (path.Length == 0) return null;
            foreach (var go in EngineLoop.LiveObjects())
            {
                if (go.m_Name != path[path.Length - 1]) continue;
                var t = go.m_Transform;
                bool ok = true;
                for (int i = path.Length - 2; i >= 0 && ok; i--) { t = t.m_Parent; ok = t != null && t.m_GameObject.m_Name == path[i]; }
                if (ok && rooted && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag just matches nothing in both tag lookups here, giving null or an empty
        /// array, whereas Unity throws for a tag not defined in the Tag Manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.LiveObjects().FirstOrDefault(g => g.m_Tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.LiveObjects().Where(g => g.m_Tag == tag).ToArray();
    }
}
