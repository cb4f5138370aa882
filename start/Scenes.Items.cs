// The scene's part for items: the inventory screen's tabs and schematic slots, the radial menu,
// the tea brewing station, the shop windows, the critter trap and the fishing spot.
using System.Linq;
using System.Reflection;
using Quarirex;
using UnityEngine;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    /// <summary>
    /// What a pooled item button shows: it takes the name of the item it holds ("Item-Canvas"), so
    /// the screen lists the items and a click can name one.
    /// </summary>
    public class ItemLabel : MonoBehaviour
    {
        /// <summary>
        /// Goes in front of the held id to form the object's name: with "Item-" and a stringId of
        /// "Canvas" the button is renamed "Item-Canvas"; pooled buttons from Buttons use their own
        /// prefix plus "-", such as "Ingredient-".
        /// </summary>
        public string Prefix;

        /// <summary>
        /// Runs each frame after the Update calls, so the name follows whatever id the screen gave
        /// the button that frame; a button whose id is still null or empty keeps the name it was
        /// created with, such as "Ingredient0".
        /// </summary>
        void LateUpdate()
        {
            var id = GetComponent<MultiPurposeButton>().stringId;
            // The name is written only when it differs, so an unchanged button is not renamed
            // every frame.
            if (!string.IsNullOrEmpty(id) && name != Prefix + id) name = Prefix + id;
        }
    }

    /// <summary>
    /// A dropped item stands upright, its icon above it, as if a physics solver had toppled it onto
    /// its base; its Rigidbody brings it down to the ground.
    /// </summary>
    public class Settle : MonoBehaviour
    {
        /// <summary>
        /// Start runs before the first physics step, so the Rigidbody drops the item from an
        /// upright pose whatever rotation it was spawned with.
        /// </summary>
        void Start() { transform.rotation = Quaternion.identity; }
    }

    public static partial class Scenes
    {
        /// <summary>
        /// Finds the scene's GameManager, Sprites, Inventory, AudioManager, TeaController and
        /// FishingComponent and uses them without checking, so the scene must already hold one of
        /// each when this runs; the single interact icon from InteractIcon is shared by the
        /// pick-ups, the stations, the NPC and the trap.
        /// </summary>
        static partial void BuildItems(Transform canvas, Transform managers)
        {
            var gm = Object.FindObjectOfType<GameManager>();
            var inv = gm.inventoryUi;
            // A tab is picked by its sibling index, so the tabs sit in a box of their own.
            var tabs = Obj("Tabs", inv.transform, true).transform;
            // Each tab moves into the box in the order the Tabs array lists it, so its sibling
            // index there matches its array position; SetParent with false keeps its local layout
            // values.
            foreach (var tab in inv.Tabs)
            {
                tab.purpose = MultiPurposeButton.Purpose.InventoryTab;
                tab.transform.SetParent(tabs, false);
            }
            // Indexed by schematic slot: the slot at index i gets recipes[i], so the list needs at
            // most eight slots or the loop throws; with fewer slots the later names go unused.
            var recipes = new[] { "Twine", "Canvas", "Tent", "FirePit", "Raft", "ReedBoat", "FishingPole", "Rope" };
            for (int i = 0; i < inv.schematicList.Length; i++)
            {
                inv.schematicList[i].stringId = recipes[i];
                inv.schematicList[i].gameObject.AddComponent<Image>();
                inv.schematicList[i].gameObject.AddComponent<ColorLerpOnSelect>();
            }
            // Every item, schematic and tab button gets its own "Icon" image child, assigned to
            // its icon field.
            foreach (var b in inv.itemList.Concat(inv.schematicList).Concat(inv.Tabs))
                b.icon = Add<Image>("Icon", b.transform, true);
            foreach (var b in inv.itemList)
            {
                // Inventory item buttons are renamed "Item-" plus their id by ItemLabel; their
                // text is found among children including inactive ones.
                b.gameObject.AddComponent<ItemLabel>().Prefix = "Item-";
                b.text = b.GetComponentInChildren<Text>(true);
            }

            // The prompts' key pictures (a tutorial prompt reads its sprite's size).
            var sprites = Object.FindObjectOfType<Sprites>();
            // The set starts with the names already present, and HashSet.Add returns false for a
            // name it holds, so Where(have.Add) keeps only missing prompt names, each once; a
            // scene already holding "mouse0" gets no second one.
            var have = new System.Collections.Generic.HashSet<string>(sprites.sprites.Select(s => s.name));
            sprites.sprites = sprites.sprites.Concat(PromptSprites.Where(have.Add).Select(Blank)).ToArray();

            // Built once and cached in a static field, so every caller below gets the same icon
            // asset.
            var iconPrefab = InteractIcon();

            // The books' and letters' windows.
            var player = Object.FindObjectOfType<Inventory>();
            // Each window is built by Window and then passed through Prefab, which fills its null
            // references and turns it into an asset before the Inventory field takes it.
            player.NewsTeas = Prefab(Window("NewsTeasWindow", "The Shadian Post: teas"));
            player.NewsAircraft = Prefab(Window("NewsAircraftWindow", "The Shadian Post: aircraft"));
            player.NewsDreamTeas = Prefab(Window("NewsDreamTeasWindow", "The Shadian Post: dream teas"));
            player.NewsElixir = Prefab(Window("NewsElixirWindow", "The Shadian Post: the elixir"));
            player.NewsPotionseller = Prefab(Window("NewsPotionsellerWindow", "The Shadian Post: the potion seller"));
            player.ShippingCompanyMessage = Prefab(Window("ShippingCompanyMessageWindow", "A letter from the shipping company"));
            player.SimpleTeas = Prefab(Window("SimpleTeasWindow", "Simple Teas: three of a herb make its tea"));
            player.AncientBrews = Prefab(Window("AncientBrewsWindow", "Ancient Brews"));
            player.FishingBook = Prefab(Window("FishingBookWindow", "The Fishing Book: minnows take inky caps, trout take minnows"));

            // What a dropped item becomes: a pick-up of that name the player can take back.
            player.ItemPrefabs = Inventory.Items.Where(it => it.type == ItemType.material || it.type == ItemType.consumable).Select(it =>
            {
                // One pick-up per material or consumable item, named after the item's nameId;
                // ToArray runs the whole Select here, so the prefabs are built once instead of
                // again on every enumeration of the lazy query.
                var go = Obj(it.nameId);
                go.AddComponent<PickableItem>().item = it.nameId;
                go.AddComponent<Settle>();
                go.AddComponent<BoxCollider>();
                go.AddComponent<Rigidbody>();
                var spot = go.AddComponent<Interactive>();
                spot.IconPrefab = iconPrefab;
                // The icon floats 1.3 units above a pick-up, lower than the 1.5 that Station uses.
                spot.IconPosition = new Vector3(0f, 1.3f, 0f);
                return Asset(go);
            }).ToArray();

            // The schematics' craft sound.
            var audio = Object.FindObjectOfType<AudioManager>();
            // The check by name keeps a second build from adding a duplicate entry; the new entry
            // reuses the first sound's source, so Sounds must hold at least one item, and
            // Resources.Load yields null when no clip of that name exists.
            if (!audio.Sounds.Any(x => x.name == "Craft_Hard"))
                audio.Sounds = audio.Sounds.Append(new AudioManager.SoundItem { name = "Craft_Hard", source = audio.Sounds[0].source,
                    clips = new[] { Resources.Load<AudioClip>("Craft_Hard") } }).ToArray();

            // Built only when the dialogue object has no radial menu yet; the menu starts inactive
            // and its four buttons sit under it.
            if (gm.guiDia.RadialMenu == null)
            {
                gm.guiDia.RadialMenu = Obj("RadialMenu", gm.guiDia.transform, true, false);
                Button("RadialInventory", gm.guiDia.RadialMenu.transform, MultiPurposeButton.Purpose.RadialInventory);
                Button("RadialPaintMenu", gm.guiDia.RadialMenu.transform, MultiPurposeButton.Purpose.RadialPaintMenu);
                Button("RadialQuestLog", gm.guiDia.RadialMenu.transform, MultiPurposeButton.Purpose.RadialQuestLog);
                Button("RadialMap", gm.guiDia.RadialMenu.transform, MultiPurposeButton.Purpose.RadialMap);
            }

            // Every drink has an effect entry; the mystery blend picks a random look-up table.
            var tea = Object.FindObjectOfType<TeaController>();
            // One Tea per drink item, named after its nameId and each given a new 4×4 texture as
            // its LUT.
            tea.Teas = Inventory.Items.Where(it => it.type == ItemType.drink)
                .Select(it => new TeaController.Tea { Name = it.nameId, Sprite = Blank(it.sprite), LUT = new Texture2D(4, 4) }).ToArray();
            // A one-entry array, so every random pick lands on the same texture.
            tea.RandomLUTs = new[] { new Texture2D(4, 4) };

            // A brewing kettle west of where a new game starts.
            var kettle = Station("TeaKettle", new Vector3(1140f, 61f, 1570f), iconPrefab);
            // Interacting with the kettle opens the brewing window prefab.
            kettle.AddComponent<CustomUIOnInteract>().UI = BrewingWindow();

            BuildShops(gm.guiDia);
            // Ilsa keeps the stall south-west of the start; her conversation opens the shops.
            var ilsa = Npc("Ilsa", new Vector3(1150f, 61f, 1540f), iconPrefab, "Ilsa Shop");
            // The same (2, 0, 2) offset Station uses for its spot.
            Obj("IlsaSpot").transform.position = ilsa.transform.position + new Vector3(2f, 0f, 2f);
            ilsa.canBark.BarkSetId = "";

            BuildTrap(iconPrefab);
            BuildFishing(gm);
        }

        /// <summary>
        /// Key names the prompts read; names the Sprites list already holds are skipped when these
        /// are added above.
        /// </summary>
        static readonly string[] PromptSprites = { "TabButton", "mouse0", "mouse1", "mouse2", "EButton", "SpaceButton", "EscButton",
            "CtrlButton", "JButton", "MButton", "PButton", "xboxControllerButtonA", "xboxControllerButtonB", "xboxControllerButtonX",
            "xboxControllerButtonY", "xboxControllerDPad", "xboxControllerLeftThumbstick", "xboxControllerLeftTrigger", "xboxControllerLeftShoulder" };

        /// <summary>
        /// An object the player uses, and beside it a spot ("&lt;name&gt;Spot") from which the
        /// console's WarpToGameObject leaves the player facing it (the camera looks down -z).
        /// </summary>
        static GameObject Station(string name, Vector3 position, GameObject iconPrefab)
        {
            var go = Obj(name);
            go.transform.position = position;
            // The spot sits two units along +x and +z: the kettle at (1140, 61, 1570) gets its
            // spot at (1142, 61, 1572).
            Obj(name + "Spot").transform.position = position + new Vector3(2f, 0f, 2f);
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = iconPrefab;
            it.IconPosition = new Vector3(0, 1.5f, 0);
            // The player can use a station from up to four units away.
            it.customDistance = 4f;
            return go;
        }

        /// <summary>A window prefab: a CustomUi root with a title and a close button.</summary>
        static GameObject Window(string name, string title)
        {
            // Returns a plain scene object, not yet an asset, so callers can add their own
            // components before handing it to Prefab.
            var w = Obj(name, null, true);
            w.AddComponent<CustomUi>();
            Add<Text>("Title", w.transform, true).text = title;
            Button("Close", w.transform, MultiPurposeButton.Purpose.CloseCustomUI);
            return w;
        }

        static GameObject Prefab(GameObject w)
        {
            // FillAll runs first so the asset carries filled fields: it adds ClickUse to each
            // button and, at depth 0, creates children for null references without filling those
            // new children's own fields in turn.
            FillAll(w, 0);
            return Asset(w);
        }

        /// <summary>
        /// A greyout lies over its button and takes the clicks while it shows: it carries the
        /// button's name and comes before it, so a click by name lands on it.
        /// </summary>
        static GameObject Greyout(string button, Transform parent, bool active = true) => Obj(button, parent, true, active);

        /// <summary>
        /// Buttons are named prefix plus index ("Bait0" to "Bait7" for a count of 8) until
        /// ItemLabel renames them to prefix, "-" and their id once one is set.
        /// </summary>
        static MultiPurposeButton[] Buttons(string prefix, Transform parent, int count, MultiPurposeButton.Purpose purpose)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                var b = Button(prefix + i, parent, purpose);
                b.gameObject.AddComponent<ItemLabel>().Prefix = prefix + "-";
                b.text = b.GetComponentInChildren<Text>(true);
                // The label starts empty, with an "Icon" image and an "Amount" text added as
                // children and stored on the button.
                b.text.text = "";
                b.icon = Add<Image>("Icon", b.transform, true);
                b.amount = Add<Text>("Amount", b.transform, true);
                return b;
            }).ToArray();
        }

        static GameObject BrewingWindow()
        {
            var w = Window("TeaBrewingWindow", "Brew a tea");
            var ui = w.AddComponent<TeaBrewingUi>();
            ui.ItemScroller = (RectTransform)Obj("ItemScroller", w.transform, true).transform;
            // Thirteen ingredient buttons go inside the scroller, so the window's layout lists
            // them there.
            ui.itemList = Buttons("Ingredient", ui.ItemScroller, 13, MultiPurposeButton.Purpose.AddTeaIngredient);
            ui.AddedIngredientsContainer = Obj("Added", w.transform, true).transform;
            // Three removal slots start with their icons hidden, as nothing has been added yet.
            foreach (var b in Buttons("Slot", ui.AddedIngredientsContainer, 3, MultiPurposeButton.Purpose.RemoveTeaIngredient))
                b.icon.gameObject.SetActive(false);
            // The greyout is created before the Brew button and bears the same name, so it comes
            // first among the window's children.
            ui.BrewGreyout = Greyout("Brew", w.transform);
            Button("Brew", w.transform, MultiPurposeButton.Purpose.Brew);
            ui.Result = Add<Image>("Result", w.transform, true);
            // The notice starts inactive; its text child is reached through the stored TeaNotify
            // transform.
            ui.TeaNotify = (RectTransform)Obj("TeaNotify", w.transform, true, false).transform;
            ui.TeaNotifyText = Add<Text>("TeaNotifyText", ui.TeaNotify, true);
            // Fields assigned above are non-null, so the fill inside Prefab only creates objects
            // for the references still left empty.
            return Prefab(w);
        }

        /// <summary>The shop windows the conversations open by name, each with its buy or sell slots.</summary>
        static void BuildShops(DialogueInterpreter dia)
        {
            var buy = MultiPurposeButton.Purpose.Purchase;
            var markup = MultiPurposeButton.Purpose.PurchaseMarkedUp;
            var sell = MultiPurposeButton.Purpose.Sell;
            // Each shop gets its goods in slot order; the bool chooses whether the shop uses its
            // owned greyouts.
            dia.ArtShopUi = Shop("ArtShop", false, ("Canvas", buy), ("Easel", buy), ("Fabric", buy), ("Boards", buy));
            dia.FishBuyShopUi = Shop("FishBuyShop", true, ("FishingPole", markup), ("FishingBook", markup), ("UltramarineMinnow", markup));
            dia.FishSellShopUi = Shop("FishSellShop", false, ("DrymouthedSandfish", sell), ("UltramarineMinnow", sell), ("ThunderTrout", sell));
            dia.CoatShopUi = Shop("CoatShop", true, ("Coat", buy));
            dia.FeatherShopUi = Shop("FeatherShop", false, ("Feather", buy), ("Twine", buy), ("Stick", buy));
            dia.HomeopathyShopUi = Shop("HomeopathyShop", false, ("Repellant", buy), ("Soap", buy), ("WhiteBloomsac", buy));
            dia.BookSellerStoreUi = Shop("BookSellerStore", true, ("SimpleTeas", buy), ("AncientBrews", buy), ("FishingBook", buy));

            var w = Window("OneGlowstoneShop", "Sell for a glowstone");
            var one = w.AddComponent<OneGlowstoneShopUi>();
            one.ItemScroller = (RectTransform)Obj("ItemScroller", w.transform, true).transform;
            one.itemList = Buttons("Sell", one.ItemScroller, 13, MultiPurposeButton.Purpose.SellOneGlowstone);
            one.GlowstoneAmount = Add<Text>("Glowstones", w.transform, true);
            // This window uses OneGlowstoneShopUi instead of ShopUi, with thirteen sell buttons in
            // a scroller and a glowstone count.
            dia.OneGlowstoneShoptShopUi = Prefab(w);
        }

        /// <summary>
        /// The four per-slot arrays are parallel, each of length goods.Length, and slot i fills
        /// index i of all of them; with no goods they stay empty.
        /// </summary>
        static GameObject Shop(string name, bool owned, params (string item, MultiPurposeButton.Purpose purpose)[] goods)
        {
            var w = Window(name, name);
            var shop = w.AddComponent<ShopUi>();
            shop.UseOwnedGreyouts = owned;
            shop.GlowstonesAmount = Add<Text>("Glowstones", w.transform, true);
            int n = goods.Length;
            shop.BuyButtons = new MultiPurposeButton[n];
            shop.BuyGreyouts = new GameObject[n];
            shop.OwnedGreyouts = new GameObject[n];
            shop.RemainingAmounts = new Text[n];
            for (int i = 0; i < n; i++)
            {
                var slot = Obj("Slot" + i, w.transform, true);
                // Only Sell gets the "Sell-" prefix, so a marked-up purchase still reads "Buy-":
                // ("ThunderTrout", sell) becomes "Sell-ThunderTrout" and ("FishingPole", markup)
                // becomes "Buy-FishingPole".
                string label = (goods[i].purpose == MultiPurposeButton.Purpose.Sell ? "Sell-" : "Buy-") + goods[i].item;
                // The greyout starts inactive and, created first under the slot with the button's
                // label, precedes the button of the same name.
                shop.BuyGreyouts[i] = Greyout(label, slot.transform, false);
                shop.OwnedGreyouts[i] = Obj("Owned", slot.transform, true, false);
                var b = Button(label, slot.transform, goods[i].purpose);
                b.stringId = goods[i].item;
                Add<Text>("cost", slot.transform, true);
                shop.BuyButtons[i] = b;
                shop.RemainingAmounts[i] = Add<Text>("Remaining", slot.transform, true);
            }
            return Prefab(w);
        }

        /// <summary>
        /// A pond north of where a new game starts, its fishing area with a school of three fishes,
        /// the rod's data and the windows fishing opens. The console's WarpToGameObject leaves the
        /// player on the dock in the pond's middle ("FishingDock"), where a cast lands in the water
        /// whichever way one faces, or on its far bank ("PondFarBank"), where a cast lands on grass.
        /// </summary>
        static void BuildFishing(GameManager gm)
        {
            var pond = Obj("Pond");
            // NameToLayer looks the layer up by name, so the project must define a "Water" layer.
            pond.layer = LayerMask.NameToLayer("Water");
            pond.transform.position = new Vector3(1172f, 61f, 1650f);
            var water = pond.AddComponent<BoxCollider>();
            // The trigger box centres on the pond's position, spanning 30 units on x and z: z runs
            // from 1635 to 1665.
            water.size = new Vector3(30f, 0.6f, 30f);
            water.isTrigger = true;
            Obj("FishingDock").transform.position = pond.transform.position + new Vector3(2f, 0f, 0f);
            // The far bank at z 1677 lies twelve units beyond the box's edge at 1665, while the
            // dock at (1174, 61, 1650) stays inside it.
            Obj("PondFarBank").transform.position = pond.transform.position + new Vector3(2f, 0f, 27f);

            // One ripple and one splash asset are shared by the bobber and all three fish, and one
            // reel state instance is every fish's initial state.
            var ripple = Asset(Obj("Ripple"));
            var splash = Asset(Obj("Splash"));
            var reel = ScriptableObject.CreateInstance<FishState_Reel>();
            var school = Obj("School", pond.transform);
            // Half a box below the pond: the school's one-unit box spans y 59.9 to 60.9 against
            // the pond's 60.7 to 61.3.
            school.transform.localPosition = new Vector3(0f, -0.6f, 0f);
            var area = school.AddComponent<BoxCollider>();
            area.size = new Vector3(30f, 1f, 30f);
            area.isTrigger = true;
            var schoolController = school.AddComponent<SchoolController>();
            // Twelve children are drawn from three fish kinds.
            schoolController._childAmount = 12;
            schoolController._childPrefab = new[]
            {
                FishKind("UltramarineMinnow", "InkyCap", 0.3f, 1f, ripple, splash, reel),
                FishKind("DrymouthedSandfish", "ToxicTuber", 0.5f, 1.5f, ripple, splash, reel),
                FishKind("ThunderTrout", "UltramarineMinnow", 4f, 4f, ripple, splash, reel),
            };
            pond.AddComponent<FishingArea>();

            var pole = Obj("FishingPoleModel");
            // The line tip sits 1.5 units forward along the pole's local z axis.
            Obj("LineTip", pole.transform).AddComponent<FishingLinePosition>().transform.localPosition = new Vector3(0f, 0f, 1.5f);
            Add<Animator>("Rig", pole.transform);
            var bobber = Obj("Bobber");
            var b = bobber.AddComponent<FishingBobber>();
            b.visual = Obj("Float", bobber.transform);
            b.Ripple = ripple;
            b.Splash = splash;
            var rod = ScriptableObject.CreateInstance<FishingPoleData>();
            rod.nameID = "FishingPole";
            rod.poleVisualPrefab = Asset(pole);
            // The bobber and line fields take components of their assets, not the GameObjects
            // themselves.
            rod.bobberPrefab = Asset(bobber).GetComponent<FishingBobber>();
            rod.aimPrefab = Asset(Obj("AimMarker"));
            rod.fishingLinePrefab = Asset(Obj("FishingLine")).AddComponent<FishingLine>();

            var manager = Obj("FishingManager").AddComponent<FishingManager>();
            // The rod lookup and the manager prefab are private fields set by name; GetField
            // returns null if a name does not match, and SetValue would then throw.
            typeof(FishingManager).GetField("fishingRodDataLookup", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(manager, new System.Collections.Generic.List<FishingManager.RodData> { new FishingManager.RodData { data = rod, inventoryNameID = "FishingPole" } });
            // The manager is built as a scene object, made an asset, and the component of that
            // asset is what GameManager holds.
            typeof(GameManager).GetField("fishingManagerPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(gm, Asset(manager.gameObject).GetComponent<FishingManager>());

            var fisher = Object.FindObjectOfType<FishingComponent>();
            // The pole slot is parented to the fisher's child camera, so the pole moves with the
            // view; CameraOf needs a Camera under the component.
            fisher.fishing_pole_position = Obj("PoleSlot", CameraOf(fisher).transform);
            fisher.fishing_pole_position.transform.localPosition = new Vector3(0.4f, -0.3f, 0.5f);
            fisher.ReelingSource = fisher.gameObject.AddComponent<AudioSource>();
            fisher.NoBaitUI = Prefab(Window("NoBaitWindow", "You have no bait. Fish bite on food."));
            fisher.NoWaterUI = Prefab(Window("NoWaterWindow", "The line landed on dry ground."));
            fisher.FishGotAwayUI = Prefab(Window("FishGotAwayWindow", "The fish got away."));
            fisher.LineSnapUI = Prefab(Window("LineSnapWindow", "The line snapped!"));

            var w = Window("FishingBaitWindow", "Choose a bait");
            var ui = w.AddComponent<FishingBaitUI>();
            ui.BaitItems = Buttons("Bait", w.transform, 8, MultiPurposeButton.Purpose.BaitItem);
            ui.Bait = Add<Image>("BaitIcon", w.transform, true);
            ui.Bait.gameObject.SetActive(false);
            // As in the trap window, the greyout comes before the Cast button bearing the same
            // name.
            ui.SetBaitGreyed = Greyout("Cast", w.transform);
            ui.SetBaitButton = Button("Cast", w.transform, MultiPurposeButton.Purpose.FishBaitConfirm);
            ui.SetBaitText = ui.SetBaitButton.GetComponentInChildren<Text>();
            ui.Arrow = Obj("Arrow", w.transform, true, false);
            gm.FishingBaitUi = Prefab(w);
        }

        static GameObject CameraOf(Component c) => c.GetComponentInChildren<Camera>().gameObject;

        /// <summary>A fish of the school: it takes one bait and fights as hard as its stamina and speed.</summary>
        static SchoolChild FishKind(string item, string bait, float stamina, float speed, GameObject ripple, GameObject splash, AIState reel)
        {
            var data = ScriptableObject.CreateInstance<FishData>();
            data.nameID = item;
            // Each fish kind gets its own catch window, named "Caught" plus the item id.
            data.CatchUiPrefab = Prefab(Window("Caught" + item, "You caught a fish!"));
            data.fish_visual_prefab = Asset(Obj(item + "Model"));
            data.Ripple = ripple;
            data.Splash = splash;
            data.initial_ai_state = reel;
            data.stamina = stamina;
            data.stamina_decrease = 1f;
            data.speed = speed;
            data.speed_min = 1f;
            data.rotation_speed = 180f;
            // A fish is drawn only by the one bait named here, within 40 units.
            data.attraction_list.Add(new AttractionData { attracted_to_bait = bait, attraction_radius = 40f });
            data.max_attraction_time = 0.4f;
            // Shifting 1 by the layer index makes a single-bit mask: if "Terrain" were layer 8 the
            // mask would be 256.
            data.collision_layer = 1 << LayerMask.NameToLayer("Terrain");
            data.high_tension_time = new RandomUtility.RandomFloat { minValue = 1f, maxValue = 2f };
            data.switch_target_time = new RandomUtility.RandomFloat { minValue = 1f, maxValue = 3f };
            var fish = Obj(item);
            fish.AddComponent<SchoolChild>().fishData = data;
            // The SchoolChild of the asset is returned, so the school controller holds component
            // references.
            return Asset(fish).GetComponent<SchoolChild>();
        }

        static void BuildTrap(GameObject iconPrefab)
        {
            var w = Window("CritterTrapWindow", "Critter trap");
            var ui = w.AddComponent<CritterTrapUI>();
            ui.BaitItems = Buttons("Bait", w.transform, 8, MultiPurposeButton.Purpose.BaitItem);
            ui.Bait = Add<Image>("BaitIcon", w.transform, true);
            ui.Bait.gameObject.SetActive(false);
            ui.SetBaitGreyed = Greyout("SetBait", w.transform);
            ui.SetBaitButton = Button("SetBait", w.transform, MultiPurposeButton.Purpose.SetBait);
            ui.SetBaitText = ui.SetBaitButton.GetComponentInChildren<Text>();
            ui.Arrow = Obj("Arrow", w.transform, true, false);
            // The trap window is made an asset before the trap that opens it exists.
            var trapUi = Prefab(w);

            // The trap on a clearing to the east, the fox beyond it.
            var trap = Station("CritterTrap", new Vector3(1210f, 61f, 1560f), iconPrefab);
            var ct = trap.AddComponent<CritterTrap>();
            ct.TrapUIPrefab = trapUi;
            ct.CrySound = "Skittle";
            ct.Door = Add<Animator>("Door", trap.transform);
            ct.TrapZone = Add<BoxCollider>("TrapZone", trap.transform);
            ct.TrapZone.isTrigger = true;
            ct.TrapZone.size = new Vector3(1.5f, 2f, 1.5f);

            var fox = Obj("Waterfox");
            fox.transform.position = new Vector3(1240f, 61f, 1560f);
            Add<Animator>("Model", fox.transform);
            fox.AddComponent<UnityEngine.AI.NavMeshAgent>();
            var motor = fox.AddComponent<CritterMotor>();
            motor.Waypoints = new[] { Obj("FoxDen").transform, Obj("FoxRiver").transform };
            // The first waypoint starts at the fox's own position; the second lies 20 units
            // further along x and 20 back along z, at (1260, 61, 1540).
            motor.Waypoints[0].position = fox.transform.position;
            motor.Waypoints[1].position = new Vector3(1260f, 61f, 1540f);
            // The ground and water masks are built from the layer indices the same way as the
            // fish's collision layer.
            motor.GroundCastMask = 1 << LayerMask.NameToLayer("Terrain");
            motor.WaterCastMask = 1 << LayerMask.NameToLayer("Water");
            ct.Critter = motor;
        }
    }
}
