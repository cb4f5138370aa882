/*
 * Plays item scenarios end to end on the booted game: each test starts one through
 * GameHost.NewGame, grants items with console commands, works the UI with "/click" and "/key"
 * lines, and asserts on amounts read through Has, on objects found by name through Shows and on
 * static game state. Game time moves only through GameHost.Run, one second after each line, and
 * Program.RunSeconds, so the order and waits of each scenario are part of what it checks. The
 * assembly attribute in EngineTests turns off parallel runs, so tests sharing statics such as
 * Inventory and TeaController.ActiveTea run one at a time.
 */
using System.Linq;
using Quarirex;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ItemsTests
    {
        /// <summary>
        /// Reads the amount on the live inventory entry, so every count check sees the state left
        /// by the lines run before it.
        /// </summary>
        static int Has(string item) => Inventory.GetItem(item).amount;

        static bool Shows(string name) => GameObject.Find(name) != null;

        /// <summary>
        /// Tab, and Tab again when the first one only closed a window (a tutorial may be up); the
        /// last tab picked stays picked, so this picks "everything".
        /// </summary>
        static void OpenInventory()
        {
            GameHost.Run("/key Tab");
            if (!Shows("RadialInventory")) GameHost.Run("/key Tab");
            GameHost.Run("/click RadialInventory", "/click Tab-everything");
        }

        /// <summary>Holds the mouse button down for a while, as a player reeling in does.</summary>
        static void Hold(float seconds)
        {
            // The button stays down for the whole span, so each frame in it sees it held; the
            // extra second after release lets the game react before the caller asserts.
            Input.StandInSetMouseButton(0, true);
            Program.RunSeconds(seconds);
            Input.StandInSetMouseButton(0, false);
            Program.RunSeconds(1);
        }

        [Fact]
        public void ASchematicButtonCraftsACanvasAndRefusesWithoutTheIngredients()
        {
            GameHost.NewGame();
            // Two Boards and one Fabric: the first click must change no count, and only after a
            // second Fabric does the craft take Boards 2 to 0 and Fabric 2 to 0 for one Canvas.
            GameHost.Console("GiveItem Boards 2", "GiveItem Fabric 1", "GiveSchematic Canvas", "GiveSchematic FishingPole");
            // Compared against this start rather than zero, so Canvases a new game already holds
            // do not matter.
            int canvases = Has("Canvas");
            OpenInventory();
            GameHost.Run("/click Schematic1");
            Assert.Equal((2, 1, canvases), (Has("Boards"), Has("Fabric"), Has("Canvas")));

            GameHost.Console("GiveItem Fabric 1");
            GameHost.Run("/click Schematic1");
            Assert.Equal((0, 0, canvases + 1), (Has("Boards"), Has("Fabric"), Has("Canvas")));
            Assert.True(EsInput.InvToggle);
            // The context box keeps the clicked schematic's needs (not the easel box's Canvas).
            GameHost.Run("/click Schematic6");
            Assert.Equal(("Fishing Pole", "0/1"), (InventoryUi.instance.contextBox.title.text, InventoryUi.instance.contextBox.ingredientLabels[0].text));
        }

        [Fact]
        public void TheConsoleAndPickUpsChangeTheInventoryAndTabsFilterIt()
        {
            GameHost.NewGame();
            GameHost.Console("GiveItem Stick 2", "GiveItem SimpleTeas 1");
            OpenInventory();
            GameHost.Run("/click Tab-book");
            // Only buttons whose GameObject is active count: the book tab leaves SimpleTeas alone
            // and the material tab only Stick.
            Assert.Equal(new[] { "Item-SimpleTeas" }, InventoryUi.instance.itemList.Where(b => b.gameObject.activeSelf).Select(b => b.name));
            GameHost.Run("/click Tab-material");
            Assert.Equal(new[] { "Item-Stick" }, InventoryUi.instance.itemList.Where(b => b.gameObject.activeSelf).Select(b => b.name));
            GameHost.Run("/key Tab");

            // DropItem takes one of the two Sticks out and puts a Stick(Clone) in the world; E
            // picks it up, giving 2 again and removing the clone.
            GameHost.Console("WarpToGameObject PondFarBank", "DropItem Stick");
            Assert.Equal(1, Has("Stick"));
            Assert.True(Shows("Stick(Clone)"));
            GameHost.Run("/key E");
            Assert.Equal(2, Has("Stick"));
            Assert.False(Shows("Stick(Clone)"));

            GameHost.Console("ClearInventory");
            // Assert.All passes on an empty collection too, so this checks only that no entry left
            // holds a nonzero amount.
            Assert.All(Inventory.itemDictionary.Values, item => Assert.Equal(0, item.amount));
        }

        [Fact]
        public void TheEaselBoxCountsThePaintingsAndPaintsOnACanvas()
        {
            GameHost.NewGame();
            OpenInventory();
            Assert.Equal("0", InventoryUi.instance.PaintingButton.amount.text);
            // At 0 the button opens a modal titled "Create a Painting"; after a Canvas and two
            // inspiration the box shows 1 and the same click turns paint mode on.
            GameHost.Run("/click CanvasButton");
            Assert.Equal("Create a Painting", DialogueInterpreter.instance.ModalTitle.text);
            GameHost.Run("/click ModalCancel");
            GameHost.Console("GiveItem Canvas 1", "AddInspiration 2");
            GameHost.Run("/wait 8", "/click InspirationTutorialClose", "/click Tab-everything");
            Assert.Equal("1", InventoryUi.instance.PaintingButton.amount.text);
            GameHost.Run("/click CanvasButton");
            Assert.True(EsInput.PaintMode);
        }

        [Fact]
        public void UsingAnItemDoesWhatItsKindDoes()
        {
            GameHost.NewGame();
            GameHost.Console("GiveItem ScragTea 2", "GiveItem SimpleTeas 1", "GiveItem Tent 1", "GiveItem FishingPole 1");
            // A rod with no bait in the pack says so; with bait it asks which.
            OpenInventory();
            GameHost.Run("/click Item-FishingPole");
            Assert.True(Shows("NoBaitWindow(Clone)"));
            GameHost.Run("/click Close");
            GameHost.Console("GiveItem InkyCap 1");
            OpenInventory();
            GameHost.Run("/click Item-FishingPole");
            Assert.True(Shows("FishingBaitWindow(Clone)"));
            GameHost.Run("/click Close");

            OpenInventory();
            GameHost.Run("/click Item-SimpleTeas");
            Assert.True(Shows("SimpleTeasWindow(Clone)"));
            // SimpleTeas opens its window and stays at 1, so it is not spent, unlike ScragTea
            // below, which goes from 2 to 1 and shows its display name.
            Assert.Equal(1, Has("SimpleTeas"));
            GameHost.Run("/click Close");
            OpenInventory();
            GameHost.Run("/click Item-Tent");
            Assert.True(Player.construction.ConstructionMode);
            Assert.False(EsInput.InvToggle);

            // The menu leaves construct mode; a tea sets its effect and is drunk.
            OpenInventory();
            GameHost.Run("/click Item-ScragTea");
            Assert.Equal("ScragTea", TeaController.ActiveTea);
            Assert.Equal((1, "Scragweed Tea"), (Has("ScragTea"), InventoryUi.instance.contextBox.title.text));
        }

        [Fact]
        public void TheKettleBrewsARecipeOrAMysteryAndADrinkLastsItsTimeAndALoad()
        {
            GameHost.NewGame();
            GameHost.Console("GiveItem Mountainwort 3", "GiveItem BadWeed 2", "GiveItem Roots 1", "WarpToGameObject TeaKettleSpot");
            // Three Mountainwort brewed at the kettle make one MountainwortTea, taking the count
            // from 3 to 0.
            GameHost.Run("/key E", "/click Ingredient-Mountainwort", "/click Ingredient-Mountainwort", "/click Ingredient-Mountainwort", "/click Brew");
            Assert.Equal((0, 1), (Has("Mountainwort"), Has("MountainwortTea")));

            // Two ingredients leave the brew greyed out; the third makes a mix no recipe names.
            GameHost.Run("/click Ingredient-BadWeed", "/click Ingredient-BadWeed", "/click Brew");
            Assert.Equal(0, Has("MysteryBlend"));
            GameHost.Run("/click Ingredient-Roots", "/click Brew", "/click Close");
            // With Roots as the third ingredient the brew goes through: both BadWeed and the Roots
            // are used for one MysteryBlend.
            Assert.Equal((0, 0, 1), (Has("BadWeed"), Has("Roots"), Has("MysteryBlend")));

            var profile = Camera.main.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile;
            // The profile and its LUT are held from before the drink, so the checks below see what
            // the tea does to these same objects.
            var look = profile.userLut;
            // A tea's lens dirt ends at its own intensity and is gone once the tea clears.
            var blend = Object.FindObjectOfType<TeaController>().Teas.First(t => t.Name == "MysteryBlend");
            (blend.DirtTexture, blend.DirtIntensity) = (new Texture2D(4, 4), 0.5f);
            OpenInventory();
            GameHost.Run("/click Item-MysteryBlend", "/key Tab", "/wait 3");
            Assert.Equal("MysteryBlend", TeaController.ActiveTea);
            Assert.True(look.enabled);
            Assert.Equal(1f, look.settings.contribution);
            Assert.Equal(0.5f, profile.bloom.settings.lensDirt.intensity);
            // 180 more seconds let the tea wear off: the LUT contribution is back to 0 and the
            // dirt texture and intensity are cleared.
            GameHost.Run("/wait 180");
            Assert.Null(TeaController.ActiveTea);
            Assert.Equal(0f, look.settings.contribution);
            Assert.Null(profile.bloom.settings.lensDirt.texture);
            Assert.Equal(0f, profile.bloom.settings.lensDirt.intensity);

            GameHost.Console("GiveItem ScragTea 1");
            OpenInventory();
            GameHost.Run("/click Item-ScragTea", "/key Tab", "/key F5");
            // ActiveTea is cleared by hand after F5, so only the load after F6 and the loading
            // screen can set it again; the LUT is then read afresh from the current main camera.
            TeaController.ActiveTea = null;
            GameHost.Run("/key F6", "/wait 8", "/click", "/wait 2");
            Assert.Equal("ScragTea", TeaController.ActiveTea);
            look = Camera.main.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.userLut;
            Assert.Equal(1f, look.settings.contribution);
        }

        [Fact]
        public void IlsasShopsBuyAndSellAgainstGlowstones()
        {
            GameHost.NewGame();
            GameHost.Console("ClearInventory", "GiveItem Glowstones 12", "GiveItem Fabric 1", "GiveItem Mountainwort 1", "WarpToGameObject IlsaSpot");
            GameHost.Run("/key E", "/click", "/click Choice 0");
            Assert.True(Shows("ArtShop(Clone)"));
            GameHost.Run("/click Buy-Canvas", "/click Buy-Canvas", "/click Buy-Canvas");
            // Two Canvases cost 10, 5 each: 12 leaves 2, too few for the third click, which buys
            // nothing.
            Assert.Equal((2, 2), (Has("Canvas"), Has("Glowstones")));
            GameHost.Run("/click Close");

            GameHost.Run("/key E", "/click", "/click Choice 2", "/click Sell-Fabric", "/click Sell-Mountainwort");
            // Selling the one Fabric and one Mountainwort together raises 2 Glowstones to 5, which
            // the shop's label also shows.
            Assert.Equal((0, 0, 5), (Has("Fabric"), Has("Mountainwort"), Has("Glowstones")));
            Assert.Equal("5", GameObject.Find("OneGlowstoneShop(Clone)/Glowstones").GetComponent<UnityEngine.UI.Text>().text);
            GameHost.Run("/click Close");

            // Gear is marked up by four, and an owned rod is not sold twice, though the money would do.
            GameHost.Console("GiveItem Glowstones 95");
            GameHost.Run("/key E", "/click", "/click Choice 1", "/click Buy-FishingPole", "/click Buy-FishingPole");
            // 5 + 95 gives 100; one rod costs 44 and leaves 56, and the second click buys nothing
            // though 56 would cover it.
            Assert.Equal((1, 56), (Has("FishingPole"), Has("Glowstones")));
        }

        [Fact]
        public void ABaitedCastAtThePondCatchesTheFishThatTakesIt()
        {
            // Seeding Random with 7 fixes which fish takes the bait and when, so the states can be
            // asserted.
            Random.InitState(7);
            GameHost.NewGame();
            GameHost.Console("GiveItem FishingPole 1", "GiveItem InkyCap 2", "WarpToGameObject FishingDock");
            OpenInventory();
            GameHost.Run("/click Item-FishingPole", "/click Bait-InkyCap", "/click Cast");
            Assert.Equal(FishingComponent.FishingState.Started, Player.fishingComponent.GetState());
            // Aim and cast; the minnow swims to the bait and strikes as the second second ends.
            GameHost.Run("/click", "/click", "/click");
            Assert.Equal(FishingComponent.FishingState.Reeling, Player.fishingComponent.GetState());
            Hold(5);
            Assert.Equal(FishingComponent.FishingState.CaughtFish, Player.fishingComponent.GetState());
            // Five seconds of holding land the minnow, and the catch spends one InkyCap, 2 to 1.
            Assert.Equal((1, 1), (Has("UltramarineMinnow"), Has("InkyCap")));
            Assert.True(Shows("CaughtUltramarineMinnow(Clone)"));
        }

        [Fact]
        public void AMissASnappedLineDryGroundAndNoBaitLeftEachEndTheirWay()
        {
            Random.InitState(7);
            GameHost.NewGame();
            GameHost.Console("GiveItem FishingPole 1", "GiveItem UltramarineMinnow 1", "WarpToGameObject FishingDock");
            OpenInventory();
            GameHost.Run("/click Item-FishingPole", "/click Bait-UltramarineMinnow", "/click Cast");
            // Striking while the cast still flies is a miss: the trout was never there.
            GameHost.Run("/click", "/wait 0.6", "/click");
            Assert.True(Shows("FishGotAwayWindow(Clone)"));
            GameHost.Run("/click Close");
            Assert.Equal(FishingComponent.FishingState.Started, Player.fishingComponent.GetState());

            // The trout outlasts the line: it snaps, the bait is gone and fishing stops for want of it.
            GameHost.Run("/click", "/click", "/click");
            Assert.Equal(FishingComponent.FishingState.Reeling, Player.fishingComponent.GetState());
            // Ten seconds of holding are not enough: the line snaps, the minnow bait goes 1 to 0
            // and no trout is added.
            Hold(10);
            Assert.True(Shows("LineSnapWindow(Clone)"));
            Assert.Equal((0, 0), (Has("UltramarineMinnow"), Has("ThunderTrout")));
            GameHost.Run("/click Close");
            // With no bait left, fishing ends rather than going back to Started as it did after
            // the miss.
            Assert.False(Player.fishingComponent.IsFishing());

            GameHost.Console("GiveItem InkyCap 1", "WarpToGameObject PondFarBank");
            OpenInventory();
            GameHost.Run("/click Item-FishingPole", "/click Bait-InkyCap", "/click Cast", "/click", "/wait 1");
            Assert.True(Shows("NoWaterWindow(Clone)"));
            // From PondFarBank the cast finds no water: NoWaterWindow shows and the one InkyCap is
            // not spent.
            Assert.Equal(1, Has("InkyCap"));
        }

        [Fact]
        public void TheFoxTakesEggsInTheTrapAndTheTrapKeepsItThroughALoad()
        {
            GameHost.NewGame();
            GameHost.Console("GiveItem FooxitarEggs 1", "GiveItem InkyCap 1", "WarpToGameObject CritterTrapSpot");
            GameHost.Run("/key E");
            Assert.True(Shows("CritterTrapWindow(Clone)"));
            var trap = Object.FindObjectOfType<CritterTrap>();
            var fox = Object.FindObjectOfType<CritterMotor>();

            // Mushrooms do not draw the fox.
            GameHost.Run("/click Bait-InkyCap", "/click SetBait");
            // Setting InkyCap as bait moves it from the pack into the trap, 1 to 0; twenty seconds
            // away at the kettle do not bring the fox to a mushroom.
            Assert.Equal(("InkyCap", 0), (trap.Bait, Has("InkyCap")));
            GameHost.Console("WarpToGameObject TeaKettleSpot");
            GameHost.Run("/wait 20");
            Assert.False(fox.Trapped);

            GameHost.Console("WarpToGameObject CritterTrapSpot");
            GameHost.Run("/key E", "/click SetBait", "/click Bait-FooxitarEggs", "/click SetBait");
            // Switching to the eggs returns the InkyCap to the pack, 0 to 1, and takes the eggs, 1
            // to 0.
            Assert.Equal(("FooxitarEggs", 1, 0), (trap.Bait, Has("InkyCap"), Has("FooxitarEggs")));
            GameHost.Console("WarpToGameObject TeaKettleSpot");
            GameHost.Run("/wait 20");
            Assert.True(fox.Trapped);
            Assert.True(Tokens.GetBool("fox_been_trapped"));
            // The precision argument of 0 rounds both values to whole units, so the fox must stand
            // at the trap's x to the nearest unit.
            Assert.Equal(trap.transform.position.x, fox.transform.position.x, 0);

            GameHost.Run("/key F5", "/key F6", "/wait 8", "/click", "/wait 2");
            trap = Object.FindObjectOfType<CritterTrap>();
            // The trap is found again after the save and load; it holds no bait, yet its door
            // animator still reports Trapped until ReleaseTrap and six seconds free the fox.
            Assert.Equal("", trap.Bait);
            Assert.True(trap.Door.GetBool("Trapped"));
            trap.ReleaseTrap();
            Program.RunSeconds(6);
            Assert.False(Object.FindObjectOfType<CritterMotor>().Trapped);
            Assert.False(trap.Door.GetBool("Trapped"));
        }
    }
}
