/*
 * Plays save and load end to end through GameHost: quicksave and quickload with F5 and F6,
 * Continue after a fresh boot, the pause menu's save list, the save lock, a zone autosave and a
 * damaged save file. After saving, the tests change the Canvas count, a token or the player's
 * position, so a correct load shows up as a return to the saved values. Restart boots the program
 * again on the same save folder, so a later step can find files written before it. The static load
 * counter is attached to SaveLoad.OnLoadGame only inside try/finally blocks.
 */
using System.IO;
using Quarirex;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveLoadTests
    {
        // FindDataFolder looks up from the build output, which an --artifacts-path build puts outside
        // the repository: its fallback, "data" under the working folder, then finds the repository's.
        static SaveLoadTests() => Directory.SetCurrentDirectory(RepoRoot());

        /// <summary>
        /// The caller file path is this source file's own path, filled in at compile time. Two
        /// GetDirectoryName calls drop the file name and then the tests folder, so
        /// ".../repo/tests/SaveLoadTests.cs" becomes ".../repo".
        /// </summary>
        static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string file = "")
            => Path.GetDirectoryName(Path.GetDirectoryName(file));

        static int Canvas => Inventory.GetItem("Canvas").amount;
        /// <summary>
        /// The save name Ada is built in and matches the name every test here starts its game with;
        /// Saved("Quicksave") looks for "Ada Quicksave.BIN".
        /// </summary>
        static bool Saved(string type) => File.Exists(Path.Combine(GameHost.SaveFolder, "Ada " + type + ".BIN"));
        /// <summary>
        /// Refused saves and loads report through this text, as the cantsave and cantload checks
        /// below read it.
        /// </summary>
        static string Thought => DialogueInterpreter.instance.ThinkText.text;

        /// <summary>
        /// Static and shared by the tests, so each use sets it to zero before attaching CountLoad.
        /// </summary>
        static int loads;
        static void CountLoad() => loads++;

        /// <summary>A restart of the program on the same save folder, to the main menu.</summary>
        static void Restart()
        {
            // Passing the same save folder to the new boot keeps the saves written before the
            // restart, and Continue then reads them.
            Program.Boot(Program.FindDataFolder(), GameHost.SaveFolder);
            Program.RunSeconds(18);
            GameHost.Run("/click");
        }

        [Fact]
        public void QuickloadAndContinueBringBackTheSavedState()
        {
            GameHost.NewGame("Ada");
            int start = Canvas;
            GameHost.Console("GiveItem Canvas 3", "SetBoolToken met_mother 1");
            GameHost.Run("/key F5");
            Assert.True(Saved("Quicksave"));
            Assert.Equal("Ada Quicksave", GameManager.LastSave);

            // After the quicksave: five more Canvas, the token cleared and the player moved 30
            // units on x. Each assertion after F6 can pass only if the load puts the saved values
            // back.
            GameHost.Console("GiveItem Canvas 5", "SetBoolToken met_mother 0");
            Vector3 saved = Player.position;
            Player.position = saved + new Vector3(30, 0, 0);
            loads = 0;
            SaveLoad.OnLoadGame += CountLoad;
            // The wait and click after F6 take it past the loading screen; the finally detaches
            // the handler even when Run throws.
            try { GameHost.Run("/key F6", "/wait 8", "/click", "/wait 2"); }
            finally { SaveLoad.OnLoadGame -= CountLoad; }
            Assert.Equal(1, loads);
            // start + 3, not start + 8: the five given after the save are gone.
            Assert.Equal(start + 3, Canvas);
            Assert.True(Tokens.GetBool("met_mother"));
            // Only x is compared, to one decimal place, because the 30-unit move was along x.
            Assert.Equal(saved.x, Player.position.x, 1);
            Assert.False(EsInput.PlayerLock);

            // State is changed again without saving, so the values after Continue must come from
            // the quicksave written earlier.
            GameHost.Console("GiveItem Canvas 5", "SetBoolToken met_mother 0");
            Restart();
            Assert.True(GameManager.isMainMenuOpen);
            // Continue is expected enabled here because a save exists; in the load-screen test it
            // is disabled before any save is written.
            Assert.True(GameObject.Find("Continue").GetComponent<MultiPurposeButton>().enabled);
            GameHost.Run("/click Continue", "/wait 8", "/click", "/wait 2");
            Assert.False(GameManager.isMainMenuOpen);
            Assert.Equal("Ada", GameManager.SaveName);
            Assert.Equal(start + 3, Canvas);
            Assert.True(Tokens.GetBool("met_mother"));
            Assert.False(EsInput.PlayerLock);
        }

        [Fact]
        public void TheLoadScreenListsSavesNewestFirstAndLoadsTheOneClicked()
        {
            GameHost.ToMainMenu();
            Assert.False(GameObject.Find("Continue").GetComponent<MultiPurposeButton>().enabled);
            // The new-game route run through the menu by hand: the name is typed, then the wait
            // and click pass the loading screen.
            GameHost.Run("/click NewGame", "Ada", "/wait 12", "/click", "/wait 5");
            int start = Canvas;
            // Canvas gets +2 before the quicksave and +4 before the manual save, so the quicksave
            // holds start + 2 and the manual save start + 6.
            GameHost.Console("GiveItem Canvas 2");
            GameHost.Run("/key F5");
            GameHost.Console("GiveItem Canvas 4");
            GameHost.Run("/key Escape", "/click Save");
            Assert.True(Saved("Manualsave"));
            Assert.False(GameManager.instance.pauseMenu.gameObject.activeSelf);

            // One more Canvas, never saved, then the pause menu's Load opens the list.
            GameHost.Console("GiveItem Canvas 1");
            GameHost.Run("/key Escape", "/click Load");
            var list = GameManager.instance.SaveLoadUi.FileList.transform;
            // The manual save is the newer one, so it comes first.
            Assert.Equal(2, list.childCount);
            Assert.Equal("Ada Manualsave", list.GetChild(0).GetComponent<MultiPurposeButton>().stringId);
            Assert.Equal("Ada Quicksave", list.GetChild(1).GetComponent<MultiPurposeButton>().stringId);
            // Given a unique name so /click can address the second row by name, as /click Continue
            // and /click Save do for their buttons.
            list.GetChild(1).name = "OlderSave";
            GameHost.Run("/click OlderSave", "/wait 8", "/click", "/wait 2");
            Assert.False(GameManager.instance.SaveLoadUi.gameObject.activeSelf);
            // start + 2 is the quicksave's count; loading the newer manual save would have given
            // start + 6.
            Assert.Equal(start + 2, Canvas);
            Assert.False(EsInput.PlayerLock);
        }

        [Fact]
        public void SaveLockRefusesAZoneAutosavesAndAnUnreadableSaveLoadsNothing()
        {
            GameHost.NewGame("Ada");
            GameHost.Console("SaveLock 1");
            GameHost.Run("/key F5");
            // With the lock on, F5 writes nothing and shows the cantsave text instead.
            Assert.Equal(Localization.GetTranslation("cantsave"), Thought);
            GameHost.Run("/key Escape", "/click Save", "/wait 4");
            Assert.False(Saved("Quicksave") || Saved("Manualsave"));
            Assert.Equal(Localization.GetTranslation("cantsave"), Thought);

            // Entering the discovery zone autosaves once saving is allowed again.
            GameHost.Console("SaveLock 0", "WarpToGameObject Hotspring");
            Assert.True(Saved("Autosave"));
            Assert.Equal("Ada Autosave", GameManager.LastSave);
            Assert.Equal("music: Ambience III", Program.Music());

            // A save that can't be read is reported and nothing of it is loaded, in the game and
            // from the main menu.
            File.WriteAllText(Path.Combine(GameHost.SaveFolder, "Ada Autosave.BIN"), "not a save");
            GameHost.Console("GiveItem Canvas 2");
            // Read after giving two, so any unwanted load would show up as a different count.
            int canvas = Canvas;
            loads = 0;
            SaveLoad.OnLoadGame += CountLoad;
            // GameManager.LastSave names the autosave at this point, which is the file just
            // overwritten.
            try { GameHost.Run("/wait 4", "/key F6"); }
            finally { SaveLoad.OnLoadGame -= CountLoad; }
            Assert.Equal(0, loads);
            Assert.Equal(Localization.GetTranslation("cantload"), Thought);
            Assert.Equal(canvas, Canvas);
            Assert.False(EsSceneManager.showingLoadingScreen);
            Assert.False(EsInput.PlayerLock);
            // After a new boot, Continue on the same broken file leaves the main menu open and
            // shows cantload again.
            Restart();
            GameHost.Run("/click Continue", "/wait 2");
            Assert.True(GameManager.isMainMenuOpen);
            Assert.Equal(Localization.GetTranslation("cantload"), Thought);
        }
    }
}
