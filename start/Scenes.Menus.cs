// What the pause and options menus, the modal window, the loading screen's label, the credits, the
// language choice, the feedback form, the console's debug HUD, the audio mixer and the music add to
// the "Main" scene.
using System.Linq;
using EasyFeedback;
using Quarirex;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    /// <summary>
    /// What the engine's UI does for a slider beside the game's scripts: a click selects it in the
    /// EventSystem, and while selected the left and right arrow keys step it (1 for whole numbers,
    /// else a tenth of its range), as Unity's keyboard navigation does.
    /// </summary>
    public class SliderKeys : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The slider this component steps; set by BuildOptions to the Slider on the same object.
        /// </summary>
        public Slider slider;

        /// <summary>
        /// With no EventSystem the click does nothing, and the arrow keys below stay inert for this
        /// slider.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => EventSystem.current?.SetSelectedGameObject(gameObject);

        void Update()
        {
            // Only the currently selected slider reacts, so a key press moves one slider at a
            // time, never every slider in the menu.
            if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject != gameObject) return;
            // Worked steps from BuildOptions: FoV (60 to 120, not whole) steps 6, Brightness (0 to
            // 100) steps 10, Look Sensitivity (1 to 100) steps 9.9, and the Quality, AA and
            // Language lists step 1.
            float step = slider.wholeNumbers ? 1 : (slider.maxValue - slider.minValue) * 0.1f;
            // The Slider's value setter clamps to its range and rounds whole-number sliders, so
            // pressing right at the maximum leaves the value unchanged.
            if (Input.GetKeyDown(KeyCode.RightArrow)) slider.value += step;
            if (Input.GetKeyDown(KeyCode.LeftArrow)) slider.value -= step;
        }
    }

    public static partial class Scenes
    {
        /// <summary>
        /// One font object shared by every localized text and category label built here.
        /// </summary>
        static readonly Font UiFont = new Font { name = "Arial" };

        static partial void BuildMenus(Transform canvas, Transform managers)
        {
            // Falls back to a scene search that includes inactive objects when the singleton is
            // not yet assigned.
            var gm = GameManager.instance ?? Object.FindObjectOfType<GameManager>(true);
            // The modal and book windows are built only when the dialogue interpreter has no modal
            // canvas yet, so existing ones are kept.
            if (gm.guiDia.ModalCanvas == null) BuildModal(gm.guiDia);

            var pause = gm.pauseMenu.transform;
            // Button returns the MultiPurposeButton, which Label gives a localization id and hands
            // back.
            Label(Button("Resume", pause, MultiPurposeButton.Purpose.Resume), "menu_resume");
            Label(Button("Options", pause, MultiPurposeButton.Purpose.Options), "menu_options");
            // The saving part built the pause menu's Save and Load.
            Label(pause.Find("Save").GetComponent<MultiPurposeButton>(), "menu_save");
            // Find requires children named "Save" and "Load" carrying MultiPurposeButton; without
            // them this line throws.
            Label(pause.Find("Load").GetComponent<MultiPurposeButton>(), "menu_load");
            // The bug report button gets no Label, so its text is not localized.
            Button("ReportBug", pause, MultiPurposeButton.Purpose.ReportBug);
            Label(Button("ExitToMain", pause, MultiPurposeButton.Purpose.ExitToMain), "menu_exit_to_main");

            BuildOptions(gm.optionsMenu);
            // The loading screen is assigned to the menu first, so its label below has a parent.
            gm.menu.LoadingScreen = Obj("LoadingScreen", gm.menu.transform, true, false);
            Localized(Add<Text>("LoadingText", gm.menu.LoadingScreen.transform, true), "menu_loading");
            gm.Credits = BuildCredits(canvas);
            gm.LanguageSelect = Obj("LanguageSelect", canvas, true, false);
            foreach (var lang in new[] { "English", "German" })
                Label(Button(lang, gm.LanguageSelect.transform, MultiPurposeButton.Purpose.LanguageSelect), lang).stringId = lang;

            var feedback = Add<FeedbackForm>("FeedbackForm", canvas, true);
            feedback.Form = Obj("Form", feedback.transform, true, false);
            // Set directly, not through Localized, so this text stays in English in every
            // language.
            Add<Text>("Text", feedback.Form.transform, true).text = "Report a bug";

            // The console's ShowDebugHud loads this prefab by name.
            var hud = Add<DebugHud>("DebugHud", null, true);
            hud.text = Add<Text>("Text", hud.transform, true);
            // Registered under the name the console loads, so a Resources lookup of "DebugHud"
            // finds this object.
            Resources.StandInRegister("DebugHud", Asset(hud.gameObject));

            // Requires an AudioManager in the scene, active or not; the search includes inactive
            // objects.
            var audio = Object.FindObjectOfType<AudioManager>(true);
            audio.MasterMixer = new AudioMixer { name = "MasterMixer" };
            var music = Object.FindObjectOfType<MusicManager>(true);
            // Fifteen songs in this order: five overworld songs at priority 1, nine at priority 2,
            // then "Journey Begins" at priority 3.
            music.songs = new[] { "Ambient 1", "Ambience III", "Blossom", "Dorian", "Old Lyndow" }.Select(n => Song(n, 1, true))
                .Concat(new[] { "B2 ambience 1", "B2 ambience 2", "B2 cue 1", "Intrigue", "Lullaby", "Museum", "Night", "Sunrise", "Zhither Dance" }.Select(n => Song(n, 2, false)))
                .Concat(new[] { Song("Journey Begins", 3, false) }).ToArray();
            // The songs and jingles MusicManager loads by name from Resources: silent clips of a song's length.
            foreach (var song in music.songs)
                Resources.StandInRegister(song.Name, AudioClip.Create(song.Name, 44100 * 180, 1, 44100, false));
            // Each clip is mono at 44100 Hz: a song has 44100 * 180 samples, 180 seconds, and a
            // jingle 44100 * 4, 4 seconds.
            foreach (var jingle in new[] { "Jingle 1", "Strings Swell" })
                Resources.StandInRegister(jingle, AudioClip.Create(jingle, 44100 * 4, 1, 44100, false));

            // The console's suggestions beside its commands: the item ids GiveItem takes.
            gm.SerializedAutoCompletes = Inventory.Items.Select(i => i.nameId).ToArray();
            // ToList builds a separate list, so the console's list and the GameManager's array
            // hold the same ids but change independently.
            EsAutocomplete.AutoCompletes = gm.SerializedAutoCompletes.ToList();
        }

        static MusicManager.Song Song(string name, int priority, bool overworld)
            => new MusicManager.Song { Name = name, Priority = priority, isOverworld = overworld };

        /// <summary>Gives a button's text a localization id, read each time it is shown.</summary>
        static MultiPurposeButton Label(MultiPurposeButton b, string id)
        {
            // The search includes inactive children and the button itself; a button with no Text
            // anywhere fails in Localized when the font is set.
            b.text = Localized(b.GetComponentInChildren<Text>(true), id);
            // Returning the button lets a call chain on, as the language buttons set stringId.
            return b;
        }

        /// <summary>Gives a text a localization id, read each time it is shown.</summary>
        static Text Localized(Text text, string id)
        {
            text.font = UiFont;
            // Each call adds another localizing component, so a text should pass through here
            // once.
            text.gameObject.AddComponent<LocalizeTextOnEnable>().LocalizationID = id;
            return text;
        }

        /// <summary>
        /// Builds two parallel windows, the modal and the book, each with title, body, an image
        /// inside a frame object, OK and Cancel.
        /// </summary>
        static void BuildModal(DialogueInterpreter dia)
        {
            dia.ModalCanvas = Obj("ModalCanvas", dia.transform, true, false);
            dia.ModalTitle = Add<Text>("ModalTitle", dia.ModalCanvas.transform, true);
            dia.ModalBody = Add<Text>("ModalBody", dia.ModalCanvas.transform, true);
            dia.ModalImage = Add<Image>("ModalImage", Obj("ModalImageFrame", dia.ModalCanvas.transform, true).transform, true);
            dia.ModalOk = Button("ModalOk", dia.ModalCanvas.transform, MultiPurposeButton.Purpose.ModalOk).gameObject;
            // Reads the OK button's own child text, which the modal code can then rewrite.
            dia.ModalOkText = dia.ModalOk.GetComponentInChildren<Text>(true);
            dia.ModalCancel = Button("ModalCancel", dia.ModalCanvas.transform, MultiPurposeButton.Purpose.ModalCancel).gameObject;
            dia.ModalCancelText = dia.ModalCancel.GetComponentInChildren<Text>(true);
            dia.BookCanvas = Obj("BookCanvas", dia.transform, true, false);
            dia.BookTitle = Add<Text>("BookTitle", dia.BookCanvas.transform, true);
            dia.BookBody = Add<Text>("BookBody", dia.BookCanvas.transform, true);
            dia.BookImage = Add<Image>("BookImage", Obj("BookImageFrame", dia.BookCanvas.transform, true).transform, true);
            // The book's buttons reuse the modal OK and Cancel purposes.
            dia.BookOk = Button("BookOk", dia.BookCanvas.transform, MultiPurposeButton.Purpose.ModalOk).gameObject;
            dia.BookOkText = dia.BookOk.GetComponentInChildren<Text>(true);
            dia.BookCancel = Button("BookCancel", dia.BookCanvas.transform, MultiPurposeButton.Purpose.ModalCancel).gameObject;
            dia.BookCancelText = dia.BookCancel.GetComponentInChildren<Text>(true);
        }

        static void BuildOptions(OptionsMenu options)
        {
            var t = options.transform;
            options.BackButton = Label(Button("OptionsBack", t, MultiPurposeButton.Purpose.OptionsBack), "menu_back");
            options.XmodeBack = Obj("XmodeBack", t, true, false);
            // Settings entries in build order: sixteen in all, five General, three Graphics, five
            // Audio, two Controls, one Language.
            var entries = new System.Collections.Generic.List<GameObject>();
            var cats = new System.Collections.Generic.List<SettingsCategoryButton>();
            // A category is a button plus its panel; both are children of the options menu, so the
            // panel is the button's sibling, not its child.
            SettingsCategoryButton Category(string name, string id)
            {
                var cat = Add<SettingsCategoryButton>(name, t, true);
                cat.MyPanel = Obj(name + "Panel", t, true, false);
                cat.EngagedGraphic = Obj("EngagedGraphic", cat.transform, true, false);
                cat.text = Obj("Text", cat.transform, true);
                cat.EngagedText = Obj("EngagedText", cat.transform, true, false);
                // The normal and engaged labels both carry the category's id, so they show the
                // same localized name.
                foreach (var label in new[] { cat.text, cat.EngagedText })
                {
                    var text = label.AddComponent<Text>();
                    text.font = UiFont;
                    label.AddComponent<LocalizeTextOnEnable>().LocalizationID = id;
                }
                cats.Add(cat);
                return cat;
            }
            void Slider(SettingsCategoryButton cat, string key, float min, float max, OptionsSlider.TextFillType fill = OptionsSlider.TextFillType.Default, bool audio = false)
            {
                // Only the object's name changes for Language; PlayerPrefKey below stays
                // "Language".
                var s = Add<OptionsSlider>(key == "Language" ? "LanguageSlider" : key, cat.MyPanel.transform, true);
                s.PlayerPrefKey = key;
                s.textFill = fill;
                s.slider = s.gameObject.AddComponent<Slider>();
                // The lists a slider picks from step one entry at a time.
                s.slider.wholeNumbers = fill != OptionsSlider.TextFillType.Default;
                s.slider.minValue = min;
                s.slider.maxValue = max;
                // The value text sits beside the slider in the panel, named for its key, e.g. "FoV
                // value".
                s.ValueText = Add<Text>(key + " value", cat.MyPanel.transform, true);
                // Refreshes the text on every change, including arrow-key steps from SliderKeys.
                s.slider.onValueChanged.AddListener(_ => s.FillText());
                s.gameObject.AddComponent<SliderKeys>().slider = s.slider;
                // Only the five volume sliders get OptionsAudioSlider.
                if (audio) s.gameObject.AddComponent<OptionsAudioSlider>();
                entries.Add(s.gameObject);
            }
            void Checkbox(SettingsCategoryButton cat, string key)
            {
                var c = Add<OptionsCheckbox>(key, cat.MyPanel.transform, true);
                c.PlayerPrefKey = key;
                c.Check = Add<Image>("Check", c.transform, true);
                entries.Add(c.gameObject);
            }

            var general = Category("General", "options_general");
            Slider(general, "FoV", 60, 120);
            Slider(general, "Brightness", 0, 100);
            Checkbox(general, "Crosshair");
            Checkbox(general, "Conversation Subtitles");
            Checkbox(general, "Bark Subtitles");
            var graphics = Category("Graphics", "options_graphics");
            // Quality runs 0 to 4 in whole steps, five positions; AA below has three, 0 to 2.
            Slider(graphics, "Quality", 0, 4, OptionsSlider.TextFillType.GraphicsQuality);
            Slider(graphics, "AA", 0, 2, OptionsSlider.TextFillType.AA);
            Checkbox(graphics, "Vertical Sync");
            var sound = Category("Audio", "options_audio");
            foreach (var key in new[] { "Master Volume", "VO Volume", "Music Volume", "Ambient Volume", "SFX Volume" })
                Slider(sound, key, 0, 100, audio: true);
            var controls = Category("Controls", "options_controls");
            Slider(controls, "Look Sensitivity", 1, 100);
            Checkbox(controls, "Invert Y Axis");
            var language = Category("Language", "options_language");
            // Language is a whole-number list from 0 to 1: two positions.
            Slider(language, "Language", 0, 1, OptionsSlider.TextFillType.Language);

            // These arrays must be filled before the reflective Awake call below, which reads
            // them.
            options.CategoryButtons = cats.ToArray();
            options.SettingsEntryGos = entries.ToArray();
            // The menu's Awake ran when Scenes.cs added it, before its entries existed: it looks them up again.
            typeof(OptionsMenu).GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(options, null);
        }

        /// <summary>
        /// Returns the credits root, hidden, which BuildMenus stores as the GameManager's Credits.
        /// </summary>
        static GameObject BuildCredits(Transform canvas)
        {
            var credits = Obj("Credits", canvas, true, false);
            Localized(Add<Text>("Title", credits.transform, true), "credits_title");
            Label(Button("CreditsBack", credits.transform, MultiPurposeButton.Purpose.CreditsBack), "menu_back");
            var ui = Obj("CreditsUI", credits.transform, true).AddComponent<CreditsUI>();
            ui.Names = Obj("Names", ui.transform, true).transform;
            ui.logsBody = Add<TextMeshProUGUI>("LogsBody", ui.transform, true);
            // Two credit entries; each name becomes a button under Names and its role the text
            // shown for it.
            foreach (var (name, role) in new[] { ("Design", "Story, quests and the shore.\nThe people who drew the world."), ("Music", "Songs and jingles.\nThe people who scored the journey.") })
            {
                var b = Button("Credit-" + name, ui.Names, MultiPurposeButton.Purpose.CreditName);
                var n = b.gameObject.AddComponent<CreditsNameButton>();
                n.EngagedArt = Obj("EngagedArt", b.transform, true, false);
                // This search runs before TitleEngaged is added, so it can only find the button's
                // own label.
                n.Title = b.GetComponentInChildren<Text>(true);
                n.TitleEngaged = Add<Text>("TitleEngaged", n.EngagedArt.transform, true);
                // The chained assignment gives both labels the same name, e.g. "Design".
                n.Title.text = n.TitleEngaged.text = name;
                // The role keeps its line break, so each description shows as two lines.
                n.Description = role;
            }
            return credits;
        }
    }
}
