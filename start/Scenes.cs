// The host's builders of the game's first scenes ("Logo" and "Main"): the objects those scenes
// hold, with the fields the game's code reads. Engine scenes are not written; art is blank.
using System.Collections.Generic;
using IxviVel;
using Quarirex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.StandInRegister("Logo", BuildLogo);
            SceneManager.StandInRegister("Main", BuildMain);
        }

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

        public static void BuildMain()
        {
            var events = Add<EventSystem>("EventSystem");
            var canvas = Obj("Canvas", null, true);
            canvas.AddComponent<Canvas>();
            var ct = canvas.transform;

            var gm = Add<GameManager>("GameManager");
            gm.StartMenu = true;
            gm.eventSystemRef = events;
            gm.SerializedAutoCompletes = new string[0];

            gm.hud = Add<Hud>("Hud", ct, true);
            gm.hud.gameObject.AddComponent<Canvas>();
            gm.menu = Add<GuiMenu>("Menu", ct, true);
            gm.guiDia = Add<DialogueInterpreter>("DialogueUI", ct, true);
            gm.guiDia.DialogueChoiceList = Add<ChoiceList>("DialogueChoiceList", gm.guiDia.transform, true);
            gm.guiDia.genericCoiceList = Add<ChoiceList>("ChoiceList", gm.guiDia.transform, true);
            gm.guiDia.paintingCommissionsUi = Add<PaintingCommissions>("PaintingCommissions", ct, true);

            gm.mainMenu = BuildMainMenu(ct);
            gm.pauseMenu = Add<PauseMenu>("PauseMenu", ct, true);
            gm.pauseMenu.gameObject.SetActive(false);
            gm.optionsMenu = Add<OptionsMenu>("OptionsMenu", ct, true);
            gm.optionsMenu.SettingsEntryGos = new GameObject[0];
            gm.optionsMenu.CategoryButtons = new SettingsCategoryButton[0];
            gm.optionsMenu.gameObject.SetActive(false);
            gm.SaveLoadUi = Add<SaveLoadUi>("SaveLoadUi", ct, true);
            gm.SaveLoadUi.FileButtonPrefab = Asset(Button("FileButton", null, MultiPurposeButton.Purpose.FileButton).gameObject);
            gm.SaveLoadUi.gameObject.SetActive(false);

            var managers = Obj("Managers").transform;
            var input = Add<EsInput>("EsInput", managers);
            input.ConsoleObject = BuildConsole(ct);
            Add<UiInput>("UiInput", managers);
            Add<EsPlayerPrefs>("EsPlayerPrefs", managers);
            Add<Tokens>("Tokens", managers);
            Add<EsInvoke>("EsInvoke", managers);
            Add<TweenManager>("TweenManager", managers);
            var saveLoad = Add<SaveLoad>("SaveLoad", managers);
            saveLoad.VersionTextAsset = Resources.Load<TextAsset>("Version");
            Add<EsSceneManager>("EsSceneManager", managers);
            Add<Localization>("Localization", managers);
            Add<AudioManager>("AudioManager", managers);
            Add<MusicManager>("MusicManager", managers);
            Add<ConversationManager>("ConversationManager", managers);
            Add<BarkManager>("BarkManager", managers);
            Add<StormManager>("StormManager", managers);
            Add<ScheduleManager2>("ScheduleManager2", managers);
            Add<PaintingManager>("PaintingManager", managers);
            Add<TeaController>("TeaController", managers);
            Add<PilotQuest>("PilotQuest", managers);
            BuildTime(managers);

            BuildPlayer();
            BuildWorld();

            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                FillAll(root);

            ConversationManager.ImportConversations();
            BarkManager.ImportBarks();
        }

        static MultiPurposeButton Button(string name, Transform parent, MultiPurposeButton.Purpose purpose)
        {
            var b = Add<MultiPurposeButton>(name, parent, true);
            b.purpose = purpose;
            Add<Text>("Text", b.transform, true).text = name;
            return b;
        }

        static MainMenuContainer BuildMainMenu(Transform canvas)
        {
            var menu = Obj("MainMenu", canvas, true, false);
            var box = Obj("MenuBox", menu.transform, true);
            Button("Continue", box.transform, MultiPurposeButton.Purpose.ContinueLastSave);
            Button("NewGame", box.transform, MultiPurposeButton.Purpose.NewGame);
            Button("LoadGame", box.transform, MultiPurposeButton.Purpose.LoadGame);
            Button("Options", box.transform, MultiPurposeButton.Purpose.Options);
            Button("Credits", box.transform, MultiPurposeButton.Purpose.Credits);
            Button("Exit", box.transform, MultiPurposeButton.Purpose.Exit);
            var container = menu.AddComponent<MainMenuContainer>();
            container.MenuBox = box;
            container.NameInputField = Obj("NameInputField", menu.transform, true, false);
            var field = container.NameInputField.AddComponent<InputField>();
            field.onEndEdit.AddListener(_ => container.ConfirmName(field));
            return container;
        }

        static GameObject BuildConsole(Transform canvas)
        {
            var go = Obj("Console", canvas, true, false);
            var console = go.AddComponent<SimpleConsole>();
            console.field = Add<InputField>("ConsoleField", go.transform, true);
            console.field.onValueChanged.AddListener(_ => console.OnValueChanged());
            var rows = new List<Image>();
            for (int i = 0; i < 6; i++)
            {
                var row = Add<Image>("AutoComplete" + i, go.transform, true);
                Add<Text>("Text", row.transform, true);
                rows.Add(row);
            }
            console.AutoCompletes = rows.ToArray();
            return go;
        }

        static void BuildTime(Transform managers)
        {
            var time = Obj("Time", managers);
            var cycler = time.AddComponent<DayCycler>();
            foreach (var tod in new[] { ("Night", 0f), ("Sunrise", 0.25f), ("Day", 0.35f), ("Late Afternoon", 0.6f), ("Sunset End", 0.75f), ("Nightfall", 0.85f) })
                cycler.TodEntries.Add(new TimeOfDay(tod.Item1, tod.Item2, new List<TodValue>()));
            var clock = time.AddComponent<TimeCycler>();
            clock.DayCurve = AnimationCurve.Linear(0, 0, 1, 1);
            time.AddComponent<TodEvents>();
        }

        static void BuildPlayer()
        {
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
            head.AddComponent<BobController>();
            var cam = Obj("Main Camera", head.transform);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            cam.AddComponent<SmoothMouseLook>();
            cam.AddComponent<DofSelect>();
            Obj("Footsteps", player.transform).AddComponent<FootstepManager>();
            player.AddComponent<Player>();
            player.SetActive(true);
        }

        static void BuildWorld()
        {
            var ground = Obj("Ground");
            ground.layer = LayerMask.NameToLayer("Terrain");
            ground.transform.position = new Vector3(1000, 60, 1500);
            ground.AddComponent<BoxCollider>().size = new Vector3(2000, 2, 2000);
        }
    }
}
