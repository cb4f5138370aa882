// The host's part of the engine for this game: it sets the data and save folders, registers the
// builders of the first scenes, loads the first scene, runs the stand-in's frame loop and hands
// typed lines to the game as a player's keyboard and mouse.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public static class Program
    {
        public const float FrameTime = 1f / 60f;

        public static int Main(string[] args)
        {
            string save = args.Length > 0 ? args[0]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-start");
            Echo = true;
            Boot(FindDataFolder(), save);
            Console.WriteLine("Type a line for the focused field (/type <text> without Return), or /key <KeyCode>, /click [object name], /hold <seconds> (mouse button), /look <dx> <dy> (mouse move), /drag <dx> <dy> (move with the button held), /wait <seconds>.");
            // The logo, then the first load behind the loading screen, until it asks for a click.
            RunSeconds(18);
            ShowScreen();
            string line;
            while (!Application.StandInQuitRequested && (line = Console.ReadLine()) != null)
            {
                HandleLine(line);
                RunSeconds(1);
                ShowScreen();
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>The data folder that ships beside start/ in the repository.</summary>
        public static string FindDataFolder() => FindDataFolder(null);

        static string FindDataFolder(string none, [System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(source) })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "data", "LocalizationTable.txt")))
                        return Path.Combine(dir.FullName, "data");
            return Path.GetFullPath("data");
        }

        public static void Boot(string dataPath, string persistentPath)
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(persistentPath);
            Application.StandInSetPaths(dataPath, persistentPath);
            Scenes.Register();
            SceneManager.LoadScene("Logo");
        }

        public static void RunSeconds(float seconds)
        {
            for (float t = 0; t < seconds && !Application.StandInQuitRequested; t += FrameTime)
            {
                EngineLoop.Frame(FrameTime);
                if (Echo) ShowScreen();
            }
        }

        public static void HandleLine(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "/key":
                    if (Enum.TryParse(arg, true, out KeyCode key)) Input.StandInPress(key);
                    else Console.WriteLine("no such key: " + arg);
                    break;
                case "/click":
                    Click(arg);
                    break;
                case "/hold":
                    if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float held))
                    {
                        Input.StandInSetMouseButton(0, true);
                        RunSeconds(held);
                        Input.StandInSetMouseButton(0, false);
                    }
                    break;
                case "/look":
                case "/drag":
                    var look = arg.Split(' ');
                    if (look.Length == 2 && float.TryParse(look[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float dx)
                        && float.TryParse(look[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float dy))
                    {
                        // A drag is the same move with the left mouse button held through it.
                        bool drag = parts[0] == "/drag";
                        if (drag) Input.StandInSetMouseButton(0, true);
                        Input.StandInSetAxis("Look X", dx);
                        Input.StandInSetAxis("Look Y", dy);
                        EngineLoop.Frame(FrameTime);
                        Input.StandInSetAxis("Look X", 0);
                        Input.StandInSetAxis("Look Y", 0);
                        if (drag) Input.StandInSetMouseButton(0, false);
                    }
                    break;
                case "/type":
                    Type(arg, false);
                    break;
                case "/wait":
                    if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s)) RunSeconds(s);
                    break;
                default:
                    Type(line);
                    break;
            }
        }

        /// <summary>The start prints the screen as it changes; tests leave it off.</summary>
        public static bool Echo;
        /// <summary>The screen line ShowScreen built last.</summary>
        public static string LastScreen { get; private set; } = "";

        /// <summary>Prints what the UI shows (the texts and the buttons one can click) when it changed.</summary>
        public static void ShowScreen()
        {
            var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => Seen(t) && !string.IsNullOrWhiteSpace(t.text) && t.GetComponentInParent<EsButton.IButton>() == null)
                .Select(t => t.text.Trim())
                .Concat(UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().Where(t => Seen(t) && !string.IsNullOrWhiteSpace(t.text)).Select(t => t.text.Trim()));
            var buttons = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is EsButton.IButton && b.isActiveAndEnabled && b.GetComponent<Graphic>()?.raycastTarget != false)
                .Select(b => "[" + b.name + Label(b) + "]");
            string screen = string.Join(" | ", texts) + Environment.NewLine + "  buttons: " + string.Join(" ", buttons);
            string music = Music();
            if (music != lastMusic) Console.WriteLine(lastMusic = music);
            if (screen == LastScreen) return;
            LastScreen = screen;
            Console.WriteLine("screen: " + screen);
        }

        /// <summary>A text a player sees: enabled, not faded out to clear, not under a Canvas the game turned off.</summary>
        static bool Seen(Graphic t) => t.enabled && t.color.a > 0 && t.GetComponentInParent<Canvas>()?.enabled != false;

        static string lastMusic = "music: silence";

        /// <summary>The line for what the speakers play: the clip of the newest playing copy of MusicManager's music
        /// source (a cross-fade starts a new copy; footsteps and clicks are one-shots on other sources).</summary>
        public static string Music()
        {
            var manager = UnityEngine.Object.FindObjectOfType<MusicManager>();
            var playing = manager == null ? null : UnityEngine.Object.FindObjectsOfType<AudioSource>()
                .Where(s => s.name == manager.MusicSource.name + "(Clone)" && s.isPlaying)
                .OrderBy(s => s.GetInstanceID()).LastOrDefault();
            return "music: " + (playing == null ? "silence" : playing.clip.name);
        }

        static string Label(Component button)
        {
            var text = button.GetComponentInChildren<Text>();
            return text == null || string.IsNullOrWhiteSpace(text.text) || text.text == button.name ? "" : ": " + text.text.Trim();
        }

        /// <summary>Clicks an active UI object by name, as the EventSystem would (not one whose graphic takes no raycasts).</summary>
        public static bool Click(string name)
        {
            if (name == "")
            {
                Input.StandInSetMouseButton(0, true);
                EngineLoop.Frame(FrameTime);
                Input.StandInSetMouseButton(0, false);
                return true;
            }
            var target = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Select(t => t.gameObject)
                .FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<Graphic>()?.raycastTarget != false);
            if (target == null)
            {
                Console.WriteLine("nothing to click named " + name);
                return false;
            }
            // The pointer enters the object, the mouse button goes down and the EventSystem clicks it.
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
            Input.StandInSetMouseButton(0, true);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            EngineLoop.Frame(FrameTime);
            Input.StandInSetMouseButton(0, false);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerExitHandler);
            return true;
        }

        /// <summary>Types a line into the focused InputField and presses Return (or not).</summary>
        public static bool Type(string text, bool enter = true)
        {
            var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
            if (field == null)
            {
                Console.WriteLine("no field has focus");
                return false;
            }
            field.text = text;
            if (enter) Input.StandInPress(KeyCode.Return);
            return true;
        }
    }
}
