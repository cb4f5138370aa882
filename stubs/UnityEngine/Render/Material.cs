// Stand-in for UnityEngine.Material and Shader (Unity engine): properties and shader globals kept by name, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        Shader() { }
        static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly List<string> _names = new List<string>();
        internal static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();

        /// <summary>
        /// Any non-null name gives a shader, created on first request and reused after that,
        /// whereas Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!_byName.TryGetValue(name, out s) || s == null) { s = new Shader { name = name }; _byName[name] = s; }
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id)) { id = _names.Count; _ids[name] = id; _names.Add(name); }
            return id;
        }

        internal static string NameOf(int id) { return id >= 0 && id < _names.Count ? _names[id] : "#" + id; }

        static T Get<T>(string n, T fallback) { object v; return Globals.TryGetValue(n, out v) && v is T ? (T)v : fallback; }

        public static void SetGlobalFloat(string name, float value) { Globals[name] = value; }
        public static void SetGlobalFloat(int id, float value) { Globals[NameOf(id)] = value; }
        public static void SetGlobalColor(string name, Color value) { Globals[name] = (Vector4)value; }
        public static void SetGlobalColor(int id, Color value) { Globals[NameOf(id)] = (Vector4)value; }
        public static void SetGlobalVector(string name, Vector4 value) { Globals[name] = value; }
        public static void SetGlobalVector(int id, Vector4 value) { Globals[NameOf(id)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { Globals[name] = value; }
        public static void SetGlobalTexture(int id, Texture value) { Globals[NameOf(id)] = value; }
        public static float GetGlobalFloat(string name) { return Get(name, 0f); }
        public static float GetGlobalFloat(int id) { return Get(NameOf(id), 0f); }
        public static Color GetGlobalColor(string name) { return Get(name, Vector4.zero); }
        public static Color GetGlobalColor(int id) { return Get(NameOf(id), Vector4.zero); }
        public static Vector4 GetGlobalVector(string name) { return Get(name, Vector4.zero); }
        public static Vector4 GetGlobalVector(int id) { return Get(NameOf(id), Vector4.zero); }
        public static Texture GetGlobalTexture(string name) { return Get<Texture>(name, null); }
        public static Texture GetGlobalTexture(int id) { return Get<Texture>(NameOf(id), null); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        Shader _shader;
        internal Renderer StandInOwner;

        public Material(Shader shader) { _shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            _shader = source._shader; name = source.name;
            foreach (var kv in source._props) _props[kv.Key] = kv.Value;
        }
        Material() { }

        public Shader shader { get { return _shader; } set { _shader = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string n, T fallback) { object v; return _props.TryGetValue(n, out v) && v is T ? (T)v : fallback; }

        /// <summary>
        /// True only for properties set on this material or copied from its source, whereas Unity
        /// answers from the shader's declared properties, so a fresh material has none here.
        /// </summary>
        public bool HasProperty(string name) { return _props.ContainsKey(name); }
        public bool HasProperty(int id) { return HasProperty(Shader.NameOf(id)); }

        public void SetFloat(string name, float value) { _props[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.NameOf(id), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.NameOf(id)); }
        public void SetColor(string name, Color value) { _props[name] = (Vector4)value; }
        public void SetColor(int id, Color value) { SetColor(Shader.NameOf(id), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? (Vector4)Color.white : Vector4.zero); }
        public Color GetColor(int id) { return GetColor(Shader.NameOf(id)); }
        public void SetVector(string name, Vector4 value) { _props[name] = value; }
        public void SetVector(int id, Vector4 value) { SetVector(Shader.NameOf(id), value); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public Vector4 GetVector(int id) { return GetVector(Shader.NameOf(id)); }
        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.NameOf(id), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int id) { return GetTexture(Shader.NameOf(id)); }
        public void SetTextureOffset(string name, Vector2 value) { _props[name + "_ST.offset"] = value; _props[name] = GetTexture(name); }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
    }
}
