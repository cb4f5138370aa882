/*
 * Runs the game's on-screen dialogue and message layer: conversation nodes with optional voice
 * clips and choice lists, plain and book-style modal windows, a radial menu, custom prefab
 * windows, zone titles, notifications, thought lines and tutorial prompts. One scene object stores
 * itself in the static `instance`, and the static entry points write through it, so they need
 * Awake to have run first. Static flags on EsInput (ConvoMode, ModalToggle, PlayerLock,
 * CursorLock) decide which window may open; they are set when a window opens and cleared when it
 * closes. Timed hiding uses Invoke by method name plus TweenManager tweens, and each element uses
 * the same string key to show and to hide. A conversation runs StartConversation, then DrawNode
 * for each node, whose coroutines either continue on their own or reveal choices, then
 * EndConversation.
 */
using Tweener;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System;
using UnityEngine.EventSystems;
using InControl;
using Quarirex;

public class DialogueInterpreter : MonoBehaviour {
    /// <summary>
    /// Set in DrawNode when the node has no valid choices. Cleared when choices appear and in
    /// EndConversation.
    /// </summary>
    public static bool WaitingForConvoClick = false;
    /// <summary>
    /// True from ShowTutorialButton until FinishShowTutorialButton. FinishShowTutorialButton
    /// returns at once while it is false.
    /// </summary>
    public static bool ShowingTutorial = false;
    static readonly Color DarkUI = new Color (0.04f, 0.04f, 0.04f, 0.8f);
    /// <summary>
    /// Start colours have zero alpha, so each tween fades in from invisible. The notification and
    /// thought panels reuse these zone colours.
    /// </summary>
    static readonly Color zoneStartCol = new Color (0f, 0f, 0f, 0f);
    static readonly Color zoneEndCol = new Color (0f, 0f, 0f, 0.75f);
    static readonly Color zoneTexStartCol = new Color (0.86f, 0.86f, 0.86f, 0f);
    static readonly Color zoneTexEndCol = new Color (0.86f, 0.86f, 0.86f, 1f);
    
    /// <summary>
    /// Only the height moves, from 0 to 120, so the icon grows vertically at a fixed width.
    /// </summary>
    static readonly Vector2 notifyIconStartSize = new Vector2 (120, 0);
    static readonly Vector2 notifyIconEndSize = new Vector2 (120, 120);
    
    /// <summary>
    /// Think raises the end height to 80 or 110 for long strings. The 750 width never changes.
    /// </summary>
    static readonly Vector2 thoughtsStartSize = new Vector2 (750, 0);
    static readonly Vector2 thoughtsEndSize = new Vector2 (750, 46);
    
    /// <summary>
    /// When set, ShowTutorialButton returns before touching any UI, and so do retries queued behind
    /// loading or a conversation.
    /// </summary>
    public bool SuppressAllTutorials;
    
    public TextMeshProUGUI SpeakText;
    public GameObject SpeakBox;
    public TextMeshProUGUI NameTagText; 
    public GameObject NameTagBox;
    
    public Image ZoneImage;
    public Text ZoneText;
    public Image NotifyImage;
    public Text NotifyText;
    public Image NotifyIcon;
    public RectTransform NotifyIconRect;
    
    public Image TutorialPanelImg;
    public Text TutorialText;
    public Image TutorialButtonImg;
    
    public GameObject ArtShopUi;
    public GameObject HomeopathyShopUi;
    public GameObject InglenookShopUi;
    public GameObject FeatherShopUi;
    public GameObject BlacksmithShopUi;
    public GameObject BookSellerStoreUi;
    public GameObject FishBuyShopUi;
    public GameObject FishSellShopUi;
    public GameObject CoatShopUi;
    public GameObject ExperimentalTeaShop;
	public GameObject OneGlowstoneShoptShopUi;
    public GameObject KaisShop;
    public GameObject ScragweedShop;
    public GameObject JunkShopUI;
    
    public GameObject OldPopsReleaseUI;
    public GameObject MomMemorialCallbackUI;
    public GameObject ExitMenuUI;
    
    /// <summary>
    /// True only during the frame a tutorial appears, because LateUpdate resets it every frame.
    /// </summary>
    public static bool StartedShowingTutorial = false;
    /// <summary>
    /// DrawNode calls GetComponent on this, so it must be assigned before any node is drawn.
    /// EndConversation clears it.
    /// </summary>
    public static NpcMotor speakingMotor = null;
    public static NpcMotor lastSpeakingMotor = null;
    
    /// <summary>
    /// Remembers which skin the last OpenModalWindow used. selectModalButton runs a frame later and
    /// needs it to pick the matching Cancel button.
    /// </summary>
    static bool bookSkin = false;
    
    public RectTransform ThoughtsRect;
    public Text ThinkText;
    
    public ChoiceList DialogueChoiceList;
    public ChoiceList genericCoiceList;
    /// <summary>
    /// Cached in Awake, where its height is collapsed to 0 while the choice list starts hidden.
    /// </summary>
    RectTransform ChoiceBoxRect;
    
