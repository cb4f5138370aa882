using Quarirex;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        static DoorBehaviour Door(string name) => GameObject.Find(name).GetComponent<DoorBehaviour>();

        static void Warp(string spot) => GameHost.Console("WarpToGameObject " + spot);

        [Fact]
        public void WalkingToTheDoorAndPressingEOpensItAndALockedDoorRefuses()
        {
            GameHost.NewGame("Ada");
            var door = Door("TestDoor");
            // Two seconds of autorun carry the player down -z, the way the camera looks, to the door.
            GameHost.Run("/key R", "/wait 0", "/key R");
            Assert.InRange(Player.position.z, 1582.5f, 1584f);
            Assert.Equal(62f, Player.position.y, 1);
            Assert.Equal("Handle", InteractHandler.Candidate.name);

            GameHost.Run("/key E", "/wait 0");
            Assert.True(door.isOpen);
            GameHost.Run("/key E", "/wait 1");
            Assert.False(door.isOpen);

            // The plate by the door locks it; the locked door refuses the player.
            Warp("DoorLockSpot");
            Assert.True(door.Locked);
            Warp("DoorSpot");
            GameHost.Run("/key E", "/wait 1");
            Assert.False(door.isOpen);
            Assert.Equal(Localization.GetTranslation("itslocked"), DialogueInterpreter.instance.ThinkText.text);

            // The lever's event unlocks it.
            Warp("LeverSpot");
            GameHost.Run("/key E");
            Assert.False(door.Locked);
        }

        [Fact]
        public void PickablesHarvestablesCratesAndSeatsAnswerE()
        {
            GameHost.NewGame("Ada");
            Warp("FallenStickSpot");
            GameHost.Run("/key E");
            Assert.Equal(1, Inventory.GetItem("Stick").amount);
            Assert.Null(GameObject.Find("FallenStick"));

            // A plucked bush gives nothing more until it regrows (when none is left in the pack).
            Warp("DreamTeaBushSpot");
            GameHost.Run("/key E", "/key E");
            Assert.Equal(1, Inventory.GetItem("BlueDreamTea").amount);
            var ripe = GameObject.Find("DreamTeaBush").transform.Find("Ripe").gameObject;
            Assert.False(ripe.activeSelf);
            GameHost.Console("ClearInventory");
            GameHost.Run("/wait 1");
            Assert.True(ripe.activeSelf);

            // E lifts the crate, walking carries it and a click throws it forward, where it comes to rest on the ground.
            Warp("CrateSpot");
            GameHost.Run("/key E");
            Assert.True(EsInput.Lifting);
            var crate = GameObject.Find("Crate").GetComponent<Rigidbody>();
            GameHost.Run("/key R");
            var carried = crate.position.z;
            GameHost.Run("/click", "/key R");
            Assert.False(EsInput.Lifting);
            Assert.True(crate.useGravity);
            Assert.True(crate.position.z < carried - 0.5f);
            Assert.Equal(61f, crate.GetComponent<Collider>().bounds.min.y, 2);
            Assert.Equal(Vector3.zero, crate.velocity);

            // Sitting inspires once per seat.
            Warp("SeatSpot");
            GameHost.Run("/key LeftControl", "/wait 2");
            Assert.True(SmoothMouseLook.Sitting);
            Assert.False(Player.motor.canControl);
            Assert.Equal(0.2f, Inspiration.InspirationLevel, 3);
            GameHost.Run("/key LeftControl", "/key LeftControl", "/wait 2", "/key LeftControl");
            Assert.Equal(0.2f, Inspiration.InspirationLevel, 3);
            Assert.True(Player.motor.canControl);
        }

        [Fact]
        public void JumpRunFlyAndNoClip()
        {
            GameHost.NewGame("Ada");
            // Every press jumps, also one before a frame without a physics step (one frame in six has none at 60 frames
            // a second): each press here falls one frame later in that cycle than the last.
            for (int i = 0; i < 6; i++)
            {
                Program.HandleLine("/key Space");
                Program.RunSeconds(0.3f);
                Assert.True(Player.position.y > 62.3f);
                Program.RunSeconds(1f);
                Assert.Equal(62f, Player.position.y, 1);
            }

            // Caps lock runs: autorun then reaches the running speed.
            GameHost.Run("/key CapsLock", "/key R");
            Assert.Equal(4.8f, Player.motor.movement.velocity.magnitude, 1);
            GameHost.Run("/key R", "/key CapsLock", "/key R");
            Assert.Equal(3.3f, Player.motor.movement.velocity.magnitude, 1);
            GameHost.Run("/key W");
            Assert.Equal(0f, Player.motor.movement.velocity.magnitude, 1);

            // The pad's left stick walks the way the player faces, and moving it cancels autorun.
            var z = Player.position.z;
            InControl.InputManager.ActiveDevice.StandInSet(InControl.InputControlType.LeftStickY, 1f);
            GameHost.Run("/wait 0");
            InControl.InputManager.ActiveDevice.StandInSet(InControl.InputControlType.LeftStickY, 0f);
            Assert.True(EsInput.Xmode);
            Assert.InRange(z - Player.position.z, 2.8f, 3.4f);

            GameHost.Console("Fly yes");
            Assert.Null(Player.motor.GetComponent<EsFlyMotor>());
            GameHost.Console("Fly 1", "NoClip 1");
            Assert.True(EsInput.FlyMode);
            Assert.NotNull(Player.motor.GetComponent<EsFlyMotor>());
            Assert.Equal(LayerMask.NameToLayer("Roads"), Player.motor.gameObject.layer);
            GameHost.Console("Fly 0", "NoClip 0");
            Assert.False(EsInput.FlyMode);
            Assert.Null(Player.motor.GetComponent<EsFlyMotor>());
            Assert.Equal(LayerMask.NameToLayer("Player"), Player.motor.gameObject.layer);
        }

        [Fact]
        public void DreamTeaDreamsAndFallingWakesWithInspiration()
        {
            GameHost.NewGame("Ada");
            Warp("DreamTeaBushSpot");
            var home = Player.position;
            GameHost.Run("/key E", "/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-BlueDreamTea");
            Assert.Equal(0, Inventory.GetItem("BlueDreamTea").amount);
            Assert.True(Tokens.GetBool("is_dreaming"));

            GameHost.Run("/wait 9");
            Assert.True(BlueDreamTea.isInWorld);
            Assert.Equal(1400f, Player.position.x, 0);
            Assert.Null(GameObject.Find("PlayerWorld"));

            // Off the island's edge and 80 units down the dream ends.
            GameHost.Run("/key R", "/key R", "/wait 12");
            Assert.False(BlueDreamTea.isInWorld);
            Assert.Equal(home.x, Player.position.x, 0);
            Assert.Equal(home.z, Player.position.z, 0);
            Assert.NotNull(GameObject.Find("PlayerWorld"));
            GameHost.Run("/wait 10");
            Assert.False(Tokens.GetBool("is_dreaming"));
            Assert.Equal(0.75f, Inspiration.InspirationLevel, 3);
            // The dream switched the rafts off and on again; a boarded raft is still the mounted one.
            Warp("RaftSpot");
            GameHost.Run("/click InspirationTutorialClose", "/key E");
            Assert.Same(GameObject.Find("Raft").GetComponent<Raft>(), Raft.GetPlayerMountedRaft());
        }

        [Fact]
        public void SilverDreamTeaDropsThePlayerOnItsIslandAndFallingWakes()
        {
            GameHost.NewGame("Ada");
            Warp("SilverTeaBushSpot");
            var home = Player.position;
            float gravity = Player.motor.movement.gravity;
            GameHost.Run("/key E", "/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-SilverDreamTea", "/wait 9");
            Assert.True(SilverDreamTea.isInWorld);
            Assert.Equal(1600f, Player.position.x, 0);
            Assert.Equal(402f, Player.position.y, 0);
            Assert.Equal(15f, Player.motor.movement.gravity);

            GameHost.Run("/key R", "/key R", "/wait 12");
            Assert.False(SilverDreamTea.isInWorld);
            Assert.Null(GameObject.Find("SilverDreamTea(Clone)"));
            Assert.Equal(home.x, Player.position.x, 0);
            Assert.Equal(home.z, Player.position.z, 0);
            Assert.Equal(gravity, Player.motor.movement.gravity);
            GameHost.Run("/wait 10");
            Assert.False(Tokens.GetBool("is_dreaming"));
        }

        [Fact]
        public void TheNightsColdSendsThePlayerToTheInn()
        {
            GameHost.NewGame("Ada");
            var cold = Player.instance.GetComponent<Cold>();
            // Sleeping to midnight ends behind the loading screen, which waits for a click.
            GameHost.Console("SetTime 0");
            GameHost.Run("/wait 11", "/click", "/wait 4");
            Assert.InRange(cold.Coldness, 0.1f, 0.9f);
            GameHost.Run("/wait 8");
            Assert.Equal(Localization.GetTranslation("cold_death"), DialogueInterpreter.instance.ThinkText.text);
            GameHost.Run("/wait 5");
            Assert.Equal(new Vector3(1088f, 62f, 1590f), Player.position);
        }

        [Fact]
        public void ACoatOrAFireKeepsTheNightWarm()
        {
            GameHost.NewGame("Ada");
            var cold = Player.instance.GetComponent<Cold>();
            GameHost.Console("GiveItem Coat", "SetTime 0");
            GameHost.Run("/wait 11", "/click", "/wait 4");
            Assert.Equal(0f, cold.Coldness);
            Warp("CampfireSpot");
            GameHost.Console("DropItem Coat");
            GameHost.Run("/wait 3");
            Assert.Equal(0f, cold.Coldness);
            Warp("FallenStickSpot");
            GameHost.Run("/wait 3");
            Assert.True(cold.Coldness > 0.2f);
        }

        [Fact]
        public void TheEndingDoorLeavesForANewStart()
        {
            GameHost.NewGame("Ada");
            Warp("EndingDoorSpot");
            GameHost.Run("/key E");
            Assert.True(GameObject.Find("Choice 0").activeInHierarchy);
            GameHost.Run("/click Choice 0", "/wait 2");
            Assert.True(EsInput.PlayerLock);
            GameHost.Run("/wait 4");
            Assert.True(GameManager.isMainMenuOpen);
        }

        [Fact]
        public void TheEndingWaitsForAllFourMotherPaintings()
        {
            GameHost.NewGame("Ada");
            // Hanging a mother painting sets its token and asks the ending (PaintingManager).
            foreach (var spot in new[] { "Mom Great Tree", "Mom Tiffmoor", "Mom Mountain" })
                Tokens.SetBool(spot + "_fulfilled", true);
            Ending.OnFulfilledMothersPainting();
            Assert.Null(QuestLog.GetQuest("EndingQuestTitle"));
            var messenger = Object.FindObjectOfType<Ending>().Messenger;
            GameHost.Console("InvokeEsEvent Ending.CallMessengerNava");
            Assert.False(messenger.activeSelf);
            Tokens.SetBool("Mom Top Floor_fulfilled", true);
            Ending.OnFulfilledMothersPainting();
            Assert.NotNull(QuestLog.GetQuest("EndingQuestTitle"));

            // The messenger runs from his spawn to the player; his message sends him off, and out of sight he is gone.
            GameHost.Console("InvokeEsEvent Ending.CallMessengerNava");
            Assert.True(messenger.activeSelf);
            Assert.True(messenger.GetComponent<NpcMotor>().Running);
            GameHost.Run("/wait 8");
            Assert.Equal(Localization.GetTranslation("messenger_message"), GameManager.instance.guiDia.SpeakText.text);
            GameHost.Run("/click", "/wait 1");
            Assert.Equal("Messenger Leave", messenger.GetComponent<NpcMotor>().GetSchedule());
            GameHost.Run("/wait 30");
            Assert.False(messenger.activeSelf);

            GameHost.Console("InvokeEsEvent Ending.StartEnding");
            Assert.True(EsInput.SaveLock);
            GameHost.Run("/wait 6");
            Assert.Equal("ShipSpawn", Player.t.parent.name);
            Assert.False(Player.motor.enabled);
        }

        [Fact]
        public void TheLuteKnowsClarasSong()
        {
            GameHost.NewGame("Ada");
            Steamworks.SteamUserStats.ResetAllStats(true);
            Warp("LuteSpot");
            GameHost.Run("/key E", "/wait 1");
            Assert.True(EsInput.isPlayingInstrument);
            // One wrong note in the nine is no song.
            GameHost.Run("/key W", "/key UpArrow", "/key W", "/key S", "/key D", "/key W", "/key D", "/key A", "/key D");
            Steamworks.SteamUserStats.GetAchievement("ClarasSong", out bool song);
            Assert.False(song);
            GameHost.Run("/key W", "/key UpArrow", "/key W", "/key S", "/key D", "/key W", "/key D", "/key A", "/key S");
            Steamworks.SteamUserStats.GetAchievement("ClarasSong", out song);
            Assert.True(song);
            GameHost.Run("/key Escape", "/wait 2");
            Assert.False(EsInput.isPlayingInstrument);
            Assert.False(EsInput.PlayerLock);
        }

        [Fact]
        public void TheSunlitMirrorIsLitByDayOnly()
        {
            GameHost.NewGame("Ada");
            Assert.True(Tokens.GetBool("light_puzzle_lit"));
            GameHost.Console("SetTime 0.9");
            GameHost.Run("/wait 11", "/click", "/wait 1");
            Assert.Equal(0.9f, TimeCycler.DayTime, 2);
            Assert.False(Tokens.GetBool("light_puzzle_lit"));
        }

        [Fact]
        public void TheBicycleMountsRidesAndDismounts()
        {
            GameHost.NewGame("Ada");
            Warp("BicycleSpot");
            GameHost.Run("/key E", "/click MountBike", "/wait 2");
            Assert.True(Player.motor.OnBicycle);
            Assert.Equal(GameObject.Find("Bicycle").transform.position.x, Player.position.x, 1);
            // Mounting puts the player's middle at the bike's, half into the ground: the controller is pushed back onto it.
            Assert.Equal(62f, Player.position.y, 1);
            GameHost.Run("/key R", "/wait 1");
            Assert.True(Player.motor.movement.velocity.magnitude > 3.3f);
            GameHost.Run("/key R", "/key E");
            Assert.False(Player.motor.OnBicycle);
            Assert.True(InteractHandler.instance.enabled);
            Assert.Equal(62f, Player.position.y, 1);
        }

        [Fact]
        public void RaftZiplineAndBalloonMountAndDismountAndTheBeadsStir()
        {
            GameHost.NewGame("Ada");
            // E boards the raft at the river's edge, autorun pushes it out, E leaves it at its dismount point.
            Warp("RaftSpot");
            var raft = GameObject.Find("Raft").transform;
            GameHost.Run("/key E");
            Assert.True(EsInput.Mounted);
            Assert.Equal(raft, Player.t.parent);
            GameHost.Run("/key R", "/wait 1", "/key R");
            var z = raft.position.z;
            Assert.True(z < 1637f);
            GameHost.Run("/key E");
            Assert.False(EsInput.Mounted);
            Assert.Null(Player.t.parent);
            Assert.True(Player.motor.enabled);
            Assert.Equal(z + 2.5f, Player.position.z, 0);

            // E hooks onto the zipline, which carries the player to the wire's end and lets go.
            Warp("ZipLineSpot");
            GameHost.Run("/key E");
            Assert.True(ZipLine.Ziplining);
            Assert.False(Player.motor.enabled);
            GameHost.Run("/wait 7");
            Assert.False(ZipLine.Ziplining);
            Assert.True(Player.motor.enabled);
            Assert.Equal(1612f, Player.position.z, 0);

            // The balloon cannot be boarded before the pilot's takeoff arms it; its flight lands it with the player.
            Warp("AirBalloonSpot");
            GameHost.Run("/key E");
            Assert.False(EsInput.Mounted);
            GameHost.Console("InvokeEsEvent PilotQuest.PrepareForJoyTakeoff", "InvokeEsEvent PilotQuest.JoyTakeoff");
            float smoothing = Player.mouseLook.smoothing;
            GameHost.Run("/key E", "/wait 3");
            Assert.True(EsInput.Mounted);
            Assert.Equal("MountPoint", Player.t.parent.name);
            Assert.True(Player.position.y > 70f);
            GameHost.Run("/wait 20");
            Assert.False(EsInput.Mounted);
            Assert.Null(Player.t.parent);
            Assert.True(Player.motor.enabled);
            Assert.Equal(62f, Player.position.y, 0);
            Assert.Equal(smoothing, Player.mouseLook.smoothing, 3);
            Assert.Equal(1.2f, Inspiration.InspirationLevel, 3);
            Assert.Equal(Localization.GetTranslation("pilot_mountain"), GameManager.instance.guiDia.SpeakText.text);
            // The return flight lands the pilot back on his day, with the news of the flight.
            GameHost.Run("/click");
            GameHost.Console("InvokeEsEvent PilotQuest.JoyReturn");
            Assert.True(EsInput.SaveLock);
            GameHost.Run("/wait 23");
            Assert.Equal(Localization.GetTranslation("pilot_returned"), GameManager.instance.guiDia.SpeakText.text);
            GameHost.Run("/click", "/wait 1");
            Assert.Equal("Pilot Regular", NpcMotor.GetNpc("Pilot").GetSchedule());
            Assert.Contains("NewsAircraft", ShadianPost.NewsQueue);

            // E sits at the bead bowl; no key leaves while the camera moves in; the held mouse pulls every bead
            // toward the point under the pointer; then any key leaves.
            Warp("BeadBowlSpot");
            var bowl = GameObject.Find("BeadBowl").GetComponent<BeadBowl>();
            var beads = bowl.GetComponentsInChildren<Rigidbody>();
            var start = System.Array.ConvertAll(beads, b => b.position);
            Assert.Equal(16, beads.Length);
            GameHost.Run("/key E", "/key B");
            Assert.True(EsInput.PlayerLock);
            Assert.True(Vector3.Distance(bowl.PlayCam.position, Player.camTrans.position) < 0.01f);
            GameHost.Run("/hold 1");
            Assert.True(bowl.BowlPhys.Raycast(Player.cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 4f));
            for (int i = 0; i < beads.Length; i++)
                Assert.True(Vector3.Dot(beads[i].velocity, hit.point - start[i]) > 0f);
            Assert.True(bowl.AudioSource1.volume > 0f);
            GameHost.Run("/key B", "/wait 1");
            Assert.False(EsInput.PlayerLock);
            Assert.True(Player.camTrans.localPosition.magnitude < 0.01f);
            Assert.True(Tokens.GetBool("HasPlayedBeads"));
        }
    }
}
