/*
 * Defines commissions, which are requests for a painting with given object and place ids, a Time
 * range and an aspect ratio range, and drives the menu that lists them. Initialize builds the art
 * shop and quest commission lists once. The static Open, GetCommission,
 * GetFirstCommissionThatQualifies and HasAnyQualifyingPaintings reach those lists through the
 * shared static instance. Commission.GetQualifyingPaintings is the one matching rule the rest
 * relies on, checked against PaintingManager.Paintings or against a single painting.
 * PaintingResponseBark makes the Art Dealer react to a painting and hangs it at any hang spot
 * whose id matches one of its objects.
 */
using System;
using System.Collections.Generic;
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class PaintingCommissions : MonoBehaviour {
    /// <summary>
    /// One request for a painting: it must match the object and place ids, have a Time between
    /// TimeFrom and TimeTo, and have width over height between AspectRatioFrom and AspectRatioTo.
    /// The defaults are 0 to 1 for Time and 0 to 10 for aspect ratio.
    /// </summary>
    [Serializable]
    public class Commission {
        public string TitleId;
        public int Price;
        /// <summary>
        /// Progress of the commission; Open and GetFirstCommissionThatQualifies filter on it, and
        /// only Accepted commissions can be returned as qualifying or turned in.
        /// </summary>
        public CommissionState state;
        /// <summary>
        /// When false, Open skips the commission even if it sits in ArtShopCommissions.
        /// </summary>
        public bool ArtShopCommission = true;
        public string[] PaintingObjects = new string[0];
        public string[] PaintingPlaces = new string[0];
        public float TimeFrom;
        public float TimeTo = 1;
        public float AspectRatioFrom;
        public float AspectRatioTo = 10;
        public Color[] Colors = new Color[0];
        public float colorMatchTolerence = 0.25f;
        public float colorPercentageThreshold = 0.25f;

        public string QuestTitleId;
        public string QuestLogId;
        /// <summary>
        /// GetFirstCommissionThatQualifies skips Notified commissions.
        /// </summary>
        public bool Notified;
        /// <summary>
        /// Switches GetQualifyingPaintings from needing every listed object and place to needing at
        /// least one of either.
        /// </summary>
        public bool AnyOneCredentialQualifies;
        public Commission(string titleId, int price) {
            TitleId = titleId;
            Price = price;
        }
        /// <summary>
        /// Localization key for the description, e.g. TitleId "chicken" gives "chicken-desc".
        /// </summary>
        public string DescriptionId {
            get {
                return TitleId + "-desc";
            }
        }
        /// <summary>
        /// Checks every painting in PaintingManager.Paintings, or only QuerySinglePainting when one
        /// is given, and returns those that satisfy this commission. Given-away paintings are
        /// dropped first; the id rule, the Time range and the aspect ratio range then apply in
        /// turn, and the list is empty when nothing matches.
        /// </summary>
        public List<Painting> GetQualifyingPaintings(Painting QuerySinglePainting = null) {
            List<Painting> retVal = new List<Painting>();
            List<Painting> pc = QuerySinglePainting == null ? PaintingManager.Paintings : new List<Painting>() { QuerySinglePainting };
            foreach (var p in pc) {
                if (p.wasGiven) continue;
                // Any mode: one shared object or one shared place is enough. With both arrays
                // empty nothing clears continueSkip, so no painting qualifies.
                if (AnyOneCredentialQualifies) {
                    bool continueSkip = true;
                    foreach (var pob in PaintingObjects) {
                        if (p.PaintingObjects.Contains(pob)) { //we have one, break out to continueSkip
                            continueSkip = false;
                            break; 
                        }
                    }
                    foreach (var pob in PaintingPlaces) {
                        if (p.PaintingPlaces.Contains(pob)) { //we have one, break out to continueSkip
                            continueSkip = false;
                            break; 
                        }
                    }
                    if (continueSkip)
                        continue;
                } else {
                    // All mode: each listed object and each listed place must be on the painting,
                    // and empty arrays pass every painting. For mudwillow, a painting needs both
                    // "Moon" and "below_stone_eye".
                    bool alreadyUsed = false; 
                    foreach (var pob in PaintingObjects) {
                        if (!p.PaintingObjects.Contains(pob)) { //we don't have one, so that's it
                            alreadyUsed = true;
                            break;
                        }
                    }
                    if (alreadyUsed) continue;
                    foreach (var pob in PaintingPlaces) {
                        if (!p.PaintingPlaces.Contains(pob)) { //we don't have one, so that's it
                            alreadyUsed = true;
                            break;
                        }
                    }
                    if (alreadyUsed) continue;
                }
                // Example: mudwillow sets 0.47 to 0.54, so a painting with Time 0.5 passes and one
                // with 0.6 is dropped.
                if (!p.Time.Between(TimeFrom, TimeTo)) continue;
                // Aspect ratio is width over height; a 200 by 100 painting gives 2, which is
                // inside the default 0 to 10 range.
                if (!(p.width / p.height).Between(AspectRatioFrom, AspectRatioTo)) continue;

                retVal.Add(p);
            }
            return retVal;
        }
        /// <summary>
        /// Returns the fraction, 0 to 1, of the texture's pixels whose ColorDelta from c is below
        /// the tolerance. Before comparing, c is multiplied by the global shader colour
        /// GlobalAmbientColor.
        /// </summary>
        static float PercentageOfPixelsWithCertainColor(Texture2D tex, Color c, float colorMatchTolerence) {
            int numberOfColorMatchedPixels = 0;
            Color[] pixels = tex.GetPixels();
            c *= Shader.GetGlobalColor("GlobalAmbientColor");
            for (int i = 0; i < pixels.Length; i++) {
                if (ColorDelta(pixels[i], c) < colorMatchTolerence) {
                    numberOfColorMatchedPixels += 1;
                }
            }
            return (float)numberOfColorMatchedPixels / (float)pixels.Length;
        }
        /// <summary>
        /// Distance between two colours in HSV: the average of the hue, saturation and value
        /// differences, each component coming from Color.RGBToHSV in the 0 to 1 range.
        /// </summary>
        static float ColorDelta(Color a, Color b) {
            float h1, s1, v1;
            Color.RGBToHSV(a, out h1, out s1, out v1);
            float h2, s2, v2;
            Color.RGBToHSV(b, out h2, out s2, out v2);
            float h1_h2_delta = Mathf.Abs(h1 - h2);
            float h2_h1_delta = Mathf.Abs(h2 - h1);
            // Hue wraps around at 1, so the shifted differences catch the short way round. With h1
            // 0.95 and h2 0.05 the direct difference is 0.9, but h1 - 1 - h2 gives 0.1.
            float h1_h2_p1_delta = Mathf.Abs(h1 + 1 - h2);
            float h1_h2_m1_delta = Mathf.Abs(h1 - 1 - h2);
            float hue_delta = Mathf.Min(h1_h2_delta, h2_h1_delta, h1_h2_p1_delta, h1_h2_m1_delta);
            // Hue counts three times as much before averaging. In the example above, 0.1 becomes
            // 0.3, and with equal saturation and value the result is 0.3 / 3 = 0.1.
            hue_delta *= 3;
            float s_delta = Mathf.Abs(s1 - s2);
            float v_delta = Mathf.Abs(v1 - v2);
            return (hue_delta + s_delta + v_delta) / 3;
        }
    }
    /// <summary>
    /// Chooses which commissions Open draws into the slots.
    /// </summary>
    public enum MenuType { StoreBook, PlayerLog, TurnIn }
    public enum CommissionState { Unaccepted, Accepted, TurnedIn }
    /// <summary>
    /// Localization keys for the Art Dealer's fallback reaction when no painting object has its own
    /// response key.
    /// </summary>
    static string[] genericResponses = new[] { "p-resp-1", "p-resp-2", "p-resp-3", "p-resp-4", "p-resp-5" };

    MenuType menuType;
    public CommissionSlot[] CommissionSlots;
    [NonSerialized] public List<Commission> ArtShopCommissions = new List<Commission>();
    /// <summary>
    /// Serialized, but the first run of Initialize replaces it with a new list.
    /// </summary>
    public List<Commission> QuestCommissions = new List<Commission>();
    /// <summary>
    /// Static instance through which every static member reaches the lists and the slots.
    /// </summary>
    public static PaintingCommissions instance;
    bool initialized = false;

    /// <summary>
    /// Shows the commissions menu in the given mode. The flags, menuType and Initialize come first,
    /// so they are already set when a conversation, a modal or painting theatrics makes it return
    /// early. Otherwise it locks the player, cancels construction and fills the slots in list order
    /// with the art shop commissions that fit the mode.
    /// </summary>
    public static void Open(MenuType menuType) {
        EsInput.CommissionsToggle = true;
        instance.menuType = menuType;
        if (EsInput.PaintingMenuToggle)
            PaintingManager.Close(true, true);
        instance.Initialize();
        if (EsInput.ConvoMode) return;
        if (EsInput.ModalToggle) return;
        if (PaintingManager.ShowingTheatrics) return;
        if (Player.construction.ConstructionMode) {
            Player.construction.CancelConstruction();
        }
        EsInput.PlayerLock = true;
        if (!EsInput.Xmode) {
            EsInput.CursorLock = false;
        }
        AudioManager.Play("Menu_Recipe");
        EsInput.ModalToggle = true;
        // i counts the filled slots. Once every slot is used the loop stops, and slots that are
        // not filled are left as they were.
        int i = 0;
        foreach (var c in instance.ArtShopCommissions) {
            if (i >= instance.CommissionSlots.Length) break;
            if (c.ArtShopCommission == false) continue;
            if (menuType == MenuType.StoreBook) {
                if (c.state == CommissionState.Unaccepted || c.state == CommissionState.Accepted) {
                    instance.CommissionSlots[i].Draw(c, menuType);
                    i++;
                }
            } else if (menuType == MenuType.PlayerLog) {
                if (c.state == CommissionState.Accepted) {
                    instance.CommissionSlots[i].Draw(c, menuType);
                    i++;
                }
            } else if (menuType == MenuType.TurnIn) {
                // TurnIn lists an accepted commission only while at least one painting currently
                // satisfies it.
                if (c.state == CommissionState.Accepted && c.GetQualifyingPaintings().Count > 0) {
                    instance.CommissionSlots[i].Draw(c, menuType);
                    i++;
                }
            }
        }
        instance.gameObject.SetActive(true);
        // In Xmode the top-most button gets selected; outside it, the cursor was unlocked above.
        if (EsInput.Xmode)
			UiInput.DelayedSelectTopMostButton();
    }

    /// <summary>
    /// Set by every Close call, including when the menu was already hidden; nothing here clears it.
    /// </summary>
    public static bool justClosed = false;
    /// <summary>
    /// Hides the menu and every slot, closes the modal window and ends the conversation. When the
    /// menu is not active it returns right after setting justClosed.
    /// </summary>
    public static void Close() {
        justClosed = true;
        if (!instance.gameObject.activeInHierarchy) return;
        DialogueInterpreter.CloseModalWindow();
        instance.gameObject.SetActive(false);
        for (int i = 0; i < instance.CommissionSlots.Length; i++) {
            instance.CommissionSlots[i].gameObject.SetActive(false);
        }

        ConversationManager.EndConversation();
        ConversationManager.PauseConvo = false;
    }

    /// <summary>
    /// The c key closes the menu while CommissionsToggle is set.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown("c") && EsInput.CommissionsToggle)
            Close();
    }

    /// <summary>
    /// Builds both commission lists once, and later calls return at once. Art shop commissions keep
    /// ArtShopCommission true and carry one object or place id. Quest commissions mostly set it
    /// false and carry quest title and log ids.
    /// </summary>
    public void Initialize() {
        if (initialized) return;
        ArtShopCommissions = new List<Commission>();
        Commission c;
        c = new Commission("chicken", 15);
        c.PaintingObjects = new[] { "chicken" };
        ArtShopCommissions.Add(c);

        c = new Commission("watermill", 20);
        c.PaintingObjects = new[] { "watermill" };
        ArtShopCommissions.Add(c);

        c = new Commission("sadperson", 30);
        c.PaintingObjects = new[] { "sadperson" };
        ArtShopCommissions.Add(c);

        c = new Commission("cobhouse", 15);
        c.PaintingObjects = new[] { "cobhouse" };
        ArtShopCommissions.Add(c);

        c = new Commission("tower", 15);
        c.PaintingObjects = new[] { "tower" };
        ArtShopCommissions.Add(c);

        c = new Commission("stoneBridge", 15);
        c.PaintingObjects = new[] { "stoneBridge" };
        ArtShopCommissions.Add(c);

        c = new Commission("naturalArch", 20);
        c.PaintingObjects = new[] { "natural-arch" };
        ArtShopCommissions.Add(c);

        c = new Commission("starryCavern", 30);
        c.PaintingPlaces = new[] { "starry-cavern" };
        ArtShopCommissions.Add(c);

        c = new Commission("windmill", 25);
        c.PaintingObjects = new[] { "windmill" };
        ArtShopCommissions.Add(c);

        c = new Commission("ruins", 35);
        c.PaintingObjects = new[] { "ruins" };
        ArtShopCommissions.Add(c);

        c = new Commission("snowscape", 35);
        c.PaintingPlaces = new[] { "snowscape" };
        ArtShopCommissions.Add(c);

        c = new Commission("iceCave", 50);
        c.PaintingPlaces = new[] { "ice_cave" };
        ArtShopCommissions.Add(c);

        // Quest commissions never appear in Open's slots, because Open only walks
        // ArtShopCommissions.
        QuestCommissions = new List<Commission>();
        
        c = new Commission("greatTree", 20);
        c.PaintingObjects = new[] { "greatTree" };
        c.ArtShopCommission = false;
        c.QuestTitleId = "MomsQuestTitle";
        c.QuestLogId = "MomsQuestPop";
        QuestCommissions.Add(c);
        
        c = new Commission("tiffmoor", 20);
        c.PaintingPlaces = new[] { "tiffmoor" };
        c.ArtShopCommission = false;
        c.QuestTitleId = "MomsQuestTitle";
        c.QuestLogId = "MomsQuestPop";
        QuestCommissions.Add(c);
        
        c = new Commission("peak", 20);
        c.PaintingPlaces = new[] { "peak" };
        c.ArtShopCommission = false;
        c.QuestTitleId = "MomsQuestTitle";
        c.QuestLogId = "MomsQuestPop";
        QuestCommissions.Add(c);
        
        c = new Commission("top_floor", 20);
        c.PaintingPlaces = new[] { "top_floor" };
        c.ArtShopCommission = false;
        c.QuestTitleId = "MomsQuestTitle";
        c.QuestLogId = "MomsQuestPop";
        QuestCommissions.Add(c);

        c = new Commission("gazebo", 25);
        c.PaintingPlaces = new[] { "Gazebo" };
		c.QuestTitleId = "FisherQuestTitle";
		c.QuestLogId = "FisherQuestLog1a";
        c.ArtShopCommission = false;
        QuestCommissions.Add(c);

		// Needs both the Moon object and the below_stone_eye place, and a Time between 0.47 and
		// 0.54.
		c = new Commission("mudwillow", 25);
        c.PaintingObjects = new[] { "Moon" };
        c.PaintingPlaces = new[] { "below_stone_eye" };
		c.TimeFrom = .47f;
		c.TimeTo = .54f;
		c.QuestTitleId = "MudwillowQuestTitle";
		c.QuestLogId = "MudwillowQuestLog2";
        c.ArtShopCommission = false;
        QuestCommissions.Add(c);

		// Starts as Notified, so GetFirstCommissionThatQualifies never returns it.
		c = new Commission("annabelle", 25);
        c.PaintingObjects = new[] { "annabelle" };
        c.Notified = true;
        c.ArtShopCommission = false;
        QuestCommissions.Add(c);

		// All three buildings must be on the same painting, since AnyOneCredentialQualifies stays
		// false.
		c = new Commission("lyndow-architect", 25);
        c.PaintingObjects = new[] { "lyndow_inn", "lyndow_gazebo", "lyndow_mansion" };
		c.QuestTitleId = "ArchitectOfLyndowQuestTitle";
		c.QuestLogId = "ArchitectOfLyndowQuestLog5a";
        c.ArtShopCommission = false;
        QuestCommissions.Add(c);

		c = new Commission("grounded-balloon", 25);
        c.PaintingObjects = new[] { "air_balloon" };
		c.QuestTitleId = "PilotQuestTitle";
		c.QuestLogId = "PilotQuestLog2";
        QuestCommissions.Add(c);

		c = new Commission("owl", 25);
        c.PaintingObjects = new[] { "Owl" };
		c.QuestTitleId = "OwlQuestTitle";
		c.QuestLogId = "OwlQuestLog1a";
        c.ArtShopCommission = false;
        QuestCommissions.Add(c);

		// AnyOneCredentialQualifies makes either the beach object or the beach place enough.
		c = new Commission("beach", 25);
        c.PaintingObjects = new[] { "beach" };
        c.PaintingPlaces = new[] { "beach" };
		c.QuestTitleId = "RaftQuestTitle";
		c.QuestLogId = "RaftQuestLog2a";
        c.ArtShopCommission = false;
        c.AnyOneCredentialQualifies = true;
        QuestCommissions.Add(c);

		c = new Commission("nava", 25);
        c.PaintingObjects = new[] { "nava" };
		c.QuestTitleId = "NightDrummerQuestTitle";
		c.QuestLogId = "NightDrummerQuestLog8";
        c.ArtShopCommission = false;
        QuestCommissions.Add(c);

        initialized = true;
    }
    /// <summary>
    /// Looks up a commission by TitleId in the art shop list first, so if an id appears in both
    /// lists the art shop entry wins. Logs an error and returns null when no entry matches.
    /// </summary>
    public static Commission GetCommission(string titleId) {
        for (int i = 0; i < instance.ArtShopCommissions.Count; i++) {
            if (titleId == instance.ArtShopCommissions[i].TitleId)
                return instance.ArtShopCommissions[i];
        }
        for (int i = 0; i < instance.QuestCommissions.Count; i++) {
            if (titleId == instance.QuestCommissions[i].TitleId)
                return instance.QuestCommissions[i];
        }
        Debug.LogError("There is no commission with the titleId " + titleId);
        return null;
    }
    /// <summary>
    /// Returns the first Accepted, not yet Notified commission that painting p satisfies, or null.
    /// Art shop commissions are checked before quest ones, each in definition order. It calls
    /// Initialize itself and merges both lists into a new list, leaving the originals unchanged.
    /// </summary>
    public static Commission GetFirstCommissionThatQualifies(Painting p) {
        instance.Initialize();
        List<Commission> arr = new List<Commission>(instance.ArtShopCommissions);
        arr.AddRange(instance.QuestCommissions);
        for (int i = 0; i < arr.Count; i++) {
            Commission c = arr[i];
            if (c.state != CommissionState.Accepted) continue;
            if (c.Notified) continue;
            // Passing p limits the check to this one painting, so a p that was already given
            // yields an empty list and is skipped.
            List<Painting> ps = c.GetQualifyingPaintings(p);
            if (ps.Contains(p)) {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// True when any art shop commission, whatever its state, has at least one qualifying painting;
    /// quest commissions are not counted.
    /// </summary>
    public static bool HasAnyQualifyingPaintings() {
        int hasAny = 0;
        foreach (var com in instance.ArtShopCommissions) {
            hasAny += com.GetQualifyingPaintings().Count;
        }
        return hasAny > 0;
    }
    /// <summary>
    /// Queues the Art Dealer's reaction to painting p, then hangs p at each hang spot whose SpotId
    /// equals one of its object ids.
    /// </summary>
    public static void PaintingResponseBark(Painting p) {
        // Random.Range with ints excludes the upper bound, so one of the five generic keys is
        // picked. Below, it gets replaced by the first painting object whose "<id>-resp" key
        // exists in the translations.
        string chosencommission = genericResponses[UnityEngine.Random.Range(0, genericResponses.Length)];
        foreach (var pc in p.PaintingObjects) {
            string id = pc + "-resp";
            if (Localization.TranslationDictionary.ContainsKey(id)) {
                chosencommission = id;
                break;
            }
        }
        if (NpcMotor.GetNpc("Art Dealer").canBark == null) {
            Debug.Log("canbark be null");
        }
        NpcMotor.GetNpc("Art Dealer").canBark.SimpleAddBark(chosencommission);
        // Each matching spot gets p.HangSpot set to its own id just before HangPainting runs, so
        // that spot can find p. With several matches, p.HangSpot ends up as the last one.
        foreach (var paintingObjectId in p.PaintingObjects) {
            foreach (var phs in PaintingHangSpot.HangSpots) {
                if (phs.SpotId == paintingObjectId) {
                    p.HangSpot = paintingObjectId;
                    phs.HangPainting();
                }
            }
        }
    }
}
