// Stand-in for UnityEngine.Application, Debug, Screen, Resolution and Cursor (Unity engine): host-set paths, console log, plain state.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static bool StandInQuitRequested { get; set; }
        public static void StandInSetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
            Steamworks.SteamUserStats.Reload();
        }

        // The stand-in's own files in the save folder (PlayerPrefs, Steam stats), as JSON: a missing or unreadable one reads null.
        internal static T StandInRead<T>(string file, string what) where T : class
        {
            string path = Path.Combine(persistentDataPath, file);
            try { return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null; }
            catch (Exception e) { Debug.LogWarning(what + " file unreadable: " + e.Message); return null; }
        }

        internal static bool StandInWrite(string file, object data, string what)
        {
            try
            {
                Directory.CreateDirectory(persistentDataPath);
                File.WriteAllText(Path.Combine(persistentDataPath, file), JsonConvert.SerializeObject(data, Formatting.Indented));
                return true;
            }
            catch (Exception e) { Debug.LogWarning(what + " could not be stored: " + e.Message); return false; }
        }

        public static string dataPath { get; private set; } = Path.GetFullPath("data");
        public static string persistentDataPath { get; private set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn");
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isPlayer => true;
        /// <summary>
        /// A fixed value here; Unity returns the project's version setting.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Only sets StandInQuitRequested for the host to act on; unlike Unity's player, nothing
        /// shuts down here.
        /// </summary>
        public static void Quit() { StandInQuitRequested = true; }
        /// <summary>
        /// Opens nothing in this stub.
        /// </summary>
        public static void OpenURL(string url) { }
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        /// <summary>
        /// Every level goes to standard output with a prefix; the context object is ignored and no
        /// stack trace is written.
        /// </summary>
        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message ?? "Null"));
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
        /// <summary>
        /// Debug drawing does nothing here.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }, new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };
        /// <summary>
        /// The size changes at once and fullscreen is ignored; Unity applies a resolution change at
        /// the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        static CursorLockMode s_LockState;
        // As in Unity, a locked cursor sits at the centre of the view (and is still there when unlocked).
        public static CursorLockMode lockState
        {
            get { return s_LockState; }
            set { s_LockState = value; if (value == CursorLockMode.Locked) Input.StandInSetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)); }
        }
    }
}
