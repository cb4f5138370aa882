/*
 * Runs the game clock through console commands and waits, and checks what depends on it:
 * time-of-day entries, sun and moon lights, music, the midnight event, sleep, dawn autosaves,
 * storms, and Meira's and the Pilot's schedules. SetTime wraps the console jump with the fade and
 * the click past the loading screen, so each test can read state straight after it. By the checks
 * here, a game day lasts 3600 seconds of waiting: the 0.005 of a day from 0.695 to 0.7 takes 18
 * seconds. Meira and her destinations are found by name through static lookups, and Near compares
 * positions within a tolerance.
 */
using System.IO;
using Quarirex;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Time of day, sleep, storms and NPC schedules through the start's scene.</summary>
    public class TimeTests
    {
        /// <summary>
        /// Meira's motor, taken from the static table of active NPCs keyed by name.
        /// </summary>
        static NpcMotor Npc => NpcMotor.ActiveNpcs["Meira"];
        /// <summary>
        /// Destinations are named "Meira &lt;place&gt;"; Spot("Well") reads "Meira Well", the same
        /// id that CurrentTask.destinationId holds.
        /// </summary>
        static Vector3 Spot(string destination) => NpcDestination.Destinations["Meira " + destination].position;
        static bool Autosaved => File.Exists(Path.Combine(GameHost.SaveFolder, "Ada Autosave.BIN"));
        static Storm Rain => GameObject.Find("Medium Rain").GetComponent<Storm>();

        /// <summary>Console SetTime, then the fade, the clock jump and the click past the loading screen.</summary>
        static void SetTime(string time)
        {
            GameHost.Console("SetTime " + time);
            GameHost.Run("/wait 12", "/click");
        }

        /// <summary>
        /// Passes when the distance is strictly below within, which is 0.8 units by default.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float within = 0.8f)
            => Assert.True(Vector3.Distance(expected, actual) < within, $"{actual} is not near {expected}");

        [Fact]
        public void TheClockRunsFreezesAndSetsTheSky()
        {
            GameHost.NewGame();
            float start = TimeCycler.GameDaysPlayed;
            // In a new game the clock doesn't move until FreezeTime 0.
            GameHost.Run("/wait 5");
            Assert.Equal(start, TimeCycler.GameDaysPlayed);
            GameHost.Console("FreezeTime 0");
            start = TimeCycler.GameDaysPlayed;
            GameHost.Run("/wait 36");
            // The expected gain is 37 seconds' worth at 1/3600 of a day each, one second more than
            // the wait, within 0.0001 of a day.
            Assert.Equal(start + 37.0 / 3600, TimeCycler.GameDaysPlayed, 0.0001);

            // Past 0.55 the day enters Pre Eclipse, which starts the ambient song when none plays.
            SetTime("0.548");
            GameHost.Console("StopMusic");
            GameHost.Run("/wait 8");
            Assert.Equal("Pre Eclipse", DayCycler.instance.LatestTod);
            Assert.Equal("Ambient 1", MusicManager.GetCurrentSong().Name);

            SetTime("0.58");
            // 0.02 of a day from Late Afternoon (0.6) and 0.03 from Pre Eclipse (0.55).
            Assert.Equal(0.58f, TimeCycler.DayTime, 2);
            Assert.Equal("Pre Eclipse", DayCycler.instance.LatestTod);
            // The sun colour at 0.58 is checked to two decimals.
            var sun = DayCycler.instance.sun.color;
            Assert.Equal(1f, sun.r, 2);
            Assert.Equal(0.94f, sun.g, 2);
            Assert.Equal(0.82f, sun.b, 2);
            var events = Object.FindObjectOfType<TodEvents>();
            Assert.True(events.Sun.enabled);
            Assert.False(events.Moon.enabled);

            int midnights = 0;
            // Counted through the event and detached in finally.
            TodEvents.OnMidnightAction count = () => midnights++;
            TodEvents.OnMidnight += count;
            try
            {
                SetTime("0.995");
                // Just before midnight the entry just passed is the last one; the midnight event waits for 0.
                Assert.Equal("Night Eclipse Start", DayCycler.instance.LatestTod);
                Assert.Equal(0, midnights);
                Assert.True(events.Moon.enabled && events.PlanetLight.enabled && !events.Sun.enabled);
                // FreezeTime 1 stops the clock, yet the SetTime jump from 0.995 to 0.001 below
                // still fires midnight once.
                GameHost.Console("FreezeTime 1");
                start = TimeCycler.GameDaysPlayed;
                GameHost.Run("/wait 5");
                Assert.Equal(start, TimeCycler.GameDaysPlayed);
                SetTime("0.001");
                Assert.Equal(1, midnights);
            }
            finally
            {
                TodEvents.OnMidnight -= count;
            }
        }

        [Fact]
        public void SleepingInTheBedUntilMorning()
        {
            GameHost.NewGame();
            // The clock runs and the player is put at the bed, where E opens the sleep screen.
            GameHost.Console("FreezeTime 0", "WarpToGameObject Bed");
            GameHost.Run("/key E");
            var ui = Object.FindObjectOfType<SleepUi>();
            // 10:48 is 0.45 of a day, the new game's starting time.
            Assert.Equal("10:48", ui.Time.text);
            // Each Later adds an hour: twenty clicks take 10:48 to 06:48 the next morning.
            for (int i = 0; i < 20; i++) GameHost.Run("/click Later");
            Assert.Equal("06:48", ui.Time.text);
            // While the player is choosing, no overworld song plays and the music line reads
            // silence.
            Assert.False(MusicManager.GetCurrentSong()?.isOverworld ?? false);
            Assert.Equal("music: silence", Program.Music());
            GameHost.Run("/click Rest", "/wait 12", "/click", "/wait 5");

            // 06:48 on the next day is 1 + 6.8/24 = 1.2833 days; the check allows 0.003 either
            // way.
            Assert.Equal(1.2836, TimeCycler.GameDaysPlayed, 0.003);
            Assert.Equal("Dawn Start", DayCycler.instance.LatestTod);
            // Waking writes the autosave and starts an overworld song.
            Assert.True(Autosaved);
            Assert.True(MusicManager.GetCurrentSong().isOverworld);
            Assert.False(EsInput.PlayerLock);
            Assert.Null(Object.FindObjectOfType<SleepUi>());

            // The start's music line follows the song: the morning's, a cross-fade's new one while the old fades, none.
            Assert.Equal("music: " + MusicManager.GetCurrentSong().Name, Program.Music());
            // A cross-fade reports the new song at once, and StopMusic after it reports silence.
            MusicManager.Play("Night", MusicManager.TransitionType.CrossFade, 100);
            Assert.Equal("music: Night", Program.Music());
            GameHost.Run("/wait 4");
            GameHost.Console("StopMusic");
            Assert.Equal("music: silence", Program.Music());
        }

        [Fact]
        public void SetTimeOnlyGoesForwardAndDawnSavesUnlessLocked()
        {
            GameHost.NewGame();
            // An earlier time is reached on the next day: 0.45 to 0.3 is 0.85 of a day.
            GameHost.Console("SaveLock 1");
            SetTime("0.3");
            // 0.45 + 0.85 = 1.3.
            Assert.Equal(1.3f, TimeCycler.GameDaysPlayed, 2);
            Assert.Equal("Dawn Start", DayCycler.instance.LatestTod);
            // Dawn was passed, but with the lock on no autosave is written.
            Assert.False(Autosaved);
            // Before the first entry the blend wraps round from the last one.
            GameHost.Console("SaveLock 0");
            SetTime("0.1");
            // From 1.3, a time of 0.1 falls on the next day: 0.8 of a day later, at 2.1.
            Assert.Equal(2.1f, TimeCycler.GameDaysPlayed, 2);
            Assert.Equal("Night Eclipse End", DayCycler.instance.LatestTod);
            // On to 0.26 of the same day with the lock off, which writes the autosave.
            SetTime("0.26");
            Assert.True(Autosaved);
        }

        [Fact]
        public void AStormComesEndsAndIsBackAfterALoad()
        {
            GameHost.NewGame();
            // Drizzle, asked for while the clock is still frozen, leaves no storm in progress;
            // Medium Rain starts once the clock runs.
            GameHost.Console("StartStorm Drizzle");
            Assert.False(StormManager.AnyStormInProgress);
            GameHost.Console("FreezeTime 0", "StartStorm Medium Rain");
            // Ends 0.1 of a day later, before the 0.67 cap.
            Assert.Equal(TimeCycler.GameDaysPlayed + 0.1f, StormManager.StormEndTime, 2);
            GameHost.Run("/wait 30");
            Assert.True(Rain.InProgress);
            // Thirty seconds in, the rain factor and the day's modify factor are both above zero.
            Assert.True(Rain.RainFactor > 0f && DayCycler.ModifyFactor > 0f);

            // Quicksave during the storm, then end it: no storm, and the global _Wetness shader
            // value is 0.
            GameHost.Run("/key F5");
            GameHost.Console("EndStorm");
            Assert.False(StormManager.AnyStormInProgress);
            Assert.False(Rain.InProgress);
            Assert.Equal(0f, Shader.GetGlobalFloat("_Wetness"));

            GameHost.Run("/key F6", "/wait 8", "/click", "/wait 2");
            Assert.True(StormManager.AnyStormInProgress);
            Assert.True(Rain.InProgress);
            // After the load, the storm is back at full factor, 1.
            Assert.Equal(1f, Rain.RainFactor);
            Assert.Equal("Medium Rain", StormManager.LatestStormName);
        }

        [Fact]
        public void AStormEndsAtItsEndTimeAndAZoneStartsOneOnce()
        {
            GameHost.NewGame();
            GameHost.Console("FreezeTime 0", "StartStorm Medium Rain");
            GameHost.Run("/wait 20");
            // The storm began at about 0.45 and lasts 0.1 of a day, so it ends near 0.55; jumping
            // to 0.6 passes that end.
            SetTime("0.6");
            GameHost.Run("/wait 1");
            Assert.False(StormManager.AnyStormInProgress);
            Assert.False(Rain.InProgress);

            // Entering the StormCloud zone starts a Heavy Storm and sets a token named after the
            // zone.
            GameHost.Console("WarpToGameObject StormCloud");
            Assert.True(StormManager.AnyStormInProgress);
            Assert.Equal("Heavy Storm", StormManager.LatestStormName);
            Assert.True(Tokens.GetBool("StormCloud"));
            // The storm is ended, the zone left by a warp to the bed and entered again, and no
            // second storm starts.
            GameHost.Console("EndStorm", "WarpToGameObject Bed", "WarpToGameObject StormCloud");
            Assert.False(StormManager.AnyStormInProgress);
        }

        [Fact]
        public void TheNpcWalksToHerNextTaskAsTheClockMoves()
        {
            GameHost.NewGame();
            GameHost.Console("FreezeTime 0");
            SetTime("0.695");
            Near(Spot("Stand"), Npc.transform.position);
            Assert.Equal("Meira Stand", Npc.CurrentTask.destinationId);
            // 0.7 comes 18 seconds later; the walk to the well takes about ten.
            GameHost.Run("/wait 24");
            Assert.Equal("Meira Well", Npc.CurrentTask.destinationId);
            Assert.True(Npc.Walking);
            // Twenty more seconds cover the walk of about ten.
            GameHost.Run("/wait 20");
            Near(Spot("Well"), Npc.transform.position);
            Assert.False(Npc.Walking);
            Assert.True(Tokens.GetBool("meira_at_well"));

            // Before the first task of the day the last one holds.
            SetTime("0.1");
            // Checked to 0.1 units, tighter than the checks after a walk.
            Near(Spot("Home"), Npc.transform.position, 0.1f);
            Assert.Equal("Meira Home", Npc.CurrentTask.destinationId);
        }

        [Fact]
        public void TurnAroundTurnsTheNearestNpc()
        {
            GameHost.NewGame();
            GameHost.Console("WarpToGameObject Meira");
            var facing = Npc.transform.forward;
            GameHost.Console("TurnAround");
            // The new forward is within 0.1 of the old one reversed.
            Near(-facing, Npc.transform.forward, 0.1f);
        }

        [Fact]
        public void ConsoleSchedulesAreSavedAndTheNpcFollowsAndApproaches()
        {
            GameHost.NewGame();
            const string n = "Meira";
            GameHost.Console("SetSchedule " + n + " SCHD Nobody");
            // SCHD Nobody leaves Meira with no schedule, and GetSchedule returns an empty string.
            Assert.Equal("", Npc.GetSchedule());
            GameHost.Console("SetSchedule " + n + " SCHD " + n + " Porch");
            GameHost.Run("/wait 15");
            Near(Spot("Porch"), Npc.transform.position);
            // Saved while she is on the Porch schedule, so the Regular one set afterwards is not
            // in the save.
            GameHost.Run("/key F5");
            GameHost.Console("SetSchedule " + n + " SCHD " + n + " Regular");
            GameHost.Run("/wait 15");
            Near(Spot("Stand"), Npc.transform.position);
            GameHost.Run("/key F6", "/wait 8", "/click", "/wait 2");
            // The load puts back both the schedule and her place on the porch.
            Assert.Equal("SCHD " + n + " Porch", Npc.GetSchedule());
            Near(Spot("Porch"), Npc.transform.position, 0.1f);

            // The closest NPC to the player follows her wherever she goes.
            GameHost.Console("WarpToGameObject " + n, "FollowMe", "WarpToGameObject Bed");
            Assert.Equal(NpcMotor.BEHAVIOUR.FollowTarget, Npc.Behaviour);
            GameHost.Run("/wait 25");
            // Twenty-five seconds after the player warps to the bed, Meira is following at 1.5 to
            // 3.5 units.
            Assert.InRange(Vector3.Distance(Player.position, Npc.transform.position), 1.5f, 3.5f);

            // Sent to the player, who stands about ten units off, she walks up and speaks; the clock stands still while they talk.
            GameHost.Console("FreezeTime 0", "WarpToGameObject NavaSpawn", "ApproachPlayer");
            Assert.Equal(NpcMotor.BEHAVIOUR.ApproachPlayer, Npc.Behaviour);
            // She starts 7 to 12 units away.
            Assert.InRange(Vector3.Distance(Player.position, Npc.transform.position), 7f, 12f);
            GameHost.Run("/wait 20");
            Assert.True(EsInput.ConvoMode);
            Assert.Equal(NpcMotor.BEHAVIOUR.Idle, Npc.Behaviour);
            float days = TimeCycler.GameDaysPlayed;
            GameHost.Run("/wait 10");
            // With the talk open, ten seconds pass without the clock moving, even though
            // FreezeTime 0 was set.
            Assert.Equal(days, TimeCycler.GameDaysPlayed);
        }

        [Fact]
        public void ThePilotsDemoFlightLandsHimOnHisRegularSchedule()
        {
            GameHost.NewGame();
            var pilot = NpcMotor.GetNpc("Pilot");
            // The takeoff does nothing before the pilot has prepared for it.
            GameHost.Console("InvokeEsEvent PilotQuest.DemoTakeoff");
            // Without the prepare step, the takeoff leaves took_demo_flight unset.
            Assert.False(Tokens.GetBool("took_demo_flight"));
            GameHost.Console("InvokeEsEvent PilotQuest.PrepareForDemoTakeoff", "InvokeEsEvent PilotQuest.DemoTakeoff");
            Assert.True(Tokens.GetBool("took_demo_flight"));
            // In flight the pilot is parented to the balloon; after landing he has no parent and
            // is back on Pilot Regular.
            Assert.Equal("AirBalloon", pilot.transform.parent.name);
            GameHost.Console("InvokeEsEvent PilotQuest.DemoLand");
            Assert.Null(pilot.transform.parent);
            Assert.Equal("Pilot Regular", pilot.GetSchedule());
        }
    }
}