    public GameObject RadialMenu;
    public static bool RadialMenuToggle = false;
    
    public TextMeshProUGUI TimeTxt;
    
    public static DialogueInterpreter instance;
    
    public GameObject ModalCanvas;
    public Text ModalBody;
    public Text ModalTitle;
    public GameObject ModalOk;
    public GameObject ModalCancel;
    public Text ModalOkText;
    public Text ModalCancelText;
    public Image ModalImage;
    
    public GameObject BookCanvas;
    public Text BookBody;
    public Text BookTitle;
    public GameObject BookOk;
    public GameObject BookCancel;
    public Text BookOkText;
    public Text BookCancelText;
    public Image BookImage;
    public Font DefaultBookFont;
    
    public PaintingCommissions paintingCommissionsUi;
    
    public MapPOIs mapPOIDrawer;
    
    /// <summary>
    /// OpenModalWindow sets both callbacks. OpenCustomWindow also writes its close callback into
    /// ModalCancelAction, so opening either window replaces the other's cancel callback.
    /// </summary>
    public static System.Action ModalOkAction;
    public static System.Action ModalCancelAction;
    [System.NonSerialized]
    public GameObject CustomUiInstance;

    /// <summary>
    /// The node coroutines compare their own node with this one to find out whether the
    /// conversation has already moved on.
    /// </summary>
    Conversations.Node CurrentNode;

    [HideInInspector]
    public GameObject kidPainting;

    /// <summary>
    /// Must run before any static entry point, since they all dereference `instance`.
    /// </summary>
    private void Awake() {
        instance = this;

        ChoiceBoxRect = DialogueChoiceList.GetComponent<RectTransform>();
        DialogueChoiceList.gameObject.SetActive(false);
        ChoiceBoxRect.sizeDelta = new Vector2(ChoiceBoxRect.sizeDelta.x, 0);

        PaintingCommissions.instance = paintingCommissionsUi;
        RadialMenuToggle = false;
        // A notice showing when the scene reloaded lost its FinishNotify with the old instance.
        notifying = false;
    }

    /// <summary>
    /// Refuses while a conversation, modal, painting theatrics or the options menu is active. Any
    /// active construction is cancelled before the menu opens.
    /// </summary>
    public static void OpenRadialMenu() {
        if (EsInput.ConvoMode) return;
        if (EsInput.ModalToggle) return;
        if (PaintingManager.ShowingTheatrics) return;
        if (EsInput.OptionsMenuToggle) return;
        if (Player.construction.ConstructionMode) Player.construction.CancelConstruction();

        EsInput.PlayerLock = true;
        if (!EsInput.Xmode) {
            EsInput.CursorLock = false;
        }

        // DayTime is counted in days from midnight of a zeroed DateTime, so a value of 0.75
        // becomes 18:00.
        var timeofday = new DateTime().AddDays(TimeCycler.DayTime);
        string timeString = timeofday.ToShortTimeString();
        if (PlayerPrefs.GetString("Language")=="English") {
            // Text from character index 4 on is drawn at size 28. For "6:00 PM" this gives
            // "6:00<size=28> PM", which shrinks the suffix.
            timeString = timeString.Insert(4, "<size=28>");
        } else {
            // Every other language uses a 24-hour clock, for example "18:00".
            timeString = timeofday.ToString("HH:mm");
        }
        
        instance.TimeTxt.text = timeString;
        
        instance.RadialMenu.SetActive(true);
        // Setting ModalToggle makes the other openers refuse, and it lets CloseModalWindow run,
        // which also closes this menu.
        EsInput.ModalToggle = true;
        Inspiration.Show();
        RadialMenuToggle = true;
    }

    /// <summary>
    /// Does not release PlayerLock. CloseModalWindow calls this when the menu is open and handles
    /// the lock itself.
    /// </summary>
    public static void CloseRadialMenu() {        
        instance.RadialMenu.SetActive(false);
        EsInput.ModalToggle = false;
        Inspiration.Hide();
        RadialMenuToggle = false;
    }
    
    /// <summary>
    /// Returns null when blocked by a conversation, a modal or theatrics, so callers must check the
    /// result. Unlike OpenRadialMenu, this does not check the options menu.
    /// </summary>
    public static GameObject OpenCustomWindow(GameObject UIPrefab, System.Action onCloseAction = null) {
        if (EsInput.ConvoMode) return null;
        if (EsInput.ModalToggle) return null;
        if (PaintingManager.ShowingTheatrics) return null;
        if (Player.construction.ConstructionMode) Player.construction.CancelConstruction();
        
        EsInput.PlayerLock = true;
        if (!EsInput.Xmode) {
            EsInput.CursorLock = false;
        }

        // This local shadows the static field, which is why the singleton is written in full
        // below. Placing it as first sibling draws it behind the canvas's other children.
        GameObject instance = Instantiate(UIPrefab, DialogueInterpreter.instance.transform);
        instance.transform.SetAsFirstSibling();
        
        DialogueInterpreter.instance.CustomUiInstance = instance;
        
        AudioManager.Play("Menu_Recipe");
        EsInput.ModalToggle = true;

        if (EsInput.Xmode) {
            UiInput.DelayedSelectTopMostButton();
        }

        // Overwrites any earlier cancel callback, including one left by OpenModalWindow.
        ModalCancelAction = onCloseAction;
        return instance;
    }
    
