/*
 * End-to-end tests of painting, commissions, the mother's memory paintings, building tents, flyers
 * and vehicles, and fast travel. Each test starts a new game with GameHost.NewGame, grants items
 * and tokens through GameHost.Console commands, and drives input with GameHost.Run scripts of
 * keys, clicks, drags, looks and waits. It then asserts on static game state such as Inventory,
 * PaintingManager, Tokens, EsInput flags and Player. Steps within a test depend on their order:
 * tests that hand a painting in press F5 first, and later assertions rely on the items spent
 * earlier. One test skips input and calls commission matching directly on hand-built Painting
 * objects.
 */
using System.Linq;
using Quarirex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PaintingTests
    {
        /// <summary>A new game with canvases and inspiration, the inspiration tutorial closed.</summary>
        static void Painter(params string[] console)
        {
            GameHost.NewGame();
            // Extra commands run after the base grant, so callers can add more. For example, the
            // commission test passes another canvas and inspiration to reach three of each for its
            // two paintings.
            GameHost.Console(new[] { "GiveItem Canvas 2", "AddInspiration 2" }.Concat(console).ToArray());
            // The wait lets the inspiration tutorial appear before the click closes it.
            GameHost.Run("/wait 8", "/click InspirationTutorialClose");
        }

        [Fact]
        public void PaintingTheChickenYardLeavesATaggedJpgOnTheEasel()
        {
            Painter("WarpToGameObject ChickenYard");
            // P opens the canvas menu, the click picks a canvas, E paints, and the wait lets the
            // painting finish.
            GameHost.Run("/key P", "/click", "/key E", "/wait 8");
            var fresh = Object.FindObjectOfType<FreshPainting>();
            Assert.NotNull(fresh);
            var p = fresh.painting;
            // The wide frame here yields a width of 1000, and the tall frame in the next test
            // yields a height of 1000.
            Assert.Equal(1000f, p.width);
            Assert.Equal(496f, p.height);
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, p.Image.Take(2));
            Assert.Equal(new[] { "chicken_yard" }, p.PaintingPlaces);
            Assert.Equal(new[] { "chicken" }, p.PaintingObjects);
            // Painting took one of the two canvases and one of the two inspiration, compared to
            // three decimals.
            Assert.Equal(1, Inventory.GetItem("Canvas").amount);
            Assert.Equal(1f, Inspiration.InspirationLevel, 3);
            // A save gathers it; the menu then shows it beside the blank canvas.
            GameHost.Run("/key F5", "/wait 2", "/key P");
            // Assert.Same requires the gathered painting to be the very object on the easel.
            Assert.Same(p, PaintingManager.Paintings.Single());
            Assert.Equal(2, Object.FindObjectsOfType<CanvasSelectGlow>().Length);
        }

        [Fact]
        public void NoInspirationOrNoCanvasRefusesAndATallFrameGivesATallPainting()
        {
            GameHost.NewGame();
            GameHost.Run("/key P");
            // With no canvas, P opens no menu and a modal explains why.
            Assert.False(EsInput.PaintingMenuToggle);
            Assert.Equal("Nothing to Paint On", DialogueInterpreter.instance.ModalTitle.text);
            GameHost.Run("/click ModalCancel");
            GameHost.Console("GiveItem Canvas 1");
            // One canvas but no inspiration: paint mode is refused, and the canvas is neither
            // spent nor turned into a painting.
            GameHost.Run("/key P", "/click", "/key E", "/wait 1");
            Assert.False(EsInput.PaintMode);
            Assert.Equal("Not Enough Inspiration", DialogueInterpreter.instance.ModalTitle.text);
            Assert.Equal(1, Inventory.GetItem("Canvas").amount);
            Assert.Null(Object.FindObjectOfType<FreshPainting>());

            GameHost.Run("/click ModalCancel");
            GameHost.Console("AddInspiration 1");
            // Adding inspiration brings back the tutorial, which has to be closed before painting.
            GameHost.Run("/wait 8", "/click InspirationTutorialClose", "/key P", "/click");
            // A mouse drag up and to the left: the frame stops at its minimum width and the screen's height.
            GameHost.Run("/drag -100 100");
            // 431 is the frame's minimum width, and 1080 is the screen height.
            Assert.Equal((431, 1080), (PaintingManager.frameWidth, PaintingManager.frameHeight));
            GameHost.Run("/key E", "/wait 8");
            var p = Object.FindObjectOfType<FreshPainting>().painting;
            // The frame's 431/1080 ratio scaled to a height of 1000 gives about 399.07, so the
            // width is 399.
            Assert.Equal((399f, 1000f), (p.width, p.height));
        }

        [Fact]
        public void AMatchingPaintingCompletesTheCommissionAndHangsAndAnotherIsRefused()
        {
            Painter("GiveItem Canvas 1", "AddInspiration 1", "WarpToGameObject ArtShop");
            // E at the shop opens the commission board, and the first button accepts the chicken
            // commission.
            GameHost.Run("/key E", "/click CommissionButton0", "/click CloseCommissions", "/click ModalCancel");
            var chicken = PaintingCommissions.GetCommission("chicken");
            Assert.Equal(PaintingCommissions.CommissionState.Accepted, chicken.state);
            Assert.True(Tokens.GetBool("has_commissions"));

            // A painting without a chicken: the dealer does not take it.
            GameHost.Console("WarpToGameObject Campsite");
            // F5 is pressed so the campsite painting is among PaintingManager.Paintings when the
            // dealer is visited.
            GameHost.Run("/key P", "/click", "/key E", "/wait 8", "/key F5", "/wait 2");
            GameHost.Console("WarpToGameObject ArtCounter");
            GameHost.Run("/key E");
            Assert.True(EsInput.ConvoMode);
            // With no qualifying painting the hand-in choice, Choice 0, is missing, and only the
            // goodbye choice is left.
            Assert.Null(GameObject.Find("Choice 0"));
            // Her name tag and choice read from the localization table.
            Assert.Equal("Art Dealer", GameManager.instance.guiDia.NameTagText.text);
            Assert.Equal("Not yet. Goodbye.", Object.FindObjectOfType<ChoiceList.Choice>().label);
            GameHost.Run("/click Choice 1", "/wait 2");

            GameHost.Console("WarpToGameObject ChickenYard");
            GameHost.Run("/key P", "/click", "/key E", "/wait 8", "/key F5", "/wait 2");
            GameHost.Console("WarpToGameObject ArtCounter");
            // Choice 0 opens the commissions, the button picks the chicken one, and the click
            // selects the chicken painting.
            GameHost.Run("/key E", "/click Choice 0", "/wait 1", "/click CommissionButton0", "/wait 1", "/click", "/wait 2");
            Assert.Equal(PaintingCommissions.CommissionState.TurnedIn, chicken.state);
            // Turning the painting in gives Glowstones, 15 in all.
            Assert.Equal(15, Inventory.GetItem("Glowstones").amount);
            var given = PaintingManager.Paintings.Single(p => p.wasGiven);
            Assert.Equal(new[] { "chicken" }, given.PaintingObjects);
            // The given painting hangs under HangSpot-chicken, and the bare wall object in the
            // shop is switched off.
            Assert.Equal("chicken", given.HangSpot);
            Assert.Equal(1, GameObject.Find("HangSpot-chicken").transform.childCount);
            Assert.False(GameObject.Find("ArtShop").transform.Find("ChickenWallBare").gameObject.activeSelf);
        }

        [Fact]
        public void APaintingOfferedAtAMemoryButtonFulfilsItAndTheFourthCompletesMothersWish()
        {
            Painter("WarpToGameObject TopFloor");
            // Three memories are marked fulfilled up front, so the top floor one is the fourth.
            foreach (var memory in new[] { "Mom Great Tree", "Mom Tiffmoor", "Mom Mountain" })
                Tokens.SetBool(memory + "_fulfilled", true);
            GameHost.Run("/key P", "/click", "/key E", "/wait 8", "/key F5", "/wait 2", "/key P");
            // A memory with no painting for it takes no click.
            GameHost.Run("/click Mom Tiffmoor");
            // The menu is still open, which shows the Tiffmoor click was ignored.
            Assert.True(EsInput.PickCanvasToggle);
            // Clicking the memory and then the painting offers it there.
            GameHost.Run("/click Mom Top Floor", "/click", "/wait 2");
            var given = PaintingManager.Paintings.Single(p => p.wasGiven);
            Assert.Equal("Mom Top Floor", given.HangSpot);
            Assert.True(Tokens.GetBool("Mom Top Floor_fulfilled"));
            Assert.True(QuestLog.Quests.Single(q => q.Title == "MomsQuestTitle").isDone);
        }

        [Fact]
        public void CommissionsCheckObjectsPlacesTimeAndAspect()
        {
            GameHost.NewGame();
            // Initialize loads the commission table that GetCommission reads.
            PaintingCommissions.instance.Initialize();
            // This commission is built locally with AspectRatioFrom 1, so it needs width over
            // height of at least 1.
            var wide = new PaintingCommissions.Commission("wide", 1) { PaintingObjects = new[] { "tower" }, AspectRatioFrom = 1f };
            void Check(string commission, string objects, string places, float time, float w, float h, bool meets)
            {
                // "wide" is not in the table, so it is taken from the local variable.
                var c = commission == "wide" ? wide : PaintingCommissions.GetCommission(commission);
                // Forcing Accepted means each case depends only on the painting.
                c.state = PaintingCommissions.CommissionState.Accepted;
                var p = new Painting { PaintingObjects = objects.Split(' ', System.StringSplitOptions.RemoveEmptyEntries),
                    PaintingPlaces = places.Split(' ', System.StringSplitOptions.RemoveEmptyEntries), Time = time, width = w, height = h };
                Assert.Equal(meets, c.GetQualifyingPaintings(p).Contains(p));
                // GetFirstCommissionThatQualifies is skipped for "wide" because that commission is
                // not in the table.
                if (c != wide) Assert.Equal(meets ? c : null, PaintingCommissions.GetFirstCommissionThatQualifies(p));
                // Once a painting is marked given, it no longer qualifies for any commission.
                p.wasGiven = true;
                Assert.Empty(c.GetQualifyingPaintings(p));
            }
            // Extra objects such as the tower don't prevent the chicken commission from matching.
            Check("chicken", "chicken tower", "", 0.5f, 600f, 400f, true);
            Check("chicken", "tower", "", 0.5f, 600f, 400f, false);
            // All of the objects and places, within the time window.
            Check("mudwillow", "Moon", "below_stone_eye", 0.5f, 600f, 400f, true);
            // A time of 0.6 falls outside mudwillow's window, though 0.5 is inside.
            Check("mudwillow", "Moon", "below_stone_eye", 0.6f, 600f, 400f, false);
            // Leaving out the place fails, since every listed place is required.
            Check("mudwillow", "Moon", "", 0.5f, 600f, 400f, false);
            // Any one of them.
            Check("beach", "", "beach", 0.5f, 600f, 400f, true);
            Check("beach", "", "", 0.5f, 600f, 400f, false);
            // Width over height.
            Check("wide", "tower", "", 0.5f, 300f, 600f, false);
            Check("wide", "tower", "", 0.5f, 600f, 300f, true);
        }

        [Fact]
        public void ATentFromTheInventoryIsPlacedRegisteredRebuiltOnLoadAndPackedUp()
        {
            GameHost.NewGame();
            GameHost.Console("GiveItem Tent 2", "GiveItem Stick 6", "WarpToGameObject Campsite");
            // Tab opens the radial inventory, and picking the tent on the everything tab enters
            // construction mode.
            GameHost.Run("/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-Tent", "/wait 1");
            Assert.True(Player.construction.ConstructionMode);
            Assert.True(Player.construction.CanPlace);
            GameHost.Run("/click", "/wait 1");
            var tent = GameObject.Find("Tent-0");
            Assert.NotNull(tent.GetComponent<Tent>());
            Assert.Equal(62.3f, tent.transform.position.y, 2);
            // Placing the tent spent one of the two tents and none of the six sticks.
            Assert.Equal(1, Inventory.GetItem("Tent").amount);
            Assert.Equal(6, Inventory.GetItem("Stick").amount);
            // The registry records the placed construction by its prefab name.
            Assert.Equal("Tent", ConstructionsRegistry.Registry.Single().prefabName);

            // F5 saves, F6 loads, and the wait covers the reload.
            GameHost.Run("/key F5", "/wait 2", "/key F6", "/wait 14");
            var rebuilt = GameObject.Find("Tent-0");
            Assert.NotNull(rebuilt);
            // A different instance at the same position shows the tent was rebuilt from the save,
            // not kept.
            Assert.NotEqual(tent.GetInstanceID(), rebuilt.GetInstanceID());
            Assert.Equal(tent.transform.position, rebuilt.transform.position);
            // Past the loading screen and walked up to (R, R), its menu packs it up.
            GameHost.Run("/click", "/key R", "/key R", "/key E", "/click PackTent", "/wait 1");
            Assert.Null(GameObject.Find("Tent-0"));
            // Packing the tent up returns it to the inventory.
            Assert.Equal(2, Inventory.GetItem("Tent").amount);

            // Inside the shrine garden's no-build zone the preview refuses and a click cancels.
            GameHost.Console("WarpToGameObject ShrineGarden");
            GameHost.Run("/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-Tent", "/wait 1");
            Assert.False(Player.construction.CanPlace);
            GameHost.Run("/click", "/wait 1");
            // The click cancels construction mode without spending a tent or registering anything.
            Assert.False(Player.construction.ConstructionMode);
            Assert.Equal(2, Inventory.GetItem("Tent").amount);
            Assert.Empty(ConstructionsRegistry.Registry);

            // A cliff face is too steep for a tent, and a wall that a flyer is pinned to.
            GameHost.Console("GiveItem AirBalloonFlyer 1", "WarpToGameObject CliffFace");
            GameHost.Run("/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-Tent", "/wait 1");
            Assert.False(Player.construction.CanPlace);
            // The click cancels the tent preview, and the flyer is then picked from the book tab.
            GameHost.Run("/click", "/key Tab", "/click RadialInventory", "/click Tab-book", "/click Item-AirBalloonFlyer", "/wait 1");
            Assert.True(Player.construction.CanPlace);
            GameHost.Run("/click", "/wait 1");
            Assert.Equal(0, Inventory.GetItem("AirBalloonFlyer").amount);
            Assert.Single(ConstructionsRegistry.Registry);
            // The flyer records where it was placed as CliffFace.
            Assert.Equal("CliffFace", AirBalloonFlyer.Placement);
        }

        [Fact]
        public void ABicycleFirePitAndRaftThePlayerBuildsAreRiddenWarmAndBoarded()
        {
            GameHost.NewGame();
            GameHost.Console("GiveItem Bicycle 1", "GiveItem Raft 1", "GiveItem Stick 4", "GiveSchematic FirePit", "WarpToGameObject Campsite");
            // Built on the terrace, walked up to (R, R) and mounted from its menu.
            GameHost.Run("/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-Bicycle", "/click", "/wait 1");
            GameHost.Run("/key R", "/key R", "/key E", "/click MountBike", "/wait 2");
            Assert.True(Player.motor.OnBicycle);
            Assert.StartsWith("Bicycle-", Object.FindObjectOfType<Bicycle>().name);
            // A second E press dismounts.
            GameHost.Run("/key E");
            Assert.False(Player.motor.OnBicycle);

            // The schematic takes its sticks once the pit is placed; standing by it warms.
            GameHost.Console("WarpToGameObject Campsite");
            // Schematic3 is the fire pit schematic; after it is placed, the two R presses walk up
            // to it.
            GameHost.Run("/key Tab", "/click RadialInventory", "/click Schematic3", "/click", "/wait 1", "/key R", "/key R");
            // The fire pit consumed all four sticks.
            Assert.Equal(0, Inventory.GetItem("Stick").amount);
            Assert.StartsWith("FirePit-", Cold.NearbyHeatSources.Single().name);

            // A raft built on the river (looking down, then up at it) is boarded with E.
            GameHost.Console("WarpToGameObject River");
            // Looking down aims the preview at the water.
            GameHost.Run("/look 0 -10", "/key Tab", "/click RadialInventory", "/click Tab-everything", "/click Item-Raft", "/click", "/wait 1");
            GameHost.Run("/look 0 8", "/key E");
            Assert.True(EsInput.Mounted);
            // Boarding parents the player to the raft.
            Assert.StartsWith("Raft-", Player.t.parent.name);
        }

        [Fact]
        public void FastTravelCostsATeaMovesThePlayerAndTakesTime()
        {
            GameHost.NewGame();
            GameHost.Run("/key M");
            // Without the map token, M shows no custom UI.
            Assert.Null(DialogueInterpreter.instance.CustomUiInstance);
            GameHost.Console("SetBoolToken has_map true", "SetBoolToken DiscoveredLyndow true");
            GameHost.Run("/key M");
            Assert.True(GameObject.Find("POI-Lyndow").activeInHierarchy);
            // Only discovered points of interest appear on the map.
            Assert.Null(GameObject.Find("POI-Tiffmoor"));
            // Without a tea the point of interest offers nothing.
            GameHost.Run("/click POI-Lyndow");
            Assert.Null(GameObject.Find("FastTravelConfirm"));
            GameHost.Run("/key M");
            GameHost.Console("GiveItem MountainwortTea 1");
            // The day count is recorded so the time taken by travel can be measured.
            float days = TimeCycler.GameDaysPlayed;
            GameHost.Run("/key M", "/click POI-Lyndow", "/click FastTravelConfirm", "/wait 3");
            // The travel spot is at x 1300 and z 1700.
            Assert.Equal(new Vector3(1300f, 61f, 1700f).x, Player.position.x, 1);
            Assert.Equal(1700f, Player.position.z, 1);
            // Fast travel spent the only tea and added 0.1 game days.
            Assert.Equal(0, Inventory.GetItem("MountainwortTea").amount);
            Assert.Equal(days + 0.1f, TimeCycler.GameDaysPlayed, 3);
            // Past the loading screen the player stands on the ground, though the spot lies on its top.
            GameHost.Run("/wait 6", "/click", "/wait 2");
            Assert.True(Player.motor.enabled);
            // The player lands at y 62, below the spot's 61 plus the controller's height.
            Assert.Equal(62f, Player.position.y, 1);
        }

        [Fact]
        public void AtNightWithoutACoatFastTravelRefuses()
        {
            GameHost.NewGame();
            GameHost.Console("SetBoolToken has_map true", "SetBoolToken DiscoveredTiffmoor true", "GiveItem MountainwortTea 1", "SetTime 0.9");
            // The wait lets the SetTime jump to 0.9 take effect.
            GameHost.Run("/wait 8");
            var start = Player.position;
            Assert.Equal(0.9f, TimeCycler.DayTime, 1);
            GameHost.Run("/key M", "/click POI-Tiffmoor", "/click FastTravelConfirm", "/wait 3");
            // The refused travel leaves the player in place with the tea kept.
            Assert.Equal(start.x, Player.position.x, 1);
            Assert.Equal(1, Inventory.GetItem("MountainwortTea").amount);
            GameHost.Console("GiveItem Coat 1");
            GameHost.Run("/key M", "/click POI-Tiffmoor", "/click FastTravelConfirm", "/wait 3");
            // With a coat the same travel goes through to x 900 and spends the tea.
            Assert.Equal(900f, Player.position.x, 1);
            Assert.Equal(0, Inventory.GetItem("MountainwortTea").amount);
        }
    }
}
