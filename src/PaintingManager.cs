/*
 * Runs the painting loop: a carousel of canvases parented to the camera, a resizable frame for
 * composing a shot, and the capture that turns the framed screen area into a Painting. Open builds
 * the menu from Paintings or Offerings. PickCanvas records whether a blank canvas or an existing
 * painting was chosen, then closes the menu and calls EnterPaintMode. CreatePainting spends
 * inspiration and starts TakeScreenshot, which reads the filtered frame, tags it with nearby
 * places and objects, and hands it to ShowPaintingTheatrics for the easel reveal. Static methods
 * reach instance fields through instance, which Awake sets, along with resetting the shared static
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quarirex;
using InControl;
using UnityEngine;
using Random = UnityEngine.Random;

public class PaintingManager : MonoBehaviour
{
    public delegate void PaintAction();
    public delegate void FinishPaintAction();

    /// <summary>
    /// Raised by CreatePainting after the frame overlay is removed and before the capture coroutine
    /// starts. Awake does not clear static events, so subscribers persist across scene loads.
    /// </summary>
    public static event PaintAction OnPaint;
    /// <summary>
    /// Raised at the end of TakeScreenshot, after interactives, bark subtitles and the crosshair
    /// are restored and before the painting is shown or stored.
    /// </summary>
    public static event FinishPaintAction OnFinishPaint;

    public Color colorMatch;
    public Color colorMatch2;
    public GameObject CanvasPrefab;
    public GameObject HungCanvasPrefabSquare;
    public GameObject HungCanvasPrefabWide;
    public GameObject HungCanvasPrefabDoubleWide;
    public GameObject HungCanvasPrefabTall;
    public GameObject HungCanvasPrefabDoubleTall;
    public LayerMask ObjectBlockingMask;
    public LayerMask EaselDropMask;
    public GameObject PaintingFramePrefab;
    public RectTransform PaintingFrameDebug;
    public GameObject IconPrefab;
    public Texture2D EaselIconTexture;
    public GameObject EaselPrefab;
    public GameObject CanvasOnlyPrefab;

    public GameObject ScrollCanvas;

    public Texture2D SilverDreamPainting;
    public Texture2D BlueDreamPainting;
    public Texture2D RedDreamPainting;

    /// <summary>
    /// Paintings the player owns. Given paintings stay in the list with wasGiven set, and display
    /// and offering lookups skip them.
    /// </summary>
    public static List<Painting> Paintings = new List<Painting>();
    /// <summary>
    /// Filled by HasPaintingFromPlace and HasPaintingWithObject, shown by Open in the offering
    /// menus, and replaced with an empty list by ClearOfferings.
    /// </summary>
    public static List<Painting> Offerings = new List<Painting>();

    private PaintingMenuUI paintingMenuUiInstance = null;

    /// <summary>
    /// The setter clamps to the range from (int)(Screen.height * 0.4) - 1 up to the screen width.
    /// At 1920x1080 the cast gives 432, so the range is 431..1920.
    /// </summary>
    public static int frameWidth
    {
        get { return m_frameWidth; }
        set { m_frameWidth = Mathf.Clamp(value, (int)(Screen.height * minimumSizeRatio) - 1, Screen.width); }
    }

    /// <summary>
    /// Same lower bound as the width, but capped at the screen height: at 1080 pixels tall the
    /// range is 431..1080.
    /// </summary>
    public static int frameHeight
    {
        get { return m_frameHeight; }
        set { m_frameHeight = Mathf.Clamp(value, (int) (Screen.height * minimumSizeRatio) - 1, Screen.height); }
    }

    /// <summary>
    /// Selects which dimension IncreaseFrameSize and DecreaseFrameSize change. ResetDimensions sets
    /// it back to width.
    /// </summary>
    public static bool adjustHeight = false;
    private const int frameIncrement = 50;
    private const float minimumSizeRatio = 0.4f;
    private static GameObject paintingFrameInstance = null;
    /// <summary>
    /// Scales the base (1.73, 1, 1) by fieldOfView^1.15 * 0.0082. At a field of view of 60 the
    /// factor is about 110.8 * 0.0082 ≈ 0.91, giving an x of about 1.57.
    /// </summary>
    private static Vector3 frameDefaultScale
    {
        get { return m_frameDefaultScale * Mathf.Pow(Camera.main.fieldOfView, 1.15f) * 0.0082f; }
    }

    private static Vector3 m_frameDefaultScale = new Vector3(1.73f, 1, 1);
    /// <summary>
    /// Used as the carousel slot width, the easel's forward offset and the rightward scroll
    /// velocity.
    /// </summary>
    private const float paintingPopulationSpacing = 1.1f;
    /// <summary>
    /// Set at the end of Open and cleared in LateUpdate, so OfferPainting does nothing in the frame
    /// in which the menu opened.
    /// </summary>
    private static bool menuOpenThisFrame = false;
    private static Transform paintingMenuTrans = null;

    public static Painting LastPaintingGiven;

    public static bool OverQuickCraftButton = false;

    /// <summary>
    /// Set by PickCanvas. Null means a blank canvas was picked, and CreatePainting then spends a
    /// Canvas item. Otherwise CreatePainting removes this painting from Paintings.
    /// </summary>
    private static Painting PaintOverCandidate = null;

    private bool momOffering = false;

    public CameraFilterPack_Pixelisation_OilPaintHQ oilPaintFilter;

    /// <summary>
    /// Target length in pixels of the longer side of a captured painting.
    /// </summary>
    private int m_ImageSize = 1000;

    public RenderTexture PlayerPainting;

    public int ImageSize
    {
        get { return m_ImageSize; }
    }

    private static int m_frameWidth;
    private static int m_frameHeight;

    public static PaintingManager instance;
    private static GameObject scrollCanvasInstance = null;

    public MenuType CurrentMenuType = MenuType.View;
    /// <summary>
    /// Set by the mother-offering path in Close. The next PickCanvas call clears it and returns
    /// without acting.
    /// </summary>
    private bool consumeOnePickCanvas = false;

    /// <summary>
    /// Tells AddFrameSizeVector to reseed its float accumulator from the integer dimensions.
    /// EnterPaintMode clears it so each paint session starts from the reset size.
    /// </summary>
    public static bool frameDimsInitialized = false;
    private static Vector2 frameDimsFloat;

    public static bool ShowingTheatrics = false;

    // Tutorial
    private bool PopMotherTut = false;

    // End Tutorial

    public enum MenuType
    {
        View,
        Offering,
        PickCanvas,
        MomOffering
    }

    public static float PaintingSpeed = 6f;

    /// <summary>
    /// Carousel velocity, added to the unsnapped guide's x each frame. It is not reset after use,
    /// so it decays only through the lockout below and the bounce terms.
    /// </summary>
    private float xVelocity;
    /// <summary>
    /// While true, updateMenuCanvases zeroes xVelocity at the start of each frame. A nonzero
    /// velocity sets it for 0.4 s, so one input moves the guide for a single frame.
    /// </summary>
    private bool xVelocityBogart = false;
    [NonSerialized]
    public static Painting PaintingUnderCursor = null;
    [NonSerialized]
    public static Transform CanvasUnderCursor = null;
    private static Transform unsnappedGuide = null;

    private void Awake()
    {
        // Static fields outlive scene loads, so Awake clears the lists and flags before any static
        // method relies on them.
        Paintings.Clear();
        Offerings.Clear();
        menuOpenThisFrame = false;
        paintingMenuTrans = null;
        scrollCanvasInstance = null;
        OverQuickCraftButton = false;
        PaintOverCandidate = null;
        frameDimsInitialized = false;
        ShowingTheatrics = false;
        instance = this;
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update in the frame, so the flag only covers the frame in
        // which Open ran.
        menuOpenThisFrame = false;
    }



    /// <summary>
    /// Counts paintings not yet given, plus the Canvas items in the inventory, because each blank
    /// canvas can also become a painting.
    /// </summary>
    public static int GetShowablePaintings()
    {
        int count = 0;
        for (int i = 0; i < Paintings.Count; i++)
        {
            if (!Paintings[i].wasGiven)
            {
                count++;
            }
        }

        // Blank canvases are counted by inventory amount even though the menu shows them as one
        // entry.
        count += Inventory.GetItem("Canvas").amount;

        return count;
    }

    /// <summary>
    /// The order matters. Construction and paint mode are ended first. paintingMenuTrans must exist
    /// before PopulateCanvases, which returns early when it is null. The UI canvas is created after
    /// the 3D canvases.
    /// </summary>
    public static void Open(MenuType menuType = MenuType.View)
    {
        instance.CurrentMenuType = menuType;

        if (Player.construction.ConstructionMode)
        {
            Player.construction.CancelConstruction();
        }

        if (EsInput.PaintMode)
        {
            ExitPaintMode();
        }

        int painting_count = GetShowablePaintings();

        // painting_count already includes the Canvas amount, so this modal appears only when there
        // is neither a canvas nor an ungiven painting.
        if (Inventory.GetItem("Canvas").amount == 0 && painting_count == 0)
        {
            string titleMessage = Localization.GetTranslation("noptocnvs");
            string bodyMessage = Localization.GetTranslation("noptocnvsBody");
            DialogueInterpreter.OpenModalWindow(titleMessage, bodyMessage, 24, "Close", "Okay");
            return;
        }


        if (EsInput.InvToggle)
            InventoryUi.Close();

        // An anchor one unit in front of the camera. Every carousel canvas becomes its child, and
        // Close destroys it with them.
        paintingMenuTrans = new GameObject("PaintingMenu").transform;
        paintingMenuTrans.parent = Player.cam.transform;
        paintingMenuTrans.localPosition = new Vector3(0, 0, 1f);
        paintingMenuTrans.forward = Player.cam.transform.forward;

        // This guide is not parented to the menu anchor, so Close destroys it separately. Its x
        // position is the unsnapped scroll position that updateMenuCanvases snaps the canvases to.
        unsnappedGuide = new GameObject("usnappedGuide").transform;


        if (menuType == MenuType.Offering || menuType == MenuType.MomOffering)
        {
            DialogueInterpreter.instance.SpeakBox.gameObject.SetActive(false);

            // While an NPC is speaking, the conversation is told to pause after it continues, so
            // the offering menu can take input.
            if (DialogueInterpreter.speakingMotor != null)
            {
                ConversationManager.PauseAfterContinue = true;
            }

            PopulateCanvases(Offerings);
            EsInput.PaintingOfferingMenuToggle = true;
        }

        if (menuType == MenuType.PickCanvas || menuType == MenuType.View)
        {
            List<Painting> allPaintings = new List<Painting>();
            allPaintings.AddRange(Paintings);
            bool showBlankCanvases = false;

            // Only show a "blank" canvas if the player has canvases to paint fresh paintings on. 
            if (Inventory.GetItem("Canvas").amount > 0)
            {
                // A placeholder that stands for all blank canvases. It is inserted at index 0 so
                // it gets the leftmost slot, and PopulateCanvases attaches the inventory count
                // label to it.
                Painting p = new Painting();
                p.width = 600;
                p.height = 400;
                p.isBlank = true;
                allPaintings.Insert(0, p);
                showBlankCanvases = true;
            }

            PopulateCanvases(allPaintings, showBlankCanvases);
            EsInput.PickCanvasToggle = true;
        }


        Player.cam.GetComponent<DofSelect>().Select(paintingMenuTrans);
        EsInput.PlayerLock = true;
        if (!EsInput.Xmode)
        {
            EsInput.CursorLock = false;
        }

        scrollCanvasInstance = Instantiate(instance.ScrollCanvas);

        if (EsInput.Xmode)
        {
            scrollCanvasInstance.transform.Find("LeftButton").gameObject.SetActive(false);
            scrollCanvasInstance.transform.Find("RightButton").gameObject.SetActive(false);
        }

        // The Select button is shown only when the chosen canvas will be used for painting.
        if (menuType == MenuType.PickCanvas)
            scrollCanvasInstance.transform.Find("Select").gameObject.SetActive(true);

        var paintingMenuUIRef = scrollCanvasInstance.GetComponent<PaintingMenuUI>();
        instance.paintingMenuUiInstance = paintingMenuUIRef;

        if (menuType == MenuType.Offering || menuType == MenuType.MomOffering)
        {
            // Memory-painting buttons are hidden in both offering modes. MomOffering then turns on
            // its own prompt below.
            paintingMenuUIRef.MemoryPaintingButtons.SetActive(false);
        }

        if (menuType == MenuType.MomOffering)
        {
            instance.momOffering = true;
            paintingMenuUIRef.MomSelectText.SetActive(true);
        }

        if (menuType == MenuType.PickCanvas || menuType == MenuType.View)
        {
            paintingMenuUIRef.BoardsAmount.text = Inventory.GetItem("Boards").amount.ToString();
            paintingMenuUIRef.FabricAmount.text = Inventory.GetItem("Fabric").amount.ToString();
            paintingMenuUIRef.CanvasAmount.text = Inventory.GetItem("Canvas").amount.ToString();
        }
        else
        {
            paintingMenuUIRef.QuickCraft.gameObject.SetActive(false);
            paintingMenuUIRef.CommissionsMenuButton.gameObject.SetActive(false);
        }

        paintingMenuUIRef.XmodeStuff.SetActive(EsInput.Xmode);
        // The controller selection starts on the dummy. Xmode checks later depend on
        // XmodePaintingDummy.PaintingsSelected.
        UiInput.Selected = paintingMenuUIRef.XmodeStuff.GetComponent<XmodePaintingDummy>();

        if (!Tokens.GetBool("NewJob"))
        {
            paintingMenuUIRef.CommissionsMenuButton.gameObject.SetActive(false);
        }

        AudioManager.Play("Menu_Open");

        menuOpenThisFrame = true;

        // MomOffering still shows inspiration, and only the plain Offering menu skips it.
        if (menuType != MenuType.Offering)
        {
            Inspiration.Show();
        }

        EsInput.PaintingMenuToggle = true;
    }

    /// <summary>
    /// With unlockPlayer true, the player is unlocked and, if unlockCursor is true, the cursor is
    /// relocked. With unlockPlayer false (the offering path from OfferPainting), the result depends
    /// on whether this is a mother offering, no NPC is speaking, or an NPC is speaking.
    /// </summary>
    public static void Close(bool unlockPlayer = true, bool unlockCursor = true)
    {
        EsInput.CommissionsToggle = false;

        Destroy(paintingMenuTrans.gameObject);
        Destroy(unsnappedGuide.gameObject);
        Destroy(scrollCanvasInstance);

        paintingMenuTrans = null;

        EsInput.PaintingMenuToggle = false;
        EsInput.PaintingOfferingMenuToggle = false;
        EsInput.PickCanvasToggle = false;

        if (unlockPlayer)
        {
            EsInput.PlayerLock = false;

            if (unlockCursor)
            {
                EsInput.CursorLock = true;
            }
        }
        else
        {
            // The mother branch returns early, so it runs the DoF reset, Inspiration.Hide, the close
            // sound and the cursor relock itself before returning.
            if (instance.momOffering)
            {
                // The painting just given takes the hang spot of the last mother memory button
                // that was clicked.
                LastPaintingGiven.HangSpot = PaintingMenuMomMemoryButton.lastMomHangSpotClicked;
                instance.momOffering = false;
                // Makes the next PickCanvas call return without acting.
                instance.consumeOnePickCanvas = true;
                EsInput.PlayerLock = false;

                // The speak box is hidden after a 0.1 s scaled delay, because OfferPainting turns
                // it back on right after this Close call returns.
                EsInvoke.Func closefunc = (() =>
                {
                    DialogueInterpreter.instance.SpeakBox.gameObject.SetActive(false);
                });
                EsInvoke.ScaledInvoke(closefunc, 0.1f);

                var fulfilled_name = PaintingMenuMomMemoryButton.lastMomHangSpotClicked + "_fulfilled";

                // The 2.5 inspiration and the notification are given only the first time a hang
                // spot is fulfilled. The token is set in either case.
                if (!Tokens.GetBool(fulfilled_name))
                {
                    Inspiration.AddInspiration(2.5f);

                    var title = Localization.GetTranslation("mothersPaint");
                    var icon = "mom_great_tree";

                    // The icon is chosen by hang spot name. Any name not listed keeps the
                    // great-tree icon.
                    if (PaintingMenuMomMemoryButton.lastMomHangSpotClicked == "Mom Tiffmoor")
                        icon = "mom_tiffmoor";
                    else if (PaintingMenuMomMemoryButton.lastMomHangSpotClicked == "Mom Mountain")
                        icon = "mom_mountain";
                    else if (PaintingMenuMomMemoryButton.lastMomHangSpotClicked == "Mom Top Floor")
                        icon = "mom_nava";

                    DialogueInterpreter.Notify(title, icon, "Schematic");
                }

                Tokens.SetBool(fulfilled_name, true);
                Ending.OnFulfilledMothersPainting();
                Player.cam.GetComponent<DofSelect>().Select(null);
                Inspiration.Hide();
                AudioManager.Play("Menu_Close");
                if (unlockCursor)
                {
                    EsInput.CursorLock = true;
                }
                return;
            }
            else if (DialogueInterpreter.speakingMotor == null)
            {
                // With no NPC speaking, the painting is treated as a commission turn-in and the
                // commissions menu reacts to it.
                PaintingCommissions.Open(PaintingCommissions.MenuType.TurnIn);
                PaintingCommissions.PaintingResponseBark(LastPaintingGiven);
            }
            else
            {
                Player.cam.GetComponent<DofSelect>().Select(DialogueInterpreter.speakingMotor.transform);
            }
        }

        Player.cam.GetComponent<DofSelect>().Select(null);
        Inspiration.Hide();
        AudioManager.Play("Menu_Close");
        // Reached by every path except the mother offering, which returns early.
        instance.momOffering = false;
    }

    public static void PickCanvas()
    {
        // With a controller, picking is ignored until focus has moved from the dummy onto the
        // paintings.
        if (EsInput.Xmode && !XmodePaintingDummy.PaintingsSelected)
        {
            return;
        }

        if (instance.consumeOnePickCanvas)
        {
            instance.consumeOnePickCanvas = false;
            return;
        }

        // Consumes the click so the same press does not also act in paint mode, which starts
        // below.
        UiInput.ConsumeClickAndRelease();

        if (PaintingUnderCursor.isBlank)
        {
            PaintOverCandidate = null;
        }
        else
        {
            PaintOverCandidate = PaintingUnderCursor;
        }

        EsInput.PickCanvasToggle = false;
        // Close runs with its defaults, so the player is unlocked and the cursor relocked before
        // paint mode begins.
        Close();
        EnterPaintMode();

        // Cancel canvas selection & paint-over
        if (PaintOverCandidate != null && !instance.momOffering)
        {
            var titleMessage = Localization.GetTranslation("paintover");
            var bodyMessage = Localization.GetTranslation("chsentopnt");
            var okayText = Localization.GetTranslation("okay");
            var cancelText = Localization.GetTranslation("canceltut");
            // Asks for confirmation before painting over an existing painting. Cancel leaves paint
            // mode, and PaintOverCandidate is overwritten on the next pick.
            DialogueInterpreter.OpenModalWindow(titleMessage, bodyMessage, 24, okayText, cancelText, null, () =>
            {
                ExitPaintMode();
            }
            , null, false);
        }
    }

    /// <summary>
    /// Steps of 50 pixels go through the clamping setters, so repeated presses stop at the limits.
    /// </summary>
    public static void IncreaseFrameSize()
    {
        if (adjustHeight)
            frameHeight += frameIncrement;
        else
            frameWidth += frameIncrement;
    }

    public static void DecreaseFrameSize()
    {
        if (adjustHeight)
            frameHeight -= frameIncrement;
        else
            frameWidth -= frameIncrement;
    }

    /// <summary>
    /// Keeps fractional progress in frameDimsFloat. Small stick inputs such as dir.x = 0.02, which
    /// is 0.4 pixels per call, add up over calls and are not lost to truncation, even though only
    /// the integer part reaches the frame size.
    /// </summary>
    public static void AddFrameSizeVector(Vector2 dir)
    {
        if (!frameDimsInitialized)
        {
            frameDimsFloat = new Vector2(frameWidth, frameHeight);
            frameDimsInitialized = true;
        }
        frameDimsFloat += dir * 20;

        // These are the same bounds as the setters. At 1080 pixels tall, 1080 * 0.4 - 1 = 431.
        frameDimsFloat.x = Mathf.Clamp(frameDimsFloat.x, Screen.height * minimumSizeRatio - 1, Screen.width);
        frameDimsFloat.y = Mathf.Clamp(frameDimsFloat.y, Screen.height * minimumSizeRatio - 1, Screen.height);

        frameWidth = (int)frameDimsFloat.x;
        frameHeight = (int)frameDimsFloat.y;
    }

    /// <summary>
    /// At 1920x1080 this gives a frame of 1470x730. The setters still clamp it on very small
    /// screens.
    /// </summary>
    public static void ResetDimensions()
    {
        frameWidth = Screen.width - 450;
        frameHeight = Screen.height - 350;
        adjustHeight = false;
    }

    /// <summary>
    /// Hides interaction icons, bark text and the crosshair, turns on the oil-paint filter, and
    /// waits for the end of the frame so ReadPixels reads the filtered, fully rendered image. It
    /// then restores the hidden UI.
    /// </summary>
    private IEnumerator TakeScreenshot()
    {
        Interactive[] gos = FindObjectsOfType<Interactive>();
        foreach (Interactive g in gos)
        {
            g.enabled = false;
        }

        BarkManager.BarkCanvas.SetActive(false);
        GameManager.instance.hud.Crosshair.SetActive(false);

        oilPaintFilter.enabled = true;
        yield return new WaitForEndOfFrame();

        // The rectangle is centred on the screen. At 1920x1080 with a 1470x730 frame it starts at
        // (225, 175).
        Rect captureRect = new Rect(Screen.width / 2 - frameWidth / 2, Screen.height / 2 - frameHeight / 2, frameWidth, frameHeight);
        Texture2D newTex = new Texture2D(frameWidth, frameHeight, TextureFormat.RGB24, false);
        newTex.ReadPixels(captureRect, 0, 0);
        newTex.Apply();
        oilPaintFilter.enabled = false;

       float floatWidth = frameWidth;
        float floatHeight = frameHeight;

        // The longer side is scaled to ImageSize with the aspect ratio kept: 1470x730 becomes
        // 1000x496 after the int cast.
        if (frameWidth > frameHeight)
        {
            TextureScale.Bilinear(newTex, ImageSize, (int)(ImageSize * (floatHeight / floatWidth)));
        }
        else
        {
            TextureScale.Bilinear(newTex, (int)(ImageSize * (floatWidth / floatHeight)), ImageSize);
        }

        Painting newPainting = new Painting();
        newPainting.width = newTex.width;
        newPainting.height = newTex.height;
        newPainting.Image = newTex.EncodeToJPG();
        // Only the JPG bytes are kept, so the texture is destroyed at once.
        Destroy(newTex);

        List<string> paintingPlaces = new List<string>();

        // Painting Place update to support box colliders without breaking existing Spheres
        PaintingPlace[] paintingPlaceScripts = FindObjectsOfType<PaintingPlace>();
        foreach (PaintingPlace p in paintingPlaceScripts)
        {
            if (!string.IsNullOrEmpty(p.Place))
            {
                if (p.UseBoxCollider)
                {
                    // Use Box Collider
                    if (p.boxCol.IsPointInBox(Player.position))
                    {
                        p.TriggerOnPaint();
                        paintingPlaces.Add(p.Place);
                    }
                }
                else
                {
                    // Uses Distance Check
                    if (Vector3.Distance(Player.position, p.transform.position) < p.Size)
                    {
                        p.TriggerOnPaint();
                        paintingPlaces.Add(p.Place);
                    }
                }
            }
        }
        newPainting.PaintingPlaces = paintingPlaces.ToArray();

        List<string> paintingObjects = new List<string>();
        PaintingObject[] paintingObjectScripts = FindObjectsOfType<PaintingObject>();
        foreach (PaintingObject o in paintingObjectScripts)
        {
            if (string.IsNullOrEmpty(o.ObjectName))
                continue;

            // Objects are skipped when the player is farther than Size from them.
            if (Vector3.Distance(Player.position, o.transform.position) > o.Size)
                continue;

            // When zones are defined, the player must be inside at least one of them.
            if (o.PaintingZones != null && o.PaintingZones.Length > 0)
            {
                bool inZone = false;

                for (int i = 0; i < o.PaintingZones.Length; i++)
                    if (o.PaintingZones[i].IsPointInBox(Player.position))
                        inZone = true;

                if (!inZone)
                    continue;
            }

            if (!Player.cam.isPointInView(o.transform.position))
                continue;

            Vector3 objectScreenPos = Player.cam.WorldToScreenPoint(o.transform.position);
            Vector2 objectScreenPos2 = new Vector2(objectScreenPos.x, objectScreenPos.y);
            float frameMinX = Screen.width * 0.5f - frameWidth * 0.5f;
            float frameMaxX = Screen.width * 0.5f + frameWidth * 0.5f;
            float frameMinY = Screen.height * 0.5f - frameHeight * 0.5f;
            float frameMaxY = Screen.height * 0.5f + frameHeight * 0.5f;

            // The object's screen point must lie strictly inside the centred capture rectangle,
            // the same one used for ReadPixels.
            if (objectScreenPos2.x > frameMinX &&
                objectScreenPos2.x < frameMaxX &&
                objectScreenPos2.y > frameMinY &&
                objectScreenPos2.y < frameMaxY)
            {
                if (o.useLineCast)
                {
                    Ray r = new Ray(o.transform.position, Player.camTrans.position - o.transform.position);
                    RaycastHit hit;
                    
                    // Any non-trigger hit on ObjectBlockingMask between the object and the camera
                    // drops the object.
                    if (Physics.Linecast(o.transform.position, Player.camTrans.position, out hit, ObjectBlockingMask, QueryTriggerInteraction.Ignore))
                        continue;
                }

                o.TriggerOnPaint();
                paintingObjects.Add(o.ObjectName);
            }
        }
        newPainting.PaintingObjects = paintingObjects.ToArray();

        newPainting.Time = TimeCycler.DayTime;

        gos = FindObjectsOfType<Interactive>();
        foreach (Interactive g in gos)
        {
            g.enabled = true;
        }

        // Bark subtitles come back only if the setting is 1. The crosshair follows its own
        // setting.
        if (PlayerPrefs.GetInt("Bark Subtitles") == 1)
        {
            BarkManager.BarkCanvas.SetActive(true);
        }

        GameManager.instance.hud.Crosshair.SetActive(PlayerPrefs.GetInt("Crosshair").ToBool());

        if (OnFinishPaint != null)
            OnFinishPaint();

        // While mounted or on a zipline, no easel is placed. The painting goes straight into
        // Paintings with a thought line.
        if (!EsInput.Mounted && !ZipLine.Ziplining)
            ShowPaintingTheatrics(newPainting);
        else
        {
            Paintings.Add(newPainting);
            DialogueInterpreter.ThinkLocalized("raftpaint");
        }
    }

    /// <summary>
    /// Resets the frame size, then creates the frame overlay under the camera's parent 1.58 units
    /// ahead.
    /// </summary>
    public static void EnterPaintMode()
    {
        InventoryUi.Close();

        ResetDimensions();

        paintingFrameInstance = Instantiate(instance.PaintingFramePrefab);
        // This scale is replaced two lines below by frameDefaultScale. Update then applies the
        // proportional scale on every frame while the frame exists.
        instance.UpdatePaintingFrame();
        Transform frame = paintingFrameInstance.transform;
        frame.parent = Player.cam.transform.parent;
        frame.transform.localPosition = new Vector3(0f, 0f, 1.58f);
        frame.transform.localRotation = Quaternion.identity;
        frame.transform.localScale = frameDefaultScale;
        EsInput.PaintMode = true;
        frameDimsInitialized = false;

        if (EsInput.Xmode)
        {
            DialogueInterpreter.ShowTutorialButtonLocalized("drgtacrp", "xboxControllerDPad");
            // The drag hint shows first, and after 9 seconds it is replaced by the hint for the
            // Paint button.
            EsInvoke.Func exitfunc = (() =>  
            {
                DialogueInterpreter.ShowTutorialButtonLocalized("Paint", "xboxControllerButtonA", false);
            });
            EsInvoke.Invoke(exitfunc, 9f);
        }
        else
        {
            DialogueInterpreter.ShowTutorialButtonLocalized("drgtacrp", "mouse0");
            EsInvoke.Func exitfunc = (() =>
            {
                DialogueInterpreter.ShowTutorialButtonLocalized("Paint", "EButton", false);
            });
            EsInvoke.Invoke(exitfunc, 9f);
        }

        Tokens.SetBool("entered_paint_mode", true);
    }

    /// <summary>
    /// Calling this outside paint mode does nothing, so the cancel callbacks and CreatePainting can
    /// both call it.
    /// </summary>
    public static void ExitPaintMode()
    {
        if (!EsInput.PaintMode)
            return;

        Destroy(paintingFrameInstance);
        paintingFrameInstance = null;
        EsInput.PaintMode = false;
    }

    /// <summary>
    /// Creates one carousel canvas per painting under the menu anchor. Given paintings are skipped
    /// but still advance the counter, so their slots start empty until updateMenuCanvases lays the
    /// remaining canvases out by index.
    /// </summary>
    public static void PopulateCanvases(List<Painting> paintings, bool showBlankCanvases = false)
    {
        if (paintingMenuTrans == null)
        {
            return;
        }

        Vector3 offset = Vector3.zero;

        int finished_counter = 0;

        foreach (Painting p in paintings)
        {
            if (p.wasGiven)
            {
                finished_counter++;
                continue;
            }

            Texture2D t = null;

            if (!p.isBlank)
            {
                t = p.GetTexture();
            }
            
            // A painting made at the silver_dream place shows the stored dream texture while the
            // tea is not in the world.
            if (p.PaintingPlaces != null && p.PaintingPlaces.Length > 0 && p.PaintingPlaces.Contains("silver_dream") &&
                !SilverDreamTea.isInWorld)
            {
                t = instance.SilverDreamPainting;
            }

            offset.x = paintingPopulationSpacing * finished_counter;
            GameObject go = Instantiate(instance.CanvasPrefab, paintingMenuTrans.transform);

            // Only the first entry gets the count label, and only when it is the blank
            // placeholder.
            if (showBlankCanvases && finished_counter == 0)
            {
                var inventory_count = go.GetComponent<CanvasCount>().CanvasCountText;
                // Unparenting and setting the scale to one, then reparenting, keeps the label's
                // world scale at one. Unity keeps world transforms when parent is assigned, so the
                // label is not stretched by the canvas scale.
                inventory_count.transform.parent = null;
                inventory_count.transform.localScale = Vector3.one;

                inventory_count.transform.parent = go.transform;

                inventory_count.transform.localPosition = new Vector3(0, 0, -0.05f);
                inventory_count.transform.localRotation = Quaternion.identity;

                inventory_count.text = Inventory.GetItem("Canvas").amount.ToString();
                inventory_count.gameObject.SetActive(true);
            }

            int layer = LayerMask.NameToLayer("World Space UI");
            go.layer = layer;
            go.transform.GetChild(0).gameObject.layer = layer;
            var goTrans = go.transform;
            goTrans.localPosition = offset;
            goTrans.localRotation = Quaternion.identity;

            var scale = p.GetCanvasScale();

            goTrans.localScale = scale;

            Renderer r =  go.GetComponentInChildren<Renderer>();

            if (!p.isBlank)
            {
                r.materials[0].SetTexture("_Diffuse", t);
            }

            // Links the spawned canvas to its Painting for selection.
            CanvasSelectGlow canvasSelectGlow = go.AddComponent<CanvasSelectGlow>();
            canvasSelectGlow.myPainting = p;


            finished_counter++;
        }
    }

    /// <summary>
    /// Checks commissions, then places an easel near the player with the new canvas on it, and
    /// starts the gradual reveal.
    /// </summary>
    private void ShowPaintingTheatrics(Painting p)
    {
        PaintingCommissions.Commission commish = null;
        commish = PaintingCommissions.GetFirstCommissionThatQualifies(p);


        if (commish != null)
        {
            commish.Notified = true;

            if (commish.QuestTitleId != null)
            {
                // The mother quest opens its memorial window after the reveal ends, instead of
                // writing a quest-log entry now.
                if (commish.QuestLogId == "MomsQuestPop")
                {
                    commish.Notified = true;
                    PopMotherTut = true;
                }
                else
                {
                    QuestLog.Log(commish.QuestTitleId, commish.QuestLogId, false);
                }
            }
            else
            {
                string title = Localization.GetTranslation(commish.TitleId);
                DialogueInterpreter.Notify(title, "quest_icon", "QuestUpdate");
            }
        }

        ShowingTheatrics = true;

        GameObject easel = Instantiate(EaselPrefab);
        Transform easelTransform = easel.transform;
        Vector3[] test_poss = new Vector3[3];

        // Three probe points at camera height: ahead and to the right, to the right, and to the
        // left. Each is cast straight down up to 100 units.
        test_poss[0] = Player.camTrans.position + Player.t.forward * paintingPopulationSpacing + Player.t.right * 0.5f;
        test_poss[1] = Player.camTrans.position + Player.t.right;
        test_poss[2] = Player.camTrans.position + -Player.t.right;

        Vector3 closest_pos = Vector3.zero;
        bool hitFound = false;

        for (int i = 0; i < 3; i++)
        {
            RaycastHit hit;
            if (Physics.Raycast(test_poss[i], Vector3.down, out hit, 100, EaselDropMask))
            {
                closest_pos = hit.point;
                hitFound = true;
            }

            // If no ray hits, hitFound stays false or closest_pos keeps an earlier hit, so the
            // height check below decides the fallback.
            if (hitFound && Mathf.Abs(closest_pos.y - Player.position.y) < 2.5f)
                break;
        }

        // A hit that is too far up or down is rejected, and the easel then goes ahead and right of
        // the player's feet.
        if (hitFound && Mathf.Abs(closest_pos.y - Player.position.y) < 2.5f)
        {
            easelTransform.position = closest_pos;
        }
        else
        {
            easelTransform.position = Player.position + Player.t.forward * paintingPopulationSpacing + Player.t.right * 0.5f;
        }

        // The easel faces away from the player and turns only about the vertical axis.
        easelTransform.forward = easelTransform.position - Player.position;
        easelTransform.eulerAngles = new Vector3(0, easelTransform.eulerAngles.y, 0);

        GameObject canvas = Instantiate(CanvasOnlyPrefab);
        Texture2D curTexture = p.GetTexture();
        // Three detail levels for the reveal shader. For a 1000x496 image, the first blurred copy
        // is requested at 166x82 and the second at a quarter of the first copy's size.
        Texture2D blurTexture = curTexture.BlurredCopy(curTexture.width / 6, curTexture.height / 6);
        Texture2D bigBlurTexture = curTexture.BlurredCopy(blurTexture.width / 4, blurTexture.height / 4);
        Material curMat = canvas.GetComponent<Renderer>().materials[0];

        curMat.SetTexture("_Diffuse", curTexture);
        curMat.SetTexture("_MidRes", blurTexture);
        curMat.SetTexture("_LowRes", bigBlurTexture);

        Transform curTrans = canvas.transform;
        curTrans.parent = easelTransform;
        curTrans.localScale = p.GetCanvasScale();

        Vector3 easelRestOffset = new Vector3(0f, 1.62f, 0.065f);
        // The canvas hangs 1.62 units up, minus its own scale height, so taller canvases sit
        // lower. It is then tilted 4.5 degrees about the easel's right axis through that rest
        // point.
        curTrans.localPosition = new Vector3(easelRestOffset.x, easelRestOffset.y - curTrans.localScale.y, easelRestOffset.z);
        curTrans.localRotation = Quaternion.identity;

        curTrans.RotateAround(easelTransform.position + easelRestOffset, easelTransform.right, 4.5f);

        easel.AddComponent<BoxCollider>();
        FreshPainting fp = easel.AddComponent<FreshPainting>();
        fp.painting = p;
        PickableItem ep = easel.AddComponent<PickableItem>();
        ep.item = "Easel";
        // The placed easel represents an Easel item, so one is taken from the inventory, and the
        // PickableItem lets the player collect it again.
        Inventory.RemoveItem("Easel");

        StartCoroutine(PaintMaterialLerpEffect(canvas, canvas.GetComponent<Renderer>().materials[0], easel));
    }

    /// <summary>
    /// Raises _Completeness from 0.05 to 1 with a step that grows each frame. At 60 fps with
    /// PaintingSpeed 6 the first step is about 0.000015, so the reveal takes about 356 frames,
    /// roughly 6 seconds. It stops early if the canvas is destroyed.
    /// </summary>
    private IEnumerator PaintMaterialLerpEffect(GameObject canvasGo, Material paintingMat, GameObject easelGo)
    {
        bool becameInteractive = false;

        float newVal = 0.05f;

        float valModifier = 0.00015f * Time.deltaTime * PaintingSpeed;

        paintingMat.SetFloat("_Completeness", newVal);

        while (canvasGo != null && newVal < 1)
        {
            newVal += valModifier;
            valModifier += 0.00015f * Time.deltaTime * PaintingSpeed;

            // The 0.4 threshold is reached after about 216 frames in the example above. From that
            // point the easel gets its interaction icon, before the reveal finishes.
            if (newVal > minimumSizeRatio && !becameInteractive)
            {
                var inter = easelGo.AddComponent<Interactive>();
                inter.IconPrefab = IconPrefab;
                inter.IconTexture = EaselIconTexture;
                inter.IconPosition = new Vector3(0, 1.55f, -0.12f);
                becameInteractive = true;
            }

            paintingMat.SetFloat("_Completeness", newVal);
            yield return null;
        }

        ShowingTheatrics = false;

        // Mother Memory
        if (PopMotherTut)
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.MomMemorialCallbackUI);
            MusicManager.PlayJingle("Strings Swell");
            PopMotherTut = false;
        }

        if (Tokens.GetBool("show_how_to_paint"))
        {
            EsEvents.InvokeEvent("CanvasQuest.WitnessedPainting");
        }
    }

    /// <summary>
    /// Needs at least 1 inspiration. Otherwise it shows a modal and leaves paint mode without
    /// painting.
    /// </summary>
    public static void CreatePainting()
    {
        if (Inspiration.InspirationLevel < 1)
        {
            DialogueInterpreter.OpenModalWindow("Not Enough Inspiration", "Your spark is a smouldering wick. You cannot fathom the thought putting brush canvas.", 24, "Close", "Okay");
            ExitPaintMode();
            return;
        }
        
        FreshPainting.GatherPaintings();

        MusicManager.PlayJingle("Jingle 1");
        
        // The frame overlay is destroyed before the capture coroutine starts, so it is gone by the
        // end-of-frame read.
        ExitPaintMode();

        if (OnPaint != null)
            OnPaint();

        instance.StartCoroutine(instance.TakeScreenshot());

        // The painted-over painting is removed at once, while the capture coroutine is still
        // waiting for the end of the frame.
        if (PaintOverCandidate == null)
        {
            Inventory.RemoveItem("Canvas");
        }
        else
            Paintings.Remove(PaintOverCandidate);

        Inspiration.AddInspiration(-1f);

        PaintOverCandidate = null;
    }

    /// <summary>
    /// Moves the scroll guide, pulls it back when it passes either end of the row, snaps it to the
    /// nearest slot, and eases every canvas toward its slot.
    /// </summary>
    private void updateMenuCanvases()
    {
        float lerpRate = 0;
        GetJoyMove();

        if (xVelocityBogart)
        {
            xVelocity = 0;
        }

        if (xVelocity != 0)
        {
            xVelocityBogart = true;
            Invoke("unbogartxVelocity", 0.4f);
            lerpRate = 0f;
        }

        // lerpRate always starts from 0 here, so it comes to about 200 * deltaTime. At 60 fps that
        // is about 3.3, which moves each canvas about 5.6% of the way to its slot per frame.
        lerpRate = Mathf.Lerp(lerpRate, 80f, Time.deltaTime * 2.5f);

        float bounceStrength = 0.1f;

        int numChildren = paintingMenuTrans.childCount - 1;
        // With four canvases, numChildren is 3 and farRight = x + 3.3. The bounce terms push x
        // back into -3.3..0 at 10% of the overshoot per frame.
        float farRight = unsnappedGuide.localPosition.x + numChildren * paintingPopulationSpacing;
        
        xVelocity -= Mathf.Max(0, unsnappedGuide.localPosition.x) * bounceStrength;
        xVelocity -= Mathf.Min(0, farRight) * bounceStrength;

        unsnappedGuide.localPosition += Vector3.right * xVelocity;

        // Adding half a slot before flooring rounds to the nearest slot. An x of -1.0 gives
        // floor(-0.409) = -1, so -1.1, and an x of -0.5 gives 0.
        float snapFocus = unsnappedGuide.localPosition.x + 0.55f;
        float targetX = Mathf.Floor(snapFocus / paintingPopulationSpacing) * paintingPopulationSpacing;
        Vector3 closestSlotPos = new Vector3(targetX, unsnappedGuide.localPosition.y, unsnappedGuide.localPosition.z);

        int i = 0;
        foreach (Transform child in paintingMenuTrans)
        {
            if (child == unsnappedGuide)
                continue;

            var targetPos = closestSlotPos + Vector3.right * paintingPopulationSpacing * i;
            child.localPosition = Vector3.Lerp(child.localPosition, targetPos, Time.deltaTime * lerpRate);


            // Each canvas turns 40 degrees per unit of its distance from the anchor, so canvases
            // away from centre face inward at an angle.
            child.localEulerAngles = new Vector3(0,child.localPosition.x*40,0);
            i++;
        }
    }


    /// <summary>
    /// Clears the lockout first so button scrolls always register. A positive direction moves the
    /// guide left by one slot, bringing the next canvas to the centre.
    /// </summary>
    public static void Scroll(int direction)
    {
        instance.unbogartxVelocity();

        if (direction > 0)
            instance.xVelocity = -1.1f;
        else if (direction < 0)
            instance.xVelocity = paintingPopulationSpacing;
    }

    private float stick = 0f;

    /// <summary>
    /// A bumper press sets stick to plus or minus 1, and it then decays by deltaTime * 7 per frame.
    /// At 60 fps it falls below 0.1 after about 19 frames, roughly 0.31 s, which is within the 0.4
    /// s lockout, so one press moves one slot.
    /// </summary>
    private void GetJoyMove()
    {
        stick = Mathf.Lerp(stick, 0f, Time.deltaTime * 7);

        if (InputManager.ActiveDevice.LeftBumper.WasPressed)
        {
            stick = -1f;
        }
        else if (InputManager.ActiveDevice.RightBumper.WasPressed)
        {
            stick = 1f;
        }

        if (stick > 0.1f)
        {
            xVelocity = -1.1f;
        }
        else if (stick < -0.1f)
        {
            xVelocity =  paintingPopulationSpacing;
        }
    }

    private void unbogartxVelocity()
    {
        xVelocityBogart = false;
    }

    /// <summary>
    /// The frame's scale is its share of the screen times the default scale. A width of 1470 / 1920
    /// = 0.766 times 1.57 gives about 1.20.
    /// </summary>
    private void UpdatePaintingFrame()
    {
        paintingFrameInstance.transform.localScale = new Vector3((float)frameWidth / Screen.width * frameDefaultScale.x, (float)frameHeight / Screen.height * frameDefaultScale.y, frameDefaultScale.z);
    }
    

    private void Update()
    {
        
        if (paintingMenuTrans != null)
        {
            updateMenuCanvases();
        }

        if (paintingFrameInstance != null)
        {
            UpdatePaintingFrame();
        }

        if (EsInput.PaintingMenuToggle)
        {
            if (CanvasUnderCursor != null && (XmodePaintingDummy.PaintingsSelected || !EsInput.Xmode))
            {
                paintingMenuUiInstance.SelectionArrow.gameObject.SetActive(true);
                // The arrow sits 40 pixels above the screen point of the hovered canvas's top. It
                // is capped at Screen.height - 50, which is 1030 at 1080 pixels tall.
                Vector3 posAbove = Player.cam.WorldToScreenPoint(CanvasUnderCursor.position + Vector3.up * CanvasUnderCursor.localScale.y);
                posAbove += Vector3.up * 40;
                posAbove.y = Mathf.Min(posAbove.y, Screen.height - frameIncrement);
                paintingMenuUiInstance.SelectionArrow.transform.position = posAbove;
            }
            else
            {
                paintingMenuUiInstance.SelectionArrow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks the hovered painting as given and closes through the offering path of Close. It then
    /// shows the speak box again and briefly pauses the conversation.
    /// </summary>
    public static void OfferPainting()
    {
        if (PaintingUnderCursor == null)
            return;

        if (menuOpenThisFrame)
            return;

        // When the flyer token is set, this offering replaces the painting's object tags with
        // is_flyer alone and clears the token.
        if (Tokens.GetBool("offering_flyer"))
            CreateFlyer();

        LastPaintingGiven = PaintingUnderCursor;
        LastPaintingGiven.wasGiven = true;

        // Resets owl_flew when a painting showing the owl goes to anyone other than the Owl
        // Seeker.
        if (LastPaintingGiven.PaintingObjects.Contains("Owl") && DialogueInterpreter.lastSpeakingMotor.name != "Owl Seeker")
        {
            Tokens.SetBool("owl_flew", false);
        }

        Close(false);
        DialogueInterpreter.instance.SpeakBox.gameObject.SetActive(true);

        ConversationManager.PauseFor(0.2f);
    }

    private static void CreateFlyer()
    {
        PaintingUnderCursor.PaintingObjects = new[] { "is_flyer" };
        Tokens.SetBool("offering_flyer", false);
    }

    public static void ClearOfferings()
    {
        Offerings = new List<Painting>();
    }

    /// <summary>
    /// Appends every ungiven painting whose places include place, once for each matching entry. It
    /// returns true whenever Offerings is non-empty, including entries left from earlier calls that
    /// ClearOfferings has not reset.
    /// </summary>
    public static bool HasPaintingFromPlace(string place)
    {
        foreach (Painting p in Paintings)
        {
            if (p.wasGiven)
                continue;

            foreach (string s in p.PaintingPlaces)
            {
                if (s == place)
                {
                    Offerings.Add(p);
                }
            }
        }

        if (Offerings.Count > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Like HasPaintingFromPlace, but a painting already in Offerings is not added again.
    /// </summary>
    public static bool HasPaintingWithObject(string obj)
    {
        foreach (Painting p in Paintings)
        {
            if (p.wasGiven)
                continue;

            foreach (string s in p.PaintingObjects)
            {
                if (s == obj && !Offerings.Contains(p))
                    Offerings.Add(p);
            }
        }

        if (Offerings.Count > 0)
            return true;

        return false;
    }
}