    public static void OpenModalWindow(string title, string body, int fontSize = 24
        , string cancelText = "Close", string okText = "Okay"
        , System.Action cancel = null, System.Action ok = null
        , Sprite sprite = null, bool useBookSkin = false, Font customFont = null)
    {
        // The defaults are localised before the guard checks. A caller who passes the literal
        // "Close" or "Okay" also gets the translation.
        if (cancelText == "Close") cancelText = Localization.GetTranslation("close");
        if (okText == "Okay") okText = Localization.GetTranslation("okay");

        // Unlike the radial menu and custom window, this opener does not check the options menu.
        if (EsInput.ConvoMode) return;
        if (EsInput.ModalToggle) return;
        if (PaintingManager.ShowingTheatrics) return;
        bookSkin = useBookSkin;
        if (Player.construction.ConstructionMode) Player.construction.CancelConstruction();

        // Bodies can carry {newline} and {tab} placeholders, which become a real line break and a
        // tab.
        body = body.Replace("{newline}", System.Environment.NewLine);
        body = body.Replace("{tab}", "\t");

         if (bookSkin) {
             instance.BookBody.fontSize = fontSize;
             instance.BookBody.font = customFont == null ? instance.DefaultBookFont : customFont;
             instance.BookBody.text = body;
             if (!string.IsNullOrEmpty(title)) {
                 instance.BookTitle.text = title;
                 instance.BookTitle.gameObject.SetActive(true);
             } else {
                 instance.BookTitle.gameObject.SetActive(false);
             }
             instance.BookOkText.text = okText;
             instance.BookCancelText.text = cancelText;
             instance.BookImage.sprite = sprite;
         } else {
             instance.ModalBody.fontSize = fontSize;
             instance.ModalBody.text = body;
             instance.ModalTitle.text = title;
             instance.ModalOkText.text = okText;
             instance.ModalCancelText.text = cancelText;
             instance.ModalImage.sprite = sprite;
         }

        // Both image holders are toggled whatever the skin, so the hidden canvas stays in step
        // with the shown one.
        instance.ModalImage.transform.parent.gameObject.SetActive(sprite != null);
        instance.BookImage.transform.parent.gameObject.SetActive(sprite != null);

        ModalCancelAction = cancel;
        ModalOkAction = ok;

        // The OK button only shows when a callback was given. Cancel is always available.
        instance.BookOk.SetActive(ModalOkAction != null);
        instance.ModalOk.SetActive(ModalOkAction != null);

        EsInput.PlayerLock = true;
        if (!EsInput.Xmode) {
            EsInput.CursorLock = false;
        }
        if (bookSkin) {
            instance.BookCanvas.SetActive(true);
        } else {
            instance.ModalCanvas.SetActive(true);
        }
        
        AudioManager.Play("Menu_Recipe");
        EsInput.ModalToggle = true;

        if (EsInput.Xmode) {
            // Selection is delayed one frame, after the canvas has been activated.
            EsInvoke.NextFrame(instance.selectModalButton);
        }
    }

    /// <summary>
    /// Gamepad focus goes to Cancel, never OK, so a stray confirm press does not run ModalOkAction.
    /// </summary>
    private void selectModalButton() {
        if (bookSkin) {
            UiInput.Selected = instance.BookCancel.GetComponent<MultiPurposeButton>();
        } else {
            UiInput.Selected = instance.ModalCancel.GetComponent<MultiPurposeButton>();
        }
    }
    
    /// <summary>
    /// Does nothing if no modal is marked open. It closes both skins, the radial menu and painting
    /// commissions together, because ModalToggle tracks them as one state.
    /// </summary>
    public static void CloseModalWindow() {
        if (!EsInput.ModalToggle) return;
        
        // PlayerLock stays on while the inventory, a conversation or the main menu still needs it.
        if (!EsInput.InvToggle && !EsInput.ConvoMode && !GameManager.isMainMenuOpen) {
            EsInput.PlayerLock = false;
        }

        if (instance.RadialMenu.activeSelf) {
            CloseRadialMenu();
        }

        AudioManager.Play("button_soft1");

        instance.ModalCanvas.SetActive(false);
        instance.BookCanvas.SetActive(false);
        EsInput.ModalToggle = false;
        PaintingCommissions.Close();
    }

    /// <summary>
    /// Hides the speech box whenever the object is enabled. It also subscribes to the painting
    /// events that OnDisable removes, which keeps the subscriptions balanced.
    /// </summary>
    private void OnEnable() {
        SpeakBox.gameObject.SetActive(false);

        PaintingManager.OnPaint += OnPaint;
        PaintingManager.OnFinishPaint += OnFinishPaint;
    }


