/*
 * Drives the menus, console, options, language, music, sound, feedback form, Steam stats, credits
 * and debug HUD of the booted game. Most tests boot through GameHost.NewGame or ToMainMenu, then
 * feed lines through GameHost.Run and check static managers, PlayerPrefs, UI text and files in the
 * save folder. The static constructor makes the repository root the working folder before any
 * test, so Program.FindDataFolder can fall back to its data folder. Two tests call Program.Boot
 * again themselves, on another or a prepared save folder, to show what a launch reads from there.
 */
using System.IO;
using System.Linq;
using EasyFeedback;
using Quarirex;
using Start;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenusTests
    {
        // FindDataFolder looks up from the build output, which an --artifacts-path build puts outside
        // the repository: its fallback, "data" under the working folder, then finds the repository's.
        static MenusTests() => System.IO.Directory.SetCurrentDirectory(RepoRoot());

        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time; two GetDirectoryName
        /// calls strip the file name and then the tests folder, so ".../repo/tests/MenusTests.cs"
        /// gives ".../repo".
        /// </summary>
        static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string file = "")
            => System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(file));

        static SimpleConsole OpenConsole()
        {
            GameHost.Run("/key BackQuote");
            // Looked up after the key's second of game time, so the component found is the console
            // that key just opened.
            return Object.FindObjectOfType<SimpleConsole>();
        }

        [Fact]
        public void ConsoleCommandsRunOnTheTypedArguments()
        {
            GameHost.NewGame();
            int canvases = Inventory.GetItem("Canvas").amount;
            var console = OpenConsole();
            // An open console pauses the game, and closing it with BackQuote ends the pause.
            Assert.True(EsInput.Pause);
            GameHost.Run("GiveItem Canvas 3", "SetTime 0.5", "SetBoolToken intro_done 1", "WarpToGameObject Ground",
                "QuestLog FeatherQuestTitle FeatherQuestLog1a", "StartStorm Medium Rain");
            Assert.Equal(canvases + 3, Inventory.GetItem("Canvas").amount);
            Assert.True(Tokens.GetBool("intro_done"));
            Assert.Equal(1000 - 2, Player.position.x, 1);
            Assert.True(StormManager.AnyStormInProgress);
            Assert.Equal("Medium Rain", StormManager.LatestStormName);
            GameHost.Run("Frobnicate 1");
            Assert.Equal("\"Frobnicate\" is not a command I recognize.", console.LogLine.text);
            // An unknown command logs its name in the message and still clears the field.
            Assert.Equal("", console.field.text);
            GameHost.Run("/key BackQuote");
            Assert.False(EsInput.ConsoleOpen);
            Assert.False(EsInput.Pause);
            // The wait and the click get past the reload that SetTime starts, before the day time
            // and quest log are read.
            GameHost.Run("/wait 8", "/click", "/wait 5");
            // SetTime fades out, moves the clock forward to the typed time of day and reloads behind the loading screen.
            Assert.InRange(TimeCycler.DayTime, 0.5f, 0.55f);
            // The log waited for the screen to come back from black.
            Assert.Contains(QuestLog.Quests, q => q.Title == "FeatherQuestTitle" && q.Logs.Contains("FeatherQuestLog1a"));
        }

        [Theory]
        [InlineData("SetTime")]
        [InlineData("SetBoolToken intro_done")]
        [InlineData("QuestLog FeatherQuestTitle")]
        [InlineData("GiveItem")]
        public void AMissingArgumentThrowsInItsHandlerAndKeepsTheLine(string line)
        {
            GameHost.NewGame();
            var console = OpenConsole();
            GameHost.Run(line);
            // The handler threw before the field was cleared; the frame loop went on.
            Assert.Equal(line, console.field.text);
            Assert.False(Tokens.GetBool("intro_done"));
            // Closing that console and running the command through a fresh one shows the earlier
            // throw left the console usable.
            GameHost.Run("/key BackQuote");
            GameHost.Console("SetBoolToken intro_done 1");
            Assert.True(Tokens.GetBool("intro_done"));
        }

        [Fact]
        public void TabCompletesCommandsAndItemNames()
        {
            GameHost.NewGame();
            var console = OpenConsole();
            // Text is set directly rather than typed; Tab then completes the partial command.
            console.field.text = "GiveIt";
            GameHost.Run("/key Tab");
            Assert.Equal("GiveItem", console.field.text);
            // No command holds "canv": the suggestion comes from EsAutocomplete's item ids.
            console.field.text = "GiveItem canv";
            // Tab completes from the suggestion list, whose first entry holds Canvas, and Return
            // submits the result, which the log reports as Canvas.
            GameHost.Run("/key Tab", "/key Return");
            Assert.Contains("Canvas", console.AutoCompletes[0].GetComponentInChildren<Text>(true).text);
            Assert.Equal("Attempted to give Canvas", console.LogLine.text);
        }

        [Fact]
        public void OptionsAppliedPersistAcrossARestart()
        {
            GameHost.NewGame();
            Assert.Equal(54, PlayerPrefs.GetInt("FoV"));
            Assert.Equal(60, PlayerPrefs.GetInt("Music Volume"));
            GameHost.Run("/key Escape");
            Assert.True(EsInput.Pause);
            Assert.False(EsInput.CursorLock);
            // Two RightArrow presses on FoV, one LeftArrow on Music Volume and one on Quality:
            // once confirmed, FoV goes 54 to 63, the volume 60 to 50, and Quality steps down to
            // High, read back later as level 3.
            GameHost.Run("/click Options", "/click General", "/click FoV", "/key RightArrow", "/key RightArrow",
                "/click Audio", "/click Music Volume", "/key LeftArrow", "/click Graphics", "/click Quality", "/key LeftArrow");
            Assert.Equal("High", GameObject.Find("Quality value").GetComponent<Text>().text);
            // The volume slider sets its mixer level as it moves.
            AudioManager.instance.MasterMixer.GetFloat("Music Volume", out float live);
            // The mixer already follows the slider before anything is stored; it is compared with
            // ToAudioLevel on 0.5 here, and after the restart on the stored int 50.
            Assert.Equal(0.5f.ToAudioLevel(), live);
            GameHost.Run("/click OptionsBack");
            // Leaving with changes asks through a modal; ModalOk stores them and returns to the
            // pause menu.
            Assert.True(EsInput.ModalToggle);
            GameHost.Run("/click ModalOk");
            Assert.Equal(63, PlayerPrefs.GetInt("FoV"));
            Assert.Equal(50, PlayerPrefs.GetInt("Music Volume"));
            Assert.True(GameManager.instance.pauseMenu.gameObject.activeSelf);
            GameHost.Run("/click Resume");
            Assert.False(EsInput.Pause);
            // After Resume the camera and the post-processing exposure carry the applied values.
            Assert.Equal(63f, Player.cam.fieldOfView);
            Assert.Equal(0.5f, Player.cam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.colorGrading.settings.basic.postExposure);

            // The quality level is kept with the settings, not in memory: another save folder starts at the highest.
            Program.Boot(Program.FindDataFolder(), GameHost.SaveFolder + "-other");
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            // A restart on the same save folder reads them back.
            Program.Boot(Program.FindDataFolder(), GameHost.SaveFolder);
            Program.RunSeconds(18);
            // The first click gets past the loading screen, as in GameHost.ToMainMenu; then a new
            // game is started by hand.
            GameHost.Run("/click", "/click NewGame", "Ada", "/wait 12", "/click", "/wait 5");
            Assert.Equal(63f, Player.cam.fieldOfView);
            AudioManager.instance.MasterMixer.GetFloat("Music Volume", out float music);
            Assert.Equal(50.ToAudioLevel(), music);
            Assert.Equal(3, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void DiscardingKeepsTheStoredSettingsAndTheCategoriesSwitchPanels()
        {
            GameHost.ToMainMenu();
            GameHost.Run("/click Options", "/click Audio", "/click General");
            var options = GameManager.instance.optionsMenu;
            // Only the last clicked category's panel is active.
            Assert.True(options.CategoryButtons.Single(c => c.name == "General").MyPanel.activeSelf);
            Assert.False(options.CategoryButtons.Single(c => c.name == "Audio").MyPanel.activeSelf);
            // ModalCancel discards the FoV change: PlayerPrefs keep 54 and the main menu comes
            // back with the options hidden.
            GameHost.Run("/click FoV", "/key RightArrow", "/click OptionsBack", "/click ModalCancel");
            Assert.Equal(54, PlayerPrefs.GetInt("FoV"));
            Assert.True(GameManager.instance.mainMenu.gameObject.activeSelf);
            Assert.False(options.gameObject.activeSelf);
        }

        [Fact]
        public void GermanComesFromTheShippedColumnWithTheEnglishFallback()
        {
            GameHost.NewGame();
            Assert.Equal("English", Localization.GetCurrentLanguage());
            GameHost.Console("SetLanguage German");
            Assert.Equal("Weiterspielen", Localization.GetTranslation("menu_resume"));
            // This id yields its English text under German, the fallback the test name names; an
            // id in no column gives "NO TKEY".
            Assert.Equal("When the gulls fly inland, a storm is near. Stay by a fire tonight.", Localization.GetTranslation("weather_meira_more"));
            Assert.Equal("NO TKEY", Localization.GetTranslation("no_such_id"));
            GameHost.Run("/key Escape");
            // The pause menu's Resume label is already in German when Escape opens it.
            Assert.Equal("Weiterspielen", GameObject.Find("Resume").GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void TheLanguageSliderStoresTheChosenColumn()
        {
            GameHost.ToMainMenu();
            // One RightArrow on the slider shows German; confirming stores the name and sets
            // ManualLanguage to 1.
            GameHost.Run("/click Options", "/click Language", "/click LanguageSlider", "/key RightArrow");
            Assert.Equal("German", GameObject.Find("Language value").GetComponent<Text>().text);
            GameHost.Run("/click OptionsBack", "/click ModalOk");
            Assert.Equal("German", PlayerPrefs.GetString("Language"));
            Assert.Equal(1, PlayerPrefs.GetInt("ManualLanguage"));
        }

        [Fact]
        public void OverworldMusicStartsAfterSilenceAndStops()
        {
            GameHost.NewGame();
            // At midday after the intro, four more seconds of silence start an overworld song.
            GameHost.Console("SetBoolToken intro_done 1");
            GameHost.Run("/wait 5");
            Assert.True(MusicManager.isPlaying);
            Assert.True(MusicManager.GetCurrentSong().isOverworld);
            GameHost.Console("StopMusic");
            // StopMusic stops at once, with no wait before the check.
            Assert.False(MusicManager.isPlaying);
        }

        [Fact]
        public void SongsFollowTheirPrioritiesAndJinglesDuck()
        {
            GameHost.NewGame();
            MusicManager.Play("Journey Begins", MusicManager.TransitionType.Instant);
            MusicManager.Play("Blossom", MusicManager.TransitionType.Instant);
            // Blossom does not replace Journey Begins while it plays, and an unknown name leaves
            // the current song in place.
            Assert.Equal("Journey Begins", MusicManager.GetCurrentSong().Name);
            MusicManager.Play("No such song");
            Assert.Equal("Journey Begins", MusicManager.GetCurrentSong().Name);
            MusicManager.PlayJingle("Jingle 1", true);
            GameHost.Run("/wait 4");
            // Four seconds after a ducking jingle the song still plays; FadeOut over one second,
            // with two seconds of wait, stops it, after which Blossom can start.
            Assert.True(MusicManager.isPlaying);
            MusicManager.FadeOut(1);
            GameHost.Run("/wait 2");
            Assert.False(MusicManager.isPlaying);
            MusicManager.Play("Blossom", MusicManager.TransitionType.Instant);
            Assert.Equal("Blossom", MusicManager.GetCurrentSong().Name);
        }

        [Fact]
        public void SoundsSwitchIndoorsAndAnUnknownNameOnlyLogs()
        {
            GameHost.NewGame();
            AudioManager.ExitIndoors();
            AudioManager.EnterIndoors();
            GameHost.Run("/wait 3");
            // Three seconds after entering, the is_indoors token is set and the mixer's outdoor
            // level is below -5; leaving clears isIndoors with no wait.
            Assert.True(Tokens.GetBool("is_indoors"));
            AudioManager.instance.MasterMixer.GetFloat("Outdoor Volume", out float outdoor);
            Assert.True(outdoor < -5);
            AudioManager.ExitIndoors();
            Assert.False(AudioManager.isIndoors);
            AudioManager.DelayedPlay("No such sound", 0.1f);
            GameHost.Run("/wait 1", "/key Escape");
            // An unknown name in DelayedPlay only logs: the frame loop goes on, so Escape still
            // opens the pause menu.
            Assert.True(EsInput.PauseMenuToggle);
        }

        [Fact]
        public void ReportBugOpensTheFeedbackForm()
        {
            GameHost.NewGame();
            GameHost.Run("/key Escape", "/click ReportBug");
            Assert.True(Object.FindObjectOfType<FeedbackForm>().IsOpen);
            // The form counts as open both by its flag and by its Form object being active.
            Assert.True(Object.FindObjectOfType<FeedbackForm>().Form.activeSelf);
        }

        [Fact]
        public void CraftingACanvasCountsOnSteamFromTheLastLaunchAndTheConsoleResetsIt()
        {
            // Stats in memory from a test before give way to those an earlier launch left in this save folder.
            SteamUserStats.GetStat("CanvasesCrafted", out int _);
            // The save folder is set by hand, not by ToMainMenu, so the stats file with 41 exists
            // before Program.Boot reads it.
            GameHost.SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
            string file = Path.Combine(GameHost.SaveFolder, "SteamUserStats.json");
            Directory.CreateDirectory(GameHost.SaveFolder);
            File.WriteAllText(file, "{ \"stats\": { \"CanvasesCrafted\": 41 } }");
            Program.Boot(Program.FindDataFolder(), GameHost.SaveFolder);
            Program.RunSeconds(18);
            GameHost.Run("/click", "/click NewGame", "Ada", "/wait 12", "/click", "/wait 5");
            GameHost.Console("GiveAllItems");
            // The button name is looked up through its stringId rather than assumed.
            var schematic = InventoryUi.instance.schematicList.First(b => b.stringId == "Canvas").name;
            GameHost.Run("/key Tab", "/click RadialInventory", "/click " + schematic);
            // One craft raises the 41 the launch read to 42, and the file is written with it.
            Assert.Contains("\"CanvasesCrafted\": 42", File.ReadAllText(file));
            GameHost.Console("ResetSteamAchievements");
            SteamUserStats.GetStat("CanvasesCrafted", out int reset);
            Assert.Equal(0, reset);
            // ResetSteamAchievements zeroes the stat in memory and removes its key from the file.
            Assert.DoesNotContain("CanvasesCrafted", File.ReadAllText(file));
        }

        [Theory]
        [InlineData("J")]
        [InlineData("Escape")]
        public void CreditsShowANameAndCloseOnAKey(string key)
        {
            GameHost.ToMainMenu();
            GameHost.Run("/click Credits", "/click Credit-Music");
            var credits = Object.FindObjectOfType<CreditsUI>();
            // Clicking the music credit fills the body and lights that button's EngagedArt.
            Assert.StartsWith("Songs and jingles.", credits.logsBody.text);
            Assert.True(GameObject.Find("Credit-Music").GetComponent<CreditsNameButton>().EngagedArt.activeSelf);
            GameHost.Run("/key " + key);
            // Either key, J or Escape, destroys the credits panel; CreditsBack then returns to the
            // main menu.
            Assert.Null(Object.FindObjectOfType<CreditsUI>());
            GameHost.Run("/click CreditsBack");
            Assert.True(GameManager.instance.mainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void TheConsoleShowsTheDebugHudAndTurnsTheFogOffAndOn()
        {
            GameHost.NewGame();
            GameHost.Console("ShowDebugHud 1", "Fog 0");
            GameHost.Run("/wait 2");
            // Two seconds let the HUD show its Day Time text; Fog 0 removes the Fog object.
            Assert.Contains("Day Time", Object.FindObjectOfType<DebugHud>().text.text);
            Assert.Null(GameObject.Find("Fog"));
            // Each opening of the console is a new one: "0" and "1" come in a later one.
            var console = OpenConsole();
            GameHost.Run("Fog 2");
            // Fog rejects 2, as only 0 and 1 are accepted; 1 brings the Fog object back and
            // ShowDebugHud 0 removes the HUD.
            Assert.Equal("Needs to be 0(false) or 1(true)", console.LogLine.text);
            GameHost.Run("Fog 1", "ShowDebugHud 0", "/key BackQuote");
            Assert.NotNull(GameObject.Find("Fog"));
            Assert.Null(Object.FindObjectOfType<DebugHud>());
        }

        [Fact]
        public void TheMenusFollowTheLanguageAndTheMainMenuTakesClicksAfterExitToMain()
        {
            GameHost.ToMainMenu();
            // A local function, so the labels are read again after each language switch.
            string[] MenuLabels() => GameManager.instance.mainMenu.MenuBox.GetComponentsInChildren<MultiPurposeButton>().Select(b => b.text.text).ToArray();
            Assert.Equal(new[] { "Continue", "New Game", "Load Game", "Options", "Credits", "Quit" }, MenuLabels());
            GameHost.Console("SetLanguage German");
            GameHost.Run("/click Credits");
            Assert.Equal("Mitwirkende", GameManager.instance.Credits.transform.Find("Title").GetComponent<Text>().text);
            GameHost.Run("/click CreditsBack");
            // After SetLanguage German the credits title and every main-menu label switch, and the
            // new-game prompt and loading text follow.
            Assert.Equal(new[] { "Fortsetzen", "Neues Spiel", "Spiel laden", "Optionen", "Mitwirkende", "Beenden" }, MenuLabels());
            GameHost.Run("/click NewGame");
            Assert.Equal("Wie heißt du?", GameManager.instance.mainMenu.NameInputField.GetComponentInChildren<Text>().text);
            GameHost.Run("Ada", "/wait 5");
            Assert.Equal("Lädt...", GameManager.instance.menu.LoadingScreen.GetComponentInChildren<Text>().text);
            GameHost.Run("/wait 6", "/click", "/wait 5", "/key Escape");
            Assert.Equal("Spiel speichern", GameObject.Find("Save").GetComponentInChildren<Text>().text);

            // The tutorial prompt of the new game still shows: the clicks on the new scene's menu check its picture.
            Assert.True(DialogueInterpreter.ShowingTutorial);
            // Console output is captured so that any exception text written while leaving to the
            // main menu can be searched; finally restores the writer even if Run throws.
            var log = new System.IO.StringWriter();
            var stdout = System.Console.Out;
            System.Console.SetOut(log);
            try { GameHost.Run("/click ExitToMain", "/wait 12", "/click", "/wait 3", "/click"); }
            finally { System.Console.SetOut(stdout); }
            Assert.DoesNotContain("Exception", log.ToString());
            Assert.True(GameManager.instance.mainMenu.gameObject.activeSelf);
        }
    }
}
