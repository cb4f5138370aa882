using System;
using System.IO;
using Start;
using UnityEngine;

namespace Tests
{
    /// <summary>Starts the program as the start does, on a fresh save folder, for one test.</summary>
    public static class GameHost
    {
        public static string SaveFolder;

        /// <summary>Boots to the main menu (the logo, the first load, the click past the loading screen).</summary>
        public static void ToMainMenu()
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Program.Boot(Program.FindDataFolder(), SaveFolder);
            Program.RunSeconds(18);
            Program.Click("");
            Program.RunSeconds(1);
        }

        /// <summary>Boots, starts a new game under a typed name and runs until the player is in control.</summary>
        public static void NewGame(string name = "Ada")
        {
            ToMainMenu();
            Run("/click NewGame", name, "/wait 12", "/click", "/wait 5");
        }

        /// <summary>Hands lines to the game as the start does, one second of game time after each.</summary>
        public static void Run(params string[] lines)
        {
            foreach (var line in lines)
            {
                Program.HandleLine(line);
                Program.RunSeconds(1);
            }
        }

        /// <summary>Opens the console, runs the commands and closes it.</summary>
        public static void Console(params string[] commands)
        {
            Run("/key BackQuote");
            Run(commands);
            Run("/key BackQuote");
        }
    }
}
