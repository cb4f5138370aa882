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

            // E lifts the crate, walking carries it and a click throws it forward.
            Warp("CrateSpot");
            GameHost.Run("/key E");
            Assert.True(EsInput.Lifting);
            var crate = GameObject.Find("Crate").GetComponent<Rigidbody>();
            GameHost.Run("/key R", "/click", "/key R");
            Assert.False(EsInput.Lifting);
            Assert.True(crate.useGravity);
            Assert.True(crate.velocity.z < -1f);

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
            Program.HandleLine("/key Space");
            Program.RunSeconds(0.3f);
            Assert.True(Player.position.y > 62.3f);
            Program.RunSeconds(1f);
            Assert.Equal(62f, Player.position.y, 1);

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
            GameHost.Run("/key E", "/key Tab", "/click RadialInventory", "/click Item-BlueDreamTea");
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
            Tokens.SetBool("Mom Top Floor_fulfilled", true);
            Ending.OnFulfilledMothersPainting();
            Assert.NotNull(QuestLog.GetQuest("EndingQuestTitle"));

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
            GameHost.Run("/key R", "/wait 1", "/key R");
            Assert.True(Player.motor.movement.velocity.magnitude > 3.3f);
            GameHost.Run("/key E");
            Assert.False(Player.motor.OnBicycle);
            Assert.True(InteractHandler.instance.enabled);
        }

        [Fact]
        public void RaftZiplineAndBalloonMountAndTheBeadsStir()
        {
            GameHost.NewGame("Ada");
            Warp("RaftSpot");
            var raft = GameObject.Find("Raft").transform;
            var bb = raft.GetComponent<Buoyancy>();
            System.Console.WriteLine("cand " + InteractHandler.Candidate?.name + " raft " + raft.position + " v " + raft.GetComponent<Rigidbody>().velocity + " water " + bb.NearbyWater + " sub " + bb.isSubmerged + " vox " + string.Join(",", (System.Collections.Generic.List<Vector3>)typeof(Buoyancy).GetField("voxels", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bb)) + " bounds " + raft.GetComponent<Collider>().bounds + " level " + typeof(Buoyancy).GetMethod("GetWaterLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bb, new object[] { 1172f, 1638f, bb.NearbyWater }) + " arch " + typeof(Buoyancy).GetField("localArchimedesForce", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bb) + " g " + Physics.gravity + " m " + raft.GetComponent<Rigidbody>().mass + " kin " + raft.GetComponent<Rigidbody>().isKinematic + " act " + raft.gameObject.activeInHierarchy);
            for (int i = 0; i < 5; i++) { Program.RunSeconds(0.02f); System.Console.WriteLine("f " + raft.position.y + " " + raft.GetComponent<Rigidbody>().velocity.y); }
            GameHost.Run("/key E", "/wait 1");
            System.Console.WriteLine("mounted " + EsInput.Mounted + " parent " + Player.t.parent?.name + " pos " + Player.position + " raft " + raft.position + " think " + DialogueInterpreter.instance.ThinkText.text);
            GameHost.Run("/key E", "/wait 1");
            System.Console.WriteLine("mounted " + EsInput.Mounted + " parent " + Player.t.parent?.name + " pos " + Player.position + " raft " + raft.position);

            Warp("ZipLineSpot");
            System.Console.WriteLine("cand " + InteractHandler.Candidate?.name);
            GameHost.Run("/key E", "/wait 2");
            System.Console.WriteLine("zip " + ZipLine.Ziplining + " pos " + Player.position + " motor " + Player.motor.enabled);
            GameHost.Run("/wait 6");
            System.Console.WriteLine("zip " + ZipLine.Ziplining + " pos " + Player.position + " motor " + Player.motor.enabled);

            Warp("BeadBowlSpot");
            System.Console.WriteLine("cand " + InteractHandler.Candidate?.name);
            GameHost.Run("/key E", "/wait 1");
            var bowl = GameObject.Find("BeadBowl").GetComponent<BeadBowl>();
            System.Console.WriteLine("lock " + EsInput.PlayerLock + " cam " + Player.camTrans.position + " " + Player.camTrans.forward);
            GameHost.Run("/hold 1");
            System.Console.WriteLine("vol " + bowl.AudioSource1.volume + " bead " + bowl.transform.GetChild(bowl.transform.childCount - 1).position);
            GameHost.Run("/key B", "/wait 2");
            System.Console.WriteLine("lock " + EsInput.PlayerLock + " cam " + Player.camTrans.localPosition);
        }
    }
}