    private void OnDisable() {
        PaintingManager.OnPaint -= OnPaint;
        PaintingManager.OnFinishPaint -= OnFinishPaint;
    }
    
    /// <summary>
    /// Holds the ids of every node drawn since the last StartConversation, repeats included.
    /// </summary>
    public static List<string> NodeHistory = new List<string>();

    /// <summary>
    /// Setting ConvoMode blocks modals, the radial menu and custom windows, and it defers
    /// tutorials. The name tag is filled only if speakingMotor was assigned before this call.
    /// </summary>
    public void StartConversation(){
        NodeHistory.Clear();
        
        BarkManager.BarkCanvas.SetActive(false);
        
        EsInput.PlayerLock = true;
        if (!EsInput.Xmode) {
            EsInput.CursorLock = false;
        }

        EsInput.ClosePlayerMenus();
        EsInput.ConvoMode = true;

        NameTagBox.SetActive(true);
        if (DialogueInterpreter.speakingMotor != null)
            this.NameTagText.text = Localization.GetTranslation(DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NameTag);
    }

    public void EndConversation() {
        // Bark subtitles come back only when the "Bark Subtitles" preference is 1.
        if (PlayerPrefs.GetInt("Bark Subtitles") == 1) {
            BarkManager.BarkCanvas.SetActive(true);
        }
        
        AudioManager.Play("button_soft1");
        
        EsInput.PlayerLock = false;
        EsInput.CursorLock = true;
        EsInput.ConvoMode = false;

        SpeakBox.gameObject.SetActive(false);

        Player.cam.GetComponent<DofSelect>().Select(null, false);
        // Restores the camera's field of view to the player's "FoV" preference over one second,
        // undoing any zoom during the conversation.
        TweenManager.Tween("fov", Player.cam, (float x) => Player.cam.fieldOfView = x
            , Player.cam.fieldOfView, PlayerPrefs.GetInt("FoV"), 1f);

        NameTagBox.SetActive(false);

        WaitingForConvoClick = false;
        if (DialogueInterpreter.speakingMotor) {
            // An NPC that approached the player or stood idle may return to its schedule and
            // receives "OnSpeakEnded" by SendMessage. Any other behaviour just drops its
            // destination states.
            if (speakingMotor.Behaviour == NpcMotor.BEHAVIOUR.ApproachPlayer || (int)speakingMotor.Behaviour == (int)NpcMotor.BEHAVIOUR.ApproachPlayer || speakingMotor.Behaviour == NpcMotor.BEHAVIOUR.Idle) {
                if (speakingMotor.ReturnToScheduleAfterConversationEnd) {
                    speakingMotor.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
                    speakingMotor.RefreshSchedule();
                }
                speakingMotor.gameObject.SendMessage("OnSpeakEnded", speakingMotor, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                speakingMotor.DisengageDestinationStates();
            }
            speakingMotor.LookTarget = null;
            speakingMotor = null;
        }
        
        // After each conversation, the second PoisonVeggies quest entry is logged when ZuccSavior
        // is unset and the other four tokens are all set.
        if (!Tokens.GetBool("ZuccSavior") &&
            Tokens.GetBool("RitualTuber") &&
            Tokens.GetBool("FoundChatterZuc") &&
            Tokens.GetBool("FoundSickZuc") &&
            Tokens.GetBool("HorfDone")) {
            QuestLog.Log("PoisonVeggiesTitle", "PoisonVeggiesLog2", false);
        }
    }

    /// <summary>
    /// Runs a linear scan of NodeHistory by id, so it only knows about the current conversation.
    /// </summary>
    public static bool HeardNodeBody(Conversations.Node node) {
        for (var i = 0; i < NodeHistory.Count; i++) {
            if (NodeHistory[i] == node.Id) {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// While a notification is shown, later Notify calls wait in coroutines. When this clears, the
    /// first waiter to run sets it again and the rest keep waiting, so notices appear one at a
    /// time.
    /// </summary>
    static bool notifying = false;
    /// <summary>
    /// True while a thought is shown. It drives duplicate suppression in Think and the waiting in
    /// WaitForLoadThinLocalizedCo.
    /// </summary>
    static bool thinking = false;

    /// <summary>
    /// The node is recorded before anything else, so HeardNodeBody already counts it while the node
    /// is displayed.
    /// </summary>
    public void DrawNode(Conversations.Node node) {
        CurrentNode = node;
        
        NodeHistory.Add(node.Id);
        
        AudioSource source = speakingMotor.GetComponent<AudioSource>();
        AudioClip clip = null;
        if (source != null) {

            string Name = speakingMotor.GetComponent<CanSpeak>().NameTag;
            // The two owl sister names are swapped before the folder lookup. A speaker tagged "Owl
            // Sister 1" loads clips from "Owl Sister 2/<node id>", and the reverse.
            if (Name == "Owl Sister 1") {
                Name = "Owl Sister 2";
            } else if (Name == "Owl Sister 2") {
                Name = "Owl Sister 1";
            }
            
            string nameFolder = speakingMotor.GetComponent<CanSpeak>().UseMiscVOFolder ? "Misc" : Name;
            
            // Clips are looked up by node id under Resources, in the speaker's folder or in
            // "Misc". When no clip is found, the source is stopped and emptied, so the previous
            // line does not carry on.
            clip = Resources.Load(nameFolder + "/" + node.Id, typeof(AudioClip)) as AudioClip;
            
            if (clip != null) {
                source.clip = clip;
                source.Play();
            }
            else {
                source.Stop();
                source.clip = null;
            }
        }

        UiInput.Selected = null;
        
        // The speech box appears when there is no voice clip or when conversation subtitles are
        // turned on. It stays hidden while the painting offering menu is open.
        if (clip == null || PlayerPrefs.GetInt("Conversation Subtitles") == 1) {
            if (!EsInput.PaintingOfferingMenuToggle) {
                SpeakBox.gameObject.SetActive(true);
            }
        }

        DialogueChoiceList.transform.parent.gameObject.SetActive(false);

        // With valid choices and an empty body, choices show at once. With choices and a body,
        // they wait for a click or the clip's end. With no choices but a clip, the conversation
        // continues by itself after the clip. With neither, no coroutine starts and only
        // WaitingForConvoClick is set.
        if (ConversationManager.ContainsValidChoices(node) && string.IsNullOrEmpty(node.Body)) {
            ShowDialogueChoices(node);
        }
        else if (ConversationManager.ContainsValidChoices(node)) {
            StartCoroutine(ShowChoicesOnClickOrClipEnd(node, source));
        } else if (clip != null) {
            StartCoroutine(ContinueOnClipEnd(node, source));
        }

        if (!ConversationManager.ContainsValidChoices(node)) {
            WaitingForConvoClick = true;
        }
        
        string say = string.Empty;
        
        if (!string.IsNullOrEmpty(node.Body)) {
            // The text comes from translating the node id. Body is only tested for emptiness.
            say = Localization.GetTranslation(node.Id);
        }
        
        SpeakText.text = say.Replace("{newline}", System.Environment.NewLine);

        FacialActing.NewNodeCallback();
    }

    /// <summary>
    /// Skipped during recorder playback. It waits for the clip to finish plus 0.4 s, then gives up
    /// if the node changed, the conversation ended, the choice list is open or another menu took
    /// over.
    /// </summary>
    private IEnumerator ContinueOnClipEnd(Conversations.Node node, AudioSource source) {
        if (PlayRecorder.isPlayingBack) {
            yield break;
        }

        while (source.isPlaying) {
            yield return null;
        }
        
        yield return new WaitForSeconds(0.4f);

        if (node != CurrentNode || speakingMotor == null || DialogueChoiceList.gameObject.activeInHierarchy) {
            yield break;
        }
        
        if (EsInput.ChoiceListMode || EsInput.ModalToggle || EsInput.PaintingOfferingMenuToggle) {
            yield break;
        }
        
        // The continue is recorded as an event before output 0 is taken, so playback sees the same
        // step.
        PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.ConvoContinue0);
        ConversationManager.Continue(0);
    }

    /// <summary>
    /// During playback the recorder decides when choices appear. Because of the 0.2 s wait, a mouse
    /// click only counts if it happens after the wait.
    /// </summary>
    private IEnumerator ShowChoicesOnClickOrClipEnd(Conversations.Node node, AudioSource source) {
        if (PlayRecorder.isPlayingBack) {
            StartCoroutine(ShowChoicesOnPlayRecorderContinue(node));
            yield break;
        }
        
        WaitingForConvoClick = false;
        yield return new WaitForSeconds(0.2f);

        if (source != null && source.clip != null) {
            // With a voice clip, choices appear on a click, on the Action1 button or when the clip
            // ends. Only a mouse click is recorded as SkipDialogue.
            while (!Input.GetMouseButtonDown(0) && !InputManager.ActiveDevice.Action1 && source.isPlaying) {
                yield return null;
            }

            if (Input.GetMouseButtonDown(0)) {
                PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.SkipDialogue);
            }
        } else {
            while (!Input.GetMouseButtonDown(0) && !InputManager.ActiveDevice.Action1) {
                yield return null;
            }
        }
        
        ShowDialogueChoices(node);

        if (EsInput.Xmode) {
            UiInput.SelectTopMostButton();
        }
    }
    
    /// <summary>
    /// Waits until the recorder's skipDialogue flag is set, then shows the choices without any
    /// player input.
    /// </summary>
    private IEnumerator ShowChoicesOnPlayRecorderContinue(Conversations.Node node) {
        WaitingForConvoClick = false;
        while (!PlayRecorder.skipDialogue) {
            yield return null;
        }
        
        ShowDialogueChoices(node);
    }

    /// <summary>
    /// Each output gets its own closure. C# gives each foreach iteration a fresh variable, so every
    /// button continues with its own output, matched by index to ChoiceIds.
    /// </summary>
    private void ShowDialogueChoices(Conversations.Node node) {
        WaitingForConvoClick = false;
        SpeakBox.gameObject.SetActive(false);

        DialogueChoiceList.gameObject.SetActive(true);

        var choiceActions = new List<Action>();
        foreach (var output in node.Outputs) {
            choiceActions.Add(() => {ConversationManager.Continue(output);});
        }

        DialogueChoiceList.Open(node.ChoiceIds.ToArray(), choiceActions.ToArray(), false, true);
    }

    /// <summary>
    /// Every zone name containing "Hotspring" shares one translated title.
    /// </summary>
    public static void EnterZone(string say) {
        if (say.Contains("Hotspring")) {
            say = Localization.GetTranslation("Hotspring Discovered");  
        } else {
            say = Localization.GetTranslation(say);
        }
        
        string zone = string.Empty;
        
        // Letter-spaces the title: each character is followed by a space, and whitespace becomes
        // three spaces. "Old Town" becomes "O L D    T O W N" once the trailing space is cut and
        // the text is uppercased.
        foreach(char c in say) {
            if (Char.IsWhiteSpace(c)) {
                zone += "   ";
            } else {
                zone += c + " ";
            }
        }

        // Needs a non-empty translation, because Substring is given Length - 1.
        zone = zone.Substring(0, zone.Length - 1).ToUpper();

        instance.ZoneText.text = zone;

        TweenManager.Tween("ZoneImage", instance.ZoneImage, (c) => { instance.ZoneImage.color = c; }, zoneStartCol, zoneEndCol, 3f);
        TweenManager.Tween("ZoneText", instance.ZoneText, (c) => { instance.ZoneText.color = c; }, zoneTexStartCol, zoneTexEndCol, 3f);

        instance.ZoneImage.gameObject.SetActive(true);
        // A new zone entry cancels the pending fade-out, so the 6 s hold restarts.
        instance.CancelInvoke("FinishZoneEntry");
        instance.Invoke("FinishZoneEntry", 6);
    }

    /// <summary>
    /// Fades both elements back to zero alpha. The image object stays active but invisible.
    /// </summary>
    void FinishZoneEntry() {
        TweenManager.Tween("ZoneImage", ZoneImage, (c) => { ZoneImage.color = c; }, zoneEndCol, zoneStartCol, 3f);
        TweenManager.Tween("ZoneText", ZoneText, (c) => { ZoneText.color = c; }, zoneTexEndCol, zoneTexStartCol, 2f);
    }

    IEnumerator WaitToNotify(System.Action action) {
        while (notifying) {
            yield return null;
        }
        action();
    }

    /// <summary>
    /// If a notice is already showing, this same call is retried once `notifying` clears.
    /// </summary>
    public static void Notify(string say, string icon, string Sound = null) {
        if (notifying) { // notifying
            instance.StartCoroutine(instance.WaitToNotify(()=> { Notify(say, icon, Sound); }));
            return;
        }
        notifying = true;
        
        instance.NotifyText.text = say;
        instance.NotifyIcon.sprite = Sprites.GetSprite(icon);

        if (Sound != null) {
            AudioManager.Play(Sound);
        }

        TweenManager.Tween("NotifyImageCol", instance.NotifyImage, (c) => { instance.NotifyImage.color = c; }, DialogueInterpreter.zoneStartCol, DialogueInterpreter.zoneEndCol, 0.5f);
        TweenManager.Tween("NotifyIconRect", instance.NotifyIconRect, (v2) => { instance.NotifyIconRect.sizeDelta = v2; }, notifyIconStartSize, notifyIconEndSize, 0.25f);

        TweenManager.Tween("NotifyTextCol", instance.NotifyText, (c) => { instance.NotifyText.color = c; }, DialogueInterpreter.zoneTexStartCol, DialogueInterpreter.zoneTexEndCol, 0.5f);

        // Cancels both pending invokes, so no fade-out from an earlier notice can cut this one
        // short. The panel becomes active 0.15 s after the tweens start.
        instance.CancelInvoke("ActivateNotifyDelay");
        instance.CancelInvoke("FinishNotify");
        instance.Invoke("ActivateNotifyDelay", 0.15f);
        instance.Invoke("FinishNotify", 6f);
    }

    void ActivateNotifyDelay() {
        NotifyImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// `notifying` clears right away, not after the 0.5 s fade. A queued notice can therefore start
    /// while this one fades, on the same tween keys.
    /// </summary>
    void FinishNotify() {
        TweenManager.Add(new Tween("NotifyImageCol", NotifyImage, (c) => { NotifyImage.color = c; }, zoneEndCol, zoneStartCol, 0.5f, Tween.LerpType.Hermite) {
            endAction = ()=> { NotifyImage.gameObject.SetActive(false); }
        });
        TweenManager.Tween("NotifyIconRect", NotifyIconRect, (v2) => { NotifyIconRect.sizeDelta = v2; }, notifyIconEndSize, notifyIconStartSize, 0.25f);
        TweenManager.Tween("NotifyTextCol", NotifyText, (c) => { NotifyText.color = c; }, zoneTexEndCol, zoneTexStartCol, 0.5f);
        
        notifying = false;
    }
    
    /// <summary>
    /// Used when a thought must wait for a scene load to finish.
    /// </summary>
    public static void WaitForLoadThinkLocalized(string ID)  {
        instance.StartCoroutine(instance.WaitForLoadThinLocalizedCo(ID));
    }
    
    /// <summary>
    /// Waits 0.2 s, then for scene loading to end, then for any current thought to finish, before
    /// showing the translated text.
    /// </summary>
    IEnumerator WaitForLoadThinLocalizedCo(string ID)  {
        yield return new WaitForSeconds(0.2f);
        while (EsSceneManager.isLoading) {
            yield return null;
        }
        
        while (thinking) {
            yield return null;
        }
        
        ThinkLocalized(ID);
    }
    
    /// <summary>
    /// Empty ids are ignored. Any other id is translated and shown through Think.
    /// </summary>
    public static void ThinkLocalized(string ID) {
        if (string.IsNullOrEmpty(ID)) {
            return;
        }

        Think(Localization.GetTranslation(ID));
    }
    
    public static void Think(string say) {
        if (thinking && instance.ThinkText.text == say) {
            // ignore multiple sends of the same thought message, which makes it easier to construct Quests.
            return;
        }
        
        if (string.IsNullOrEmpty(say)) {
            return;
        }

        thinking = true;

        instance.ThinkText.text = say;

        var endSize = thoughtsEndSize;
        var time = 6f;
        // Longer thoughts get a taller box and more time. A 60-character line gets height 80 for 8
        // s, and a 100-character line meets both tests and ends at height 110 for 10 s.
        if (say.Length > 55) {
            endSize.y = 80;
            time = 8;
        }
        if (say.Length > 95) {
            endSize.y = 110;
            time = 10;
        }

        TweenManager.Tween("ThoughtsRect", instance.ThoughtsRect, (v2) => { instance.ThoughtsRect.sizeDelta = v2; }
            , thoughtsStartSize, endSize, 0.3f);

        TweenManager.Tween("ThinkTextCol", instance.ThinkText, (c) => { instance.ThinkText.color = c; }, DialogueInterpreter.zoneTexStartCol, DialogueInterpreter.zoneTexEndCol, 0.35f);
        // Cancelling both invokes first means a new thought restarts the hide timer instead of
        // being hidden by the old one.
        instance.CancelInvoke("ActivateThinkDelay");
        instance.CancelInvoke("FinishThinking");
        instance.Invoke("ActivateThinkDelay", 0.15f);
        instance.Invoke("FinishThinking", time);
    }

    void ActivateThinkDelay() {
        ThoughtsRect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Cancels its own pending invokes, so a direct call does not hide the next thought early.
    /// `thinking` clears before the 0.3 s shrink ends.
    /// </summary>
    void FinishThinking() {
        CancelInvoke("ActivateThinkDelay");
        CancelInvoke("FinishThinking");

        TweenManager.Add(new Tweener.Tween("ThoughtsRect", ThoughtsRect, (v2) => { ThoughtsRect.sizeDelta = v2; }
            , thoughtsEndSize, thoughtsStartSize, 0.3f, Tweener.Tween.LerpType.Hermite) {
            endAction = ()=> { ThoughtsRect.gameObject.SetActive(false); }
        });

        TweenManager.Tween("ThinkTextCol", ThinkText, (c) => { ThinkText.color = c; }, DialogueInterpreter.zoneTexEndCol, DialogueInterpreter.zoneTexStartCol, 0.35f);
        thinking = false;
    }

    /// <summary>
    /// Translates the id, then shows the tutorial as ShowTutorialButton does.
    /// </summary>
    public static void ShowTutorialButtonLocalized(string sayId, string icon, bool hold = false) {
        var translated = Localization.GetTranslation(sayId);
        ShowTutorialButton(translated, icon, hold);
    }
    
    /// <summary>
    /// Dropped during recorder playback or when suppressed. During a scene load or a conversation,
    /// it is retried by a coroutine that calls this method again, so every check runs anew.
    /// </summary>
    public static void ShowTutorialButton(string say, string icon, bool hold = false) {
        if (PlayRecorder.isPlayingBack) {
            return;
        }
        
        if (instance.SuppressAllTutorials) {
            return;
        }
        
        if (EsSceneManager.isLoading) {
            instance.StartCoroutine(instance.WaitUntilLoadingIsDone(say, icon, hold));
            return;
        }

        if (EsInput.ConvoMode) {
            instance.StartCoroutine(instance.WaitForConvoTut(say, icon, hold));
            return;
        }

        instance.TutorialText.text = say;

        // The icon name must resolve to a sprite, because its rect is read next.
        var iconSprite = Sprites.GetSprite(icon);
        instance.TutorialButtonImg.sprite = iconSprite;

        // Height is fixed at 60 and width follows the sprite's aspect. A 120×60 sprite has ratio 2
        // and becomes 120×60.
        var ratio = iconSprite.rect.width / iconSprite.rect.height;
        instance.TutorialButtonImg.rectTransform.sizeDelta = new Vector2(60 * ratio, 60);

        TweenManager.Tween("TutorialPanelCol", instance.TutorialPanelImg, (c) => { instance.TutorialPanelImg.color = c; },
            UnityEngine.Color.clear, DarkUI, 0.6f);
        TweenManager.Tween("TutorialImageCol", instance.TutorialButtonImg, (c) => { instance.TutorialButtonImg.color = c; },
            UnityEngine.Color.clear, UnityEngine.Color.white, 0.8f);
        TweenManager.Tween("TutorialTextCol", instance.TutorialText, (c) => { instance.TutorialText.color = c; },
            UnityEngine.Color.clear, UnityEngine.Color.white, 0.6f);
        instance.TutorialPanelImg.gameObject.SetActive(true);

        ShowingTutorial = true;
        StartedShowingTutorial = true;
        // A held tutorial ignores the 8 s auto-hide and only closes when FinishShowTutorialButton
        // is called with endHold true.
        holdTut = hold;

        instance.CancelInvoke("SimpleFinishShowTutorialButton");
        instance.Invoke("SimpleFinishShowTutorialButton", 8);
    }

    /// <summary>
    /// The timer uses unscaled time, so it still advances when timeScale is 0. If loading lasts
    /// over 10 s, the tutorial is dropped.
    /// </summary>
    private IEnumerator WaitUntilLoadingIsDone(string say, string icon, bool hold) {
        float timer = 0;
        bool cancel = false;
        while (EsSceneManager.isLoading) {
            timer += Time.unscaledDeltaTime;
            if (timer > 10f) {
                cancel = true;
                break;
            }
            yield return null;
        }

        if (cancel) {
            yield break;
        }

        ShowTutorialButton(say, icon, hold);
    }

    /// <summary>
    /// Polls every frame until the conversation ends, with no time limit.
    /// </summary>
    private IEnumerator WaitForConvoTut(string say, string icon, bool hold) {
        while (EsInput.ConvoMode) {
            yield return null;
        }

        ShowTutorialButton(say, icon, hold);
    }

    static bool holdTut = false;
    
    /// <summary>
    /// Exists because Invoke can only call a parameterless method by name. It passes endHold false,
    /// so held tutorials survive it.
    /// </summary>
    void SimpleFinishShowTutorialButton() {
        FinishShowTutorialButton(false);
    }
    /// <summary>
    /// Returns early when no tutorial is shown, or when one is held and endHold is false. Passing
    /// instant shortens the fade from 0.7 s to 0.05 s. The panel stays active at clear colour.
    /// </summary>
    public static void FinishShowTutorialButton(bool instant = false, bool endHold = false) {
        if (!ShowingTutorial)
            return;
        
        if (!endHold && holdTut) {
            return;
        }
        
        float length = 0.7f;
        
        if (instant) {
            length = 0.05f;
        }

        instance.CancelInvoke("SimpleFinishShowTutorialButton");
        TweenManager.Tween("TutorialPanelCol", instance.TutorialPanelImg, (c) => { instance.TutorialPanelImg.color = c; },
            DarkUI, UnityEngine.Color.clear, length);
        TweenManager.Tween("TutorialImageCol", instance.TutorialButtonImg, (c) => { instance.TutorialButtonImg.color = c; },
            UnityEngine.Color.white, UnityEngine.Color.clear, length);
        TweenManager.Tween("TutorialTextCol", instance.TutorialText, (c) => { instance.TutorialText.color = c; },
            UnityEngine.Color.white, UnityEngine.Color.clear, length);

        ShowingTutorial = false;
        holdTut = false;
    }

    /// <summary>
    /// Runs after every Update in the frame, so only scripts that ran later in the same frame as
    /// the tutorial see StartedShowingTutorial as true.
    /// </summary>
    void LateUpdate() {
        StartedShowingTutorial = false;
    }
    void Update(){
    }

    /// <summary>
    /// `yield return 0` waits one frame, so PauseConvo clears on the frame after the coroutine
    /// starts.
    /// </summary>
    public IEnumerator unpauseNextFrame() {
        yield return 0;
        ConversationManager.PauseConvo = false;
    }

    /// <summary>
    /// Hides this whole canvas while painting runs. OnFinishPaint shows it again.
    /// </summary>
    void OnPaint() {
        GetComponent<Canvas>().enabled = false;
    }

    void OnFinishPaint() {
        GetComponent<Canvas>().enabled = true;
    }
}
