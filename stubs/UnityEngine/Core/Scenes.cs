// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by host-registered builders; load, unload, additive.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal const int DontDestroyHandle = -1;
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal int Handle => m_Handle;
        SceneManager.Info Data => SceneManager.Get(m_Handle);
        public string name => Data?.name;
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data != null && Data.loaded;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return EngineLoop.s_Objects.Where(g => !g.m_Destroyed && !g.m_IsAsset && g.m_Transform.m_Parent == null && g.m_Scene == h).ToArray();
        }
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class Info { internal int handle, buildIndex; internal string name; internal bool loaded; }
        static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        static readonly List<Info> s_Loaded = new List<Info>();
        static readonly Info s_DontDestroy = new Info { handle = Scene.DontDestroyHandle, buildIndex = -1, name = "DontDestroyOnLoad", loaded = true };
        static readonly List<KeyValuePair<Action, AsyncOperation>> s_Pending = new List<KeyValuePair<Action, AsyncOperation>>();
        static int s_NextHandle, s_Building;
        static Info s_Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // ---- host calls (stand-in only) ----
        public static void StandInRegister(string name, Action build)
        {
            int i = s_Builders.FindIndex(p => p.Key == name);
            if (i >= 0) s_Builders[i] = new KeyValuePair<string, Action>(name, build);
            else s_Builders.Add(new KeyValuePair<string, Action>(name, build));
        }
        internal static void StandInReset()
        {
            s_Loaded.Clear(); s_Pending.Clear(); s_Building = 0;
            s_Active = new Info { handle = ++s_NextHandle, buildIndex = -1, name = "", loaded = true };
            s_Loaded.Add(s_Active);
        }
        static SceneManager() { StandInReset(); }

        internal static Info Get(int handle) => handle == Scene.DontDestroyHandle ? s_DontDestroy : s_Loaded.FirstOrDefault(i => i.handle == handle);
        internal static int CreationScene => s_Building != 0 ? s_Building : s_Active?.handle ?? 0;

        // ---- Unity API ----
        public static int sceneCount => s_Loaded.Count;
        public static Scene GetActiveScene() => new Scene(s_Active?.handle ?? 0);
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index].handle);
        public static Scene GetSceneByName(string name) => new Scene(s_Loaded.FirstOrDefault(i => i.name == name || i.name == System.IO.Path.GetFileNameWithoutExtension(name ?? ""))?.handle ?? 0);
        /// <summary>
        /// This overload is private in this stub, while Unity exposes GetSceneByBuildIndex
        /// publicly; here only the UnloadSceneAsync overload that takes a build index calls it.
        /// </summary>
        static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Loaded.FirstOrDefault(i => i.buildIndex == buildIndex)?.handle ?? 0);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (EngineLoop.s_InFrame) s_Pending.Add(new KeyValuePair<Action, AsyncOperation>(() => Load(sceneName, mode), null));
            else Load(sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); return n == null ? null : LoadSceneAsync(n, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add(new KeyValuePair<Action, AsyncOperation>(() => Load(sceneName, mode), op));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var info = Get(scene.Handle);
            if (info == null || info == s_DontDestroy || s_Loaded.Count <= 1) return null;
            var op = new AsyncOperation();
            s_Pending.Add(new KeyValuePair<Action, AsyncOperation>(() => Unload(info), op));
            return op;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || go.transform.parent != null || Get(scene.Handle) == null) return;
            go.m_Scene = scene.Handle;
        }

        static string NameOf(int index)
        {
            if (index >= 0 && index < s_Builders.Count) return s_Builders[index].Key;
            Debug.LogError("Scene with build index " + index + " couldn't be loaded.");
            return null;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            name = System.IO.Path.GetFileNameWithoutExtension(name ?? "");
            // A name with no registered builder gives index -1, yet the load still goes ahead as
            // an empty scene, and Single mode still tears down the current scenes first. Unity
            // instead logs an error and loads nothing when the scene is not in the build.
            int index = s_Builders.FindIndex(p => p.Key == name);
            if (mode == LoadSceneMode.Single)
            {
                var old = s_Loaded.ToArray();
                EngineLoop.DestroyScene(g => g.m_Scene != Scene.DontDestroyHandle);
                s_Loaded.Clear();
                foreach (var o in old) o.loaded = false;
            }
            var info = new Info { handle = ++s_NextHandle, buildIndex = index, name = name };
            s_Loaded.Add(info);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = info;
            int prevBuilding = s_Building;
            s_Building = info.handle;
            EngineLoop.BeginLoading();
            try { if (index >= 0) s_Builders[index].Value?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = prevBuilding; info.loaded = true; EngineLoop.EndLoading(); }
            if (mode == LoadSceneMode.Single) Time.LevelLoaded();
            sceneLoaded?.Invoke(new Scene(info.handle), mode);
        }

        static void Unload(Info info)
        {
            if (!s_Loaded.Contains(info)) return;
            int h = info.handle;
            EngineLoop.DestroyScene(g => g.m_Scene == h);
            s_Loaded.Remove(info);
            info.loaded = false;
            if (s_Active == info) s_Active = s_Loaded.FirstOrDefault();
        }

        internal static void RunPending()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0];
                if (p.Value != null && !p.Value.allowSceneActivation) { p.Value.SetProgress(0.9f); return; }
                s_Pending.RemoveAt(0);
                p.Key();
                p.Value?.Complete();
            }
        }
    }
}
