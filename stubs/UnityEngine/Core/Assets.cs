// Stand-in for UnityEngine.Resources, TextAsset, ScriptableObject, PlayerPrefs and JsonUtility (Unity engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
        public string text
        {
            get
            {
                var b = m_Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(x => x != null);
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.SendSimple(so, "Awake", "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Blanks = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_BlankTypes = { "UnityEngine.AudioClip", "UnityEngine.Sprite", "UnityEngine.Texture", "UnityEngine.Texture2D" };

        public static void StandInRegister(string path, Object asset) => s_Assets[Norm(path)] = asset;
        internal static void StandInReset() { s_Assets.Clear(); s_Blanks.Clear(); }
        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            if (s_Assets.TryGetValue(path, out var a) && a != null)
            {
                if (systemTypeInstance.IsInstanceOfType(a)) return a;
                if (a is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var file = TextFiles(path).FirstOrDefault();
                // Each call reads the file again and returns a new TextAsset; Unity hands back the
                // same loaded asset for a path.
                if (file != null) return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            }
            // Unlike Unity, which returns null for a path with no asset, these four types get an
            // empty object named after the last path segment, made once per type and path and then
            // reused.
            if (s_BlankTypes.Contains(systemTypeInstance.FullName))
            {
                var key = systemTypeInstance.FullName + ":" + path;
                if (!s_Blanks.TryGetValue(key, out var blank))
                {
                    blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
                    blank.name = path.Substring(path.LastIndexOf('/') + 1);
                    s_Blanks[key] = blank;
                }
                return blank;
            }
            return null;
        }

        static IEnumerable<string> TextFiles(string path)
        {
            foreach (var root in new[] { Application.dataPath, Path.Combine(Application.dataPath ?? "", "Resources") })
                foreach (var ext in s_TextExt)
                {
                    var f = Path.Combine(root ?? "", path + ext);
                    if (File.Exists(f)) yield return f;
                }
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var list = s_Assets.Where(p => p.Value != null && (path.Length == 0 || p.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase) || string.Equals(p.Key, path, StringComparison.OrdinalIgnoreCase)))
                .Select(p => p.Value).Where(systemTypeInstance.IsInstanceOfType).ToList();
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (var root in new[] { Application.dataPath, Path.Combine(Application.dataPath ?? "", "Resources") })
                {
                    var dir = Path.Combine(root ?? "", path);
                    if (!Directory.Exists(dir)) continue;
                    foreach (var f in Directory.GetFiles(dir).Where(f => s_TextExt.Contains(Path.GetExtension(f).ToLowerInvariant())))
                        list.Add(new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f)));
                }
            return list.ToArray();
        }

        /// <summary>
        /// Completes before it returns and frees nothing; Unity's runs in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Data s_Data;

        internal static void Reload() { s_Data = null; }
        static Data D => s_Data ?? (s_Data = Application.StandInRead<Data>("PlayerPrefs.json", "PlayerPrefs") ?? new Data());
        static void Remove(string key) { D.ints.Remove(key); D.floats.Remove(key); D.strings.Remove(key); }

        /// <summary>
        /// Each change writes the whole file at once; Unity keeps changes in memory until Save or
        /// quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); D.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); D.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); D.strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => D.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => D.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => D.ints.ContainsKey(key) || D.floats.ContainsKey(key) || D.strings.ContainsKey(key);
        public static void DeleteKey(string key) { Remove(key); Save(); }
        public static void DeleteAll() { s_Data = new Data(); Save(); }
        public static void Save() { Application.StandInWrite("PlayerPrefs.json", D, "PlayerPrefs"); }
    }

    public static class JsonUtility
    {
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                    foreach (var fi in t.GetFields(f))
                    {
                        if (fi.IsNotSerialized || fi.IsInitOnly || fi.IsLiteral) continue;
                        if (!fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) continue;
                        var ft = fi.FieldType;
                        // Fields holding UnityEngine.Object references are left out here; Unity's
                        // JsonUtility writes them as instance IDs.
                        if (typeof(Delegate).IsAssignableFrom(ft) || typeof(Object).IsAssignableFrom(ft)) continue;
                        if (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) continue;
                        list.Add(fi);
                    }
                return list;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => System.Runtime.Serialization.FormatterServices.GetUninitializedObject(objectType);
                return c;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>
        /// Every parse or conversion error is swallowed, so bad JSON leaves a partial or null
        /// result; Unity's FromJson throws an ArgumentException instead.
        /// </summary>
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (s, e) => e.ErrorContext.Handled = true,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, s_Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
    }
}
