// The host's builders of the game's first scenes ("Logo" and "Main"): the objects those scenes
// hold, with the fields the game's code reads. Engine scenes are not written; art is blank.
using System.Collections.Generic;
using System.Linq;
using IxviVel;
using Quarirex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Pairs each scene name with the method here that builds its objects: "Logo" with
        /// BuildLogo and "Main" with BuildMain.
        /// </summary>
        public static void Register()
        {
            SceneManager.StandInRegister("Logo", BuildLogo);
            SceneManager.StandInRegister("Main", BuildMain);
        }

        /// <summary>
        /// Builds the logo scene. It makes a canvas, then a Logo whose fields get a mesh cover and
        /// two text transforms under the Logo itself. Its Cover image goes under the canvas
        /// instead.
        /// </summary>
        public static void BuildLogo()
        {
            var canvas = Obj("Canvas", null, true);
            canvas.AddComponent<Canvas>();
            var logo = Add<Logo>("Logo");
            logo.LogoCover = Add<MeshRenderer>("LogoCover", logo.transform);
            logo.Text1 = Obj("Text1", logo.transform).transform;
            logo.Text2 = Obj("Text2", logo.transform).transform;
            logo.Cover = Add<Image>("Cover", canvas.transform, true);
        }

        /// <summary>
        /// Builds Main in an order the area builders depend on. The GameManager and its windows
        /// come first, then the managers under one "Managers" root, the time entries, the player
        /// and the ground. After that run the area builders, then FillAll over every root, and last
        /// the conversation and bark imports.
        /// </summary>
        public static void BuildMain()
        {
            var events = Add<EventSystem>("EventSystem");
            var canvas = Obj("Canvas", null, true);
            canvas.AddComponent<Canvas>();
            var ct = canvas.transform;

            // The area builders reach this object through GameManager.instance and
            // FindObjectOfType, so it has to exist before any of them runs.
            var gm = Add<GameManager>("GameManager");
            gm.StartMenu = true;
            gm.eventSystemRef = events;
            // An empty array rather than null, so the field always holds an array even with no
            // entries.
            gm.SerializedAutoCompletes = new string[0];

            gm.hud = Add<Hud>("Hud", ct, true);
            // The hud carries a Canvas of its own, nested inside the scene canvas.
            gm.hud.gameObject.AddComponent<Canvas>();
            gm.menu = Add<GuiMenu>("Menu", ct, true);
            gm.guiDia = Add<DialogueInterpreter>("DialogueUI", ct, true);
            // DrawNode shows and hides the choice list's parent: the list has a box of its own.
            gm.guiDia.DialogueChoiceList = Add<ChoiceList>("DialogueChoiceList", Obj("ChoiceBox", gm.guiDia.transform, true).transform, true);
            gm.guiDia.genericCoiceList = Add<ChoiceList>("ChoiceList", gm.guiDia.transform, true);
            gm.guiDia.paintingCommissionsUi = Add<PaintingCommissions>("PaintingCommissions", ct, true);

            // BuildSaveLoad later finds "Continue/Text" under this menu's MenuBox. That path
            // depends on the Continue button keeping its name and on the "Text" child that Button
            // gives every button.
            gm.mainMenu = BuildMainMenu(ct);
            gm.pauseMenu = Add<PauseMenu>("PauseMenu", ct, true);
            // The pause menu starts hidden. BuildSaveLoad adds its Save and Load buttons later.
            gm.pauseMenu.gameObject.SetActive(false);
            gm.optionsMenu = Add<OptionsMenu>("OptionsMenu", ct, true);
            gm.optionsMenu.SettingsEntryGos = new GameObject[0];
            gm.optionsMenu.CategoryButtons = new SettingsCategoryButton[0];
            gm.optionsMenu.gameObject.SetActive(false);
            gm.SaveLoadUi = Add<SaveLoadUi>("SaveLoadUi", ct, true);
            // BuildSaveLoad later adds a ClickUse to this file button, so the button has to be
            // made here first.
            gm.SaveLoadUi.FileButtonPrefab = Asset(Button("FileButton", null, MultiPurposeButton.Purpose.FileButton).gameObject);
            gm.SaveLoadUi.gameObject.SetActive(false);

            gm.inventoryUi = BuildInventory(ct);

            // BuildTimeAndNpcs finds "Time" under this root by name and finds ScheduleManager2
            // among its children.
            var managers = Obj("Managers").transform;
            var sprites = Add<Sprites>("Sprites", managers);
            // The set drops repeated sprite names, so items that share a sprite get one blank
            // sprite between them. BuildTalk later appends "quest_icon" and "speech_icon", but
            // only when no sprite of that name is already in the array.
            var names = new HashSet<string> { "question_icon" };
            foreach (var item in Inventory.Items) names.Add(item.sprite);
            sprites.sprites = names.Select(Blank).ToArray();
            var music = Add<MusicManager>("MusicManager", managers);
            music.MusicSource = Asset(Add<AudioSource>("MusicSource").gameObject);
            music.JingleSource = Asset(Add<AudioSource>("JingleSource").gameObject);
            var input = Add<EsInput>("EsInput", managers);
            input.ConsoleObject = BuildConsole();
            Add<UiInput>("UiInput", managers);
            Add<EsPlayerPrefs>("EsPlayerPrefs", managers);
            Add<Tokens>("Tokens", managers);
            Add<EsInvoke>("EsInvoke", managers);
            Add<TweenManager>("TweenManager", managers);
            var saveLoad = Add<SaveLoad>("SaveLoad", managers);
            // Resources.Load gives null when no "Version" text asset is present.
            saveLoad.VersionTextAsset = Resources.Load<TextAsset>("Version");
            Add<EsSceneManager>("EsSceneManager", managers);
            Add<Localization>("Localization", managers);
            var audio = Add<AudioManager>("AudioManager", managers);
            var source = Asset(Add<AudioSource>("SoundSource").gameObject);
            // Every sound item shares the one SoundSource object and holds a single clip, loaded
            // from Resources by the sound's own name. For example, "Thunder" loads
            // Resources/Thunder.
            audio.Sounds = SoundNames.Select(n => new AudioManager.SoundItem { name = n, source = source, clips = new[] { Resources.Load<AudioClip>(n) } }).ToArray();
            Add<ConversationManager>("ConversationManager", managers);
            Add<BarkManager>("BarkManager", managers);
            Add<StormManager>("StormManager", managers);
            Add<ScheduleManager2>("ScheduleManager2", managers);
            Add<PaintingManager>("PaintingManager", managers);
            Add<TeaController>("TeaController", managers);
            Add<PilotQuest>("PilotQuest", managers);
            // This has to run before BuildTimeAndNpcs. NameTods renames these entries and reads
            // TodEntries[0], which must be Midnight.
            BuildTime(managers);

            BuildPlayer();
            BuildWorld();
            // What each area's objects add to the scene (one file each).
            BuildSaveLoad(ct, managers);
            // BuildTalk creates Meira. BuildSchedules, called later from BuildTimeAndNpcs, finds
            // her by name; if this call ran after it, she would not be found and no schedules
            // would be added.
            BuildTalk(ct, managers);
            BuildItems(ct, managers);
            BuildPainting(ct, managers);
            BuildTimeAndNpcs(ct, managers);
            BuildMenus(ct, managers);
            BuildPlayerWorld(ct, managers);

            // FillAll runs only after every builder has finished, so it covers the objects that
            // each area's builder added.
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                FillAll(root);

            // The imports run last, once every object the builders make is in the scene.
            ConversationManager.ImportConversations();
            BarkManager.ImportBarks();
        }

        /// <summary>
        /// A partial void method without a body in any file is removed by the compiler together
        /// with its call, so an area whose file is left out costs nothing.
        /// </summary>
        static partial void BuildSaveLoad(Transform canvas, Transform managers);
        static partial void BuildTalk(Transform canvas, Transform managers);
        static partial void BuildItems(Transform canvas, Transform managers);
        static partial void BuildPainting(Transform canvas, Transform managers);
        static partial void BuildTimeAndNpcs(Transform canvas, Transform managers);
        static partial void BuildMenus(Transform canvas, Transform managers);
        static partial void BuildPlayerWorld(Transform canvas, Transform managers);

        /// <summary>
        /// The x and y values become the anchored position and default to 0, so buttons given no
        /// coordinates share one spot. Every button gets a single "Text" child labelled with its
        /// name. Other code here looks that child up by name or by type.
        /// </summary>
        static MultiPurposeButton Button(string name, Transform parent, MultiPurposeButton.Purpose purpose, float x = 0, float y = 0)
        {
            var b = Add<MultiPurposeButton>(name, parent, true);
            b.purpose = purpose;
            b.rectTransform.anchoredPosition = new Vector2(x, y);
            Add<Text>("Text", b.transform, true).text = name;
            return b;
        }

        /// <summary>The sounds the game's code plays by name.</summary>
        static readonly string[] SoundNames = { "BicycleStart", "Brew", "CloseDoor", "Coinage", "Creak", "CreepyWhisperBell",
            "CritterWaterStep", "Dive", "Earthquake", "Grab", "ImpactCloth", "LargeSplash", "LineSnap", "Menu_Close", "Menu_Open",
            "Menu_Recipe", "Munch", "OpenDoor", "Plop", "PressurePlateOff", "PressurePlateOn", "PressurePlateOpen", "Punch", "Sip",
            "Skittle", "SkittleSmall", "SleepySong", "StoneLanding", "String_Snap", "Thunder", "Tick", "Tick2", "TinySplash",
            "TreeFall", "TryDoor", "UnderwaterLanding", "VialFill", "WaterStep", "WoodSnap", "ZipLineAttach", "button_click1",
            "button_soft1", "zip attach", "QuestComplete", "QuestUpdate", "Schematic", "Topic", "Craft_Hard", "ZipLineDetach" };

        /// <summary>
        /// Each sprite is a fresh 4×4 texture with a rect covering it all and its pivot at the
        /// bottom-left corner. The name is set because the sprite arrays are matched by name.
        /// </summary>
        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// The item column puts button i at (-300, -40·i), so Item3 sits at (-300, -120). Tab i
        /// sits at (-300 + 100·i, 200), so "book" (i = 4) lands at (100, 200).
        /// </summary>
        static InventoryUi BuildInventory(Transform canvas)
        {
            var inv = Add<InventoryUi>("InventoryUi", canvas, true);
            inv.ItemScroller = (RectTransform)Obj("ItemScroller", inv.transform, true).transform;
            // Each button stands at a place of its own (the game reselects by position): the items in a column,
            // the schematics in another, the tabs in a row above, the easel box's buttons in a row below.
            // One button more than there are items: GetBottomItem reads the first unused one.
            inv.itemList = Enumerable.Range(0, Inventory.Items.Length + 1).Select(i => Button("Item" + i, inv.ItemScroller, MultiPurposeButton.Purpose.Item, -300, -40 * i)).ToArray();
            // There are eight schematic buttons, a fixed count that does not depend on the item
            // list.
            inv.schematicList = Enumerable.Range(0, 8).Select(i => Button("Schematic" + i, inv.transform, MultiPurposeButton.Purpose.Schematic, 200, -40 * i)).ToArray();
            inv.Tabs = new[] { "consumable", "material", "equipment", "everything", "book" }.Select((tab, i) =>
            {
                var b = Button("Tab-" + tab, inv.transform, MultiPurposeButton.Purpose.None, -300 + 100 * i, 200);
                // stringId carries the tab's key, and the button's name only repeats it behind
                // "Tab-".
                b.stringId = tab;
                return b;
            }).ToArray();
            // The easel box: canvases and the easel (used as items, which the item list leaves out)
            // and the paintings menu, whose label shows the paintings' count.
            inv.EaselBox = Obj("EaselBox", inv.transform, true);
            inv.CanvasButton = Button("CanvasButton", inv.EaselBox.transform, MultiPurposeButton.Purpose.Item, 0, -400);
            inv.CanvasButton.stringId = "Canvas";
            inv.EaselButton = Button("EaselButton", inv.EaselBox.transform, MultiPurposeButton.Purpose.Item, 100, -400);
            inv.EaselButton.stringId = "Easel";
            inv.PaintingButton = Button("PaintingButton", inv.EaselBox.transform, MultiPurposeButton.Purpose.PaintingsMenu, 200, -400);
            inv.PaintingButton.stringId = "Paintings";
            // amount is the button's own label, because Button gives it one Text and nothing else
            // adds another.
            inv.PaintingButton.amount = inv.PaintingButton.GetComponentInChildren<Text>();
            inv.contextBox = Add<ContextBox>("ContextBox", inv.transform, true);
            // The icon, label and amount arrays are built from the same four panels in order, so
            // index i in each array belongs to panel i.
            inv.contextBox.ingredientPanels = Enumerable.Range(0, 4).Select(i => Obj("Ingredient" + i, inv.contextBox.transform, true)).ToArray();
            inv.contextBox.ingredientIcons = inv.contextBox.ingredientPanels.Select(p => Add<Image>("Icon", p.transform, true)).ToArray();
            inv.contextBox.ingredientLabels = inv.contextBox.ingredientPanels.Select(p => Add<Text>("Label", p.transform, true)).ToArray();
            inv.contextBox.ingredientText = inv.contextBox.ingredientPanels.Select(p => Add<Text>("Amount", p.transform, true)).ToArray();
            // The inventory is hidden until it is opened.
            inv.gameObject.SetActive(false);
            return inv;
        }

        /// <summary>
        /// Each main-menu button gets its localization key through Label. The name-entry field sits
        /// beside the button box rather than inside it.
        /// </summary>
        static MainMenuContainer BuildMainMenu(Transform canvas)
        {
            var menu = Obj("MainMenu", canvas, true, false);
            var box = Obj("MenuBox", menu.transform, true);
            Label(Button("Continue", box.transform, MultiPurposeButton.Purpose.ContinueLastSave), "menu_continue");
            Label(Button("NewGame", box.transform, MultiPurposeButton.Purpose.NewGame), "menu_new_game");
            Label(Button("LoadGame", box.transform, MultiPurposeButton.Purpose.LoadGame), "menu_load");
            Label(Button("Options", box.transform, MultiPurposeButton.Purpose.Options), "menu_options");
            Label(Button("Credits", box.transform, MultiPurposeButton.Purpose.Credits), "menu_credits");
            Label(Button("Exit", box.transform, MultiPurposeButton.Purpose.Exit), "menu_quit");
            var container = menu.AddComponent<MainMenuContainer>();
            container.MenuBox = box;
            container.NameInputField = Obj("NameInputField", menu.transform, true, false);
            var field = container.NameInputField.AddComponent<InputField>();
            Localized(Add<Text>("Prompt", container.NameInputField.transform, true), "menu_enter_name");
            // The closure captures container and field, so ending an edit hands this same field to
            // ConfirmName.
            field.onEndEdit.AddListener(_ => container.ConfirmName(field));
            return container;
        }

        /// <summary>
        /// The console's field is wired by name to "OnValueChanged". Below it are six autocomplete
        /// rows, each an Image with a Text child, which become AutoCompletes in order.
        /// </summary>
        static GameObject BuildConsole()
        {
            var go = Obj("Console", null, true);
            var console = go.AddComponent<SimpleConsole>();
            console.field = Add<InputField>("ConsoleField", go.transform, true);
            console.field.gameObject.AddComponent<ValueChangedCall>().Method = "OnValueChanged";
            var rows = new List<Image>();
            for (int i = 0; i < 6; i++)
            {
                var row = Add<Image>("AutoComplete" + i, go.transform, true);
                Add<Text>("Text", row.transform, true);
                rows.Add(row);
            }
            console.AutoCompletes = rows.ToArray();
            console.LogLine = Add<Text>("LogLine", go.transform, true);
            return Asset(go);
        }

        /// <summary>
        /// Seven entries cover the day at times 0 to 0.85, listed in time order with Midnight
        /// first. NameTods later appends "Night Eclipse Start" at 0.99 using TodEntries[0]'s
        /// values.
        /// </summary>
        static void BuildTime(Transform managers)
        {
            var time = Obj("Time", managers);
            var cycler = time.AddComponent<DayCycler>();
            // The starting entry has sun angle 0 and black light for every colour link.
            cycler.CurrentTod = Tod("New Tod", 0f, 0f, Color.black);
            // The world's fog, which the console's Fog command turns off and on.
            cycler.fogVolume = Add<FogVolume>("Fog");
            cycler.TodEntries.Add(Tod("Midnight", 0f, -90f, new Color(0.05f, 0.05f, 0.15f)));
            cycler.TodEntries.Add(Tod("Sunrise", 0.25f, 0f, new Color(1f, 0.6f, 0.4f)));
            cycler.TodEntries.Add(Tod("Day", 0.35f, 45f, Color.white));
            cycler.TodEntries.Add(Tod("Pre Eclipse", 0.55f, 50f, Color.white));
            cycler.TodEntries.Add(Tod("Late Afternoon", 0.6f, 60f, new Color(1f, 0.9f, 0.7f)));
            cycler.TodEntries.Add(Tod("Sunset End", 0.75f, 180f, new Color(0.6f, 0.3f, 0.3f)));
            cycler.TodEntries.Add(Tod("Nightfall", 0.85f, 200f, new Color(0.1f, 0.1f, 0.2f)));
            var clock = time.AddComponent<TimeCycler>();
            // A linear curve from (0, 0) to (1, 1) maps each point of the day to itself.
            clock.DayCurve = AnimationCurve.Linear(0, 0, 1, 1);
            time.AddComponent<TodEvents>();
        }

        /// <summary>
        /// Only "Sun Direction" and "Planet Light Direction" end in "Direction", so Tod makes those
        /// two vectors and the other nine colours.
        /// </summary>
        static readonly string[] TodLinks = { "Sun Color", "Sun Direction", "Horizon Color", "Zenith Color", "Fog Color",
            "Fog Inscattering", "Cloud Color", "Moon Color", "Planet Light Direction", "Planet Light Color", "Ambient Color" };

        /// <summary>A time-of-day entry holding every value DayCycler links.</summary>
        static TimeOfDay Tod(string name, float time, float sunAngle, Color light)
        {
            // Tod("Sunset End", 0.75f, 180f, c) gives both direction links the vector (180, 30, 0)
            // with black colour, and gives the nine colour links c.
            var values = new List<TodValue>();
            foreach (var link in TodLinks)
                values.Add(link.EndsWith("Direction")
                    ? new TodValue(link, LINKTYPE.VECTOR3, 0, new Vector3(sunAngle, 30, 0), Color.black)
                    : new TodValue(link, LINKTYPE.COLOR, 0, Vector3.zero, light));
            return new TimeOfDay(name, time, values);
        }

        static void BuildPlayer()
        {
            // The player starts two units along +z from Meira at (1172, 61, 1588). It stands one
            // unit higher than the NPCs.
            var player = Obj("Player", null, false, false);
            player.tag = "Player";
            player.transform.position = new Vector3(1172f, 62f, 1590f);
            player.AddComponent<CharacterController>();
            player.AddComponent<EsCharacterMotor>();
            player.AddComponent<Construction>();
            player.AddComponent<Inventory>();
            player.AddComponent<InteractHandler>();
            player.AddComponent<FishingComponent>();
            player.AddComponent<Cold>();
            var head = Obj("Head", player.transform);
            head.transform.localPosition = new Vector3(0, 0.8f, 0);
            // The look script turns the player and pitches the head, which holds the bob and the camera.
            head.AddComponent<SmoothMouseLook>();
            var cam = Obj("Main Camera", head.transform);
            // The bob sits on the head with the look script and moves the camera child. It reads
            // the player's motor for movement.
            var bob = head.AddComponent<BobController>();
            bob.camTrans = cam.transform;
            bob.motor = player.GetComponent<EsCharacterMotor>();
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // The camera's post-processing uses a fresh, empty profile.
            cam.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();
            cam.AddComponent<DofSelect>();
            var steps = Obj("Footsteps", player.transform).AddComponent<FootstepManager>();
            // Both default footstep sounds are names listed in SoundNames, which the AudioManager
            // items are built from.
            steps.DefaultFootstep = new FootstepManager.FootstepType { StepSound = "WaterStep", LandingSound = "StoneLanding" };
            player.AddComponent<Player>();
            // The player is activated last, once every component, child and field is set.
            player.SetActive(true);
        }

        /// <summary>
        /// The ground box is centred at (1000, 60, 1500) with a height of 2, so its top is y = 61.
        /// It spans x from 0 to 2000 and z from 500 to 2500. NPCs placed at y = 61 stand on it, and
        /// the bed, zones and storm cloud at y = 62 sit inside its area.
        /// </summary>
        static void BuildWorld()
        {
            var ground = Obj("Ground");
            ground.layer = LayerMask.NameToLayer("Terrain");
            ground.transform.position = new Vector3(1000, 60, 1500);
            ground.AddComponent<BoxCollider>().size = new Vector3(2000, 2, 2000);
        }
    }
}
