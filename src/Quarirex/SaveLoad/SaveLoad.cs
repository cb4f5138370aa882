/*
 * Builds, writes and restores a full snapshot of the game through one serializable SaveData
 * object. SaveToDisk first raises OnSaveGame, copies live static state, registries and scene
 * objects into a fresh SaveData, and binary-serializes it to the persistent data folder.
 * LoadFromDisk reads that file, or older JSON text, through ReadFromDisk and hands the result to
 * Load, which pushes each value back into the game and then raises OnLoadGame. New games and
 * main-menu shots also go through Load, using small SaveData objects built in code where any key
 * left unset falls back to its type's default.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Quarirex;
using Quarirex.SaveLoad;

namespace Quarirex.SaveLoad
{
    /// <summary>
    /// Holds one snapshot: typed key/value lists for loose values, plus dedicated lists for the
    /// larger registries.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        /// <summary>
        /// Written with the round-trip "o" format in SaveToDisk, so GetDateTime can parse it back
        /// without loss.
        /// </summary>
        public string dateTime;
        public string SaveName;

        public List<IntEntry> Ints = new List<IntEntry>();
        public List<FloatEntry> Floats = new List<FloatEntry>();
        public List<BoolEntry> Bools = new List<BoolEntry>();
        public List<Vector3Entry> Vector3s = new List<Vector3Entry>();
        public List<StringEntry> Strings = new List<StringEntry>();

        public List<IntEntry> ItemAmounts = new List<IntEntry>();
        public List<string> HasSchematics = new List<string>();

        public List<BoolEntry> BoolTokens = new List<BoolEntry>();
        public List<string> Topics = new List<string>();

        /// <summary>
        /// Filled from the registries' current values on save, then rebuilt into their dictionaries
        /// on load.
        /// </summary>
        public List<SaveStateEntry> SaveStateRegistry = new List<SaveStateEntry>();
        public List<ConstructionEntry> Constructions = new List<ConstructionEntry>();
        public List<NpcData> NpcRegistry = new List<NpcData>();

        public List<Painting> Paintings = new List<Painting>();
        public Dictionary<string, byte[]> PaintingImages = new Dictionary<string, byte[]>();

        public List<QuestLog.Quest> Quests = new List<QuestLog.Quest>();
        public List<string> ArmedSequences = new List<string>();

        public List<PaintingCommissions.Commission> ArtShopCommissions = new List<PaintingCommissions.Commission>();
        public List<PaintingCommissions.Commission> QuestCommissions = new List<PaintingCommissions.Commission>();

        public List<string> NewsQueue = new List<string>();

        public List<string> FoundClues = new List<string>();

        public DateTime GetDateTime() {
            return DateTime.Parse(dateTime);
        }

        /// <summary>
        /// Scans the list in order and returns the first entry whose key matches; an absent key
        /// gives 0, so a snapshot built with only a few keys still loads.
        /// </summary>
        public int GetInt(string key) {
            foreach (IntEntry entry in Ints)
                if (key == entry.Key)
                    return entry.Value;
            return 0;
        }

        public void SetInt(string key, int value) {
            foreach (IntEntry entry in Ints)
                if (key == entry.Key)
                    entry.Value = value;
            Ints.Add(new IntEntry(key, value));
        }

        public bool GetBool(string key) {
            foreach (BoolEntry entry in Bools)
                if (key == entry.Key)
                    return entry.Value;
            return false;
        }

        public void SetBool(string key, bool value) {
            foreach (BoolEntry entry in Bools)
                if (key == entry.Key)
                    entry.Value = value;
            Bools.Add(new BoolEntry(key, value));
        }

        public float GetFloat(string key) {
            foreach (FloatEntry entry in Floats)
                if (key == entry.Key)
                    return entry.Value;
            return 0f;
        }

        public void SetFloat(string key, float value) {
            foreach (FloatEntry entry in Floats)
                if (key == entry.Key)
                    entry.Value = value;
            Floats.Add(new FloatEntry(key, value));
        }

        public Vector3 GetVector3(string key) {
            foreach (Vector3Entry entry in Vector3s)
                if (key == entry.Key)
                    return entry.Value;
            return Vector3.zero;
        }

        public void SetVector3(string key, Vector3 value) {
            foreach (Vector3Entry entry in Vector3s)
                if (key == entry.Key)
                    entry.Value = value;
            Vector3s.Add(new Vector3Entry(key, value));
        }

        /// <summary>
        /// Unlike the numeric getters, an absent key yields null, which callers such as the
        /// PilotQuestState load must handle.
        /// </summary>
        public string GetString(string key) {
            foreach (StringEntry entry in Strings)
                if (key == entry.Key)
                    return entry.Value;
            return null;
        }

        public void SetString(string key, string value) {
            foreach (StringEntry entry in Strings)
                if (key == entry.Key)
                    entry.Value = value;
            Strings.Add(new StringEntry(key, value));
        }

        /// <summary>
        /// Combines the two counters stored by SaveToDisk, so it works on a loaded snapshot without
        /// touching live game state.
        /// </summary>
        public int GetCompletionPercentage() {
            return CompletionPercentage.ToPercentage(
                GetInt("CompletedQuests"),
                GetInt("DiscoveredLocations")); ;
        }
    }

    [System.Serializable]
    public class IntEntry
    {
        public string Key;
        public int Value;
        public IntEntry() { }
        public IntEntry(string key, int value) {
            Key = key;
            Value = value;
        }
    }

    [System.Serializable]
    public class BoolEntry
    {
        public string Key;
        public bool Value;
        public BoolEntry() { }
        public BoolEntry(string key, bool value) {
            Key = key;
            Value = value;
        }
    }

    [System.Serializable]
    public class FloatEntry
    {
        public string Key;
        public float Value;
        public FloatEntry() { }
        public FloatEntry(string key, float value) {
            Key = key;
            Value = value;
        }
    }

    [System.Serializable]
    public class Vector3Entry
    {
        public string Key;
        [SerializeField]
        private float x, y, z;
        /// <summary>
        /// Each read builds a new Vector3 from the three stored floats, and the setter copies the
        /// components in, so changing the returned vector does not alter the entry.
        /// </summary>
        public Vector3 Value {
            get { return new Vector3(x, y, z); }
            set {
                x = value.x;
                y = value.y;
                z = value.z;
            }
        }
        public Vector3Entry() { }
        public Vector3Entry(string key, Vector3 value) {
            Key = key;
            Value = value;
        }
    }

    [System.Serializable]
    public class StringEntry
    {
        public string Key;
        public string Value;
        public StringEntry() { }
        public StringEntry(string key, string value) {
            Key = key;
            Value = value;
        }
    }
}

/// <summary>
/// Scene component that reads the build version on Awake and exposes static save, load and new-game
/// entry points.
/// </summary>
public class SaveLoad : MonoBehaviour
{
    public delegate void OnLoadAction();
    public static event OnLoadAction OnLoadGame;

    public delegate void OnSaveAction();
    public static event OnSaveAction OnSaveGame;

    /// <summary>
    /// Set by Load and cleared in LateUpdate, so it stays true only for the rest of the frame in
    /// which a quick load happened.
    /// </summary>
    public static bool quickload = false;

    public TextAsset VersionTextAsset;
    public static string Version;
    static string SaveDir;
    /// <summary>
    /// The snapshot passed to the most recent Load, kept in a static field after that call returns.
    /// </summary>
    static SaveData LoadData;

    private void Awake() {
        // Only the first line of the version text asset is used; for text "1.2\nnotes" on a
        // platform whose newline is "\n", Version becomes "1.2".
        Version = VersionTextAsset.text.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0];
        // Must run before any save or load, because every file path is built by appending the save
        // name to this directory.
        SaveDir = Application.persistentDataPath + "/";
    }

    /// <summary>
    /// With SaveName "Game1" this writes "Game1 Autosave.BIN" and returns "Game1 Autosave"; the
    /// quick and manual variants differ only in suffix and SaveType.
    /// </summary>
    public static string Autosave() {
        string uniqueName = GameManager.SaveName + " Autosave";
        SaveToDisk(uniqueName, "Autosave");
        return uniqueName;
    }

    public static string Quicksave() {
        string uniqueName = GameManager.SaveName + " Quicksave";
        SaveToDisk(uniqueName, "Quicksave");
        return uniqueName;
    }

    public static string ManualSave() {
        string uniqueName = GameManager.SaveName + " Manualsave";
        SaveToDisk(uniqueName, "Manualsave");
        return uniqueName;
    }

    /// <summary>
    /// While EsInput.SaveLock is set, the player gets the "cantsave" line and no event is raised
    /// and no file is written.
    /// </summary>
    public static void SaveToDisk(string SaveName, string SaveType)
    {
        if (EsInput.SaveLock)
        {
            DialogueInterpreter.ThinkLocalized("cantsave");
            return;
        }

        // Raised before any state is read, so the handlers run before the snapshot is taken.
        CallOnSave();

        SaveData saveData = new SaveData();

        saveData.SetString("Version", Version);

        saveData.SaveName = GameManager.SaveName;
        saveData.dateTime = DateTime.Now.ToString("o");
        saveData.SetString("SaveType", SaveType);

        saveData.SetVector3("PlayerPos", Player.charController.transform.localPosition);
        saveData.SetFloat("PlayerRotY", Player.charController.transform.localRotation.eulerAngles.y);
        saveData.SetFloat("HeadRotX", Player.headTrans.localRotation.eulerAngles.x);
        saveData.SetFloat("ScaledSecondsPlayed", TimeCycler.ScaledSecondsPlayed);
        saveData.SetFloat("GameDaysPlayed", TimeCycler.GameDaysPlayed);
        saveData.SetBool("FreezeTime", TimeCycler.FreezeTime);
        saveData.SetFloat("RealtimeSecondsPlayed", TimeCycler.RealtimeSecondsPlayed);
        saveData.SetString("AirBalloonName", PilotQuest.AirBalloonName);
        saveData.SetString("FlyerPlacement", AirBalloonFlyer.Placement);

        // Records every item in the inventory dictionary with its amount, zero amounts included;
        // only owned schematics are stored, by name.
        foreach (Item item in Inventory.itemDictionary.Values)
            saveData.ItemAmounts.Add(new IntEntry(item.nameId, item.amount));

        foreach (Schematic schematic in Inventory.Schematics)
            if (schematic.has)
                saveData.HasSchematics.Add(schematic.nameId);

        // Topics and several later lists are assigned by reference, so the snapshot shares those
        // list objects with the live game until it is serialized.
        saveData.BoolTokens = Tokens.Bools.ToBoolKeys();
        saveData.Topics = Tokens.Topics;

        saveData.SaveStateRegistry = new List<SaveStateEntry>(SaveStateRegistry.Registry.Values);
        ConstructionsRegistry.RegisterAll();
        saveData.Constructions = ConstructionsRegistry.Registry;

        // Every NpcMotor in the scene is registered first, so the saved list holds current NPC
        // data together with entries already in the registry.
        foreach (NpcMotor npc in FindObjectsOfType<NpcMotor>())
            NpcRegistry.Register(npc);
        saveData.NpcRegistry = new List<NpcData>(NpcRegistry.Registry.Values);

        saveData.ArmedSequences = SequenceManager.ArmedSequences;
        saveData.Paintings = PaintingManager.Paintings;

        saveData.SetFloat("InspirationLevel", Inspiration.InspirationLevel);
        saveData.Quests = QuestLog.Quests;
        saveData.SetString("LastSelectedQuest", QuestLog.LastSelectedQuest);

        saveData.ArtShopCommissions = PaintingCommissions.instance.ArtShopCommissions;
        saveData.QuestCommissions = PaintingCommissions.instance.QuestCommissions;

        saveData.NewsQueue = ShadianPost.NewsQueue;

        saveData.SetString("PilotQuestState", UnityEngine.Object.FindObjectOfType<PilotQuest>().QuestState.ToString());

        saveData.SetFloat("Coldness", Player.charController.GetComponent<Cold>().Coldness);
        saveData.SetFloat("StormEndTime", StormManager.StormEndTime);
        saveData.SetString("LatestStormName", StormManager.LatestStormName);

        saveData.SetString("ActiveTea", TeaController.ActiveTea);
        saveData.SetFloat("TeaEffectEndTime", TeaController.TeaEffectEndTime);
        saveData.SetFloat("TeaTimer", TeaController.TeaTimer);

        saveData.SetFloat("EmineTellSheriffTime", UnsuitableParentQuest.EmineTellSheriffTime);
        saveData.SetFloat("PotionTestingStartTime", HotSpringQuest.PotionTestingStartTime);
        saveData.SetFloat("MelekPackingStartTime", HotSpringQuest.MelekPackingStartTime);

        saveData.SetInt("TeahouseShowIndex", ShowManager.showIndex);
        saveData.SetFloat("TeahouseTimeOfLastShow", ShowManager.timeOfLastShow);

        saveData.FoundClues = MysteryQuest.FoundClues;
        saveData.SetFloat("KaiDayQuestComplete", HelpApothecaryQuest_Kai.dayQuestComplete);
        saveData.SetFloat("FynnSticksReceived", VerminStealingQuest_Fynn.daySticksReceived);

        saveData.SetInt("CompletedQuests", CompletionPercentage.CompletedQuests);
        saveData.SetInt("DiscoveredLocations", CompletionPercentage.DiscoveredLocations);
        saveData.SetFloat("ReuniteFamilyAt", ShelteredQuest.ReuniteFamilyAt);

        saveData.SetInt("CandlesCollected", CompletionPercentage.CandlesCollected);

        // The file name is the unique save name plus ".BIN", and GameManager.LastSave records it
        // so HasSave reports true afterwards.
        string saveLocation = SaveDir + SaveName;
        GameManager.LastSave = SaveName;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(saveLocation + ".BIN");

        bf.Serialize(file, saveData);
        file.Close();

        Debug.Log("saved at " + saveLocation);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reports only whether a save name has been recorded, not whether that file still exists on
    /// disk.
    /// </summary>
    public static bool HasSave() {
        return !string.IsNullOrEmpty(GameManager.LastSave);
    }

    public static void LoadFromDisk(string saveName)
    {
        // The ".BIN" file takes precedence; if it is missing, the bare name is passed on and read
        // as JSON text.
        string path = SaveDir + saveName;
        if (File.Exists(path + ".BIN"))
            path += ".BIN";

        SaveData saveData;
        try
        {
            saveData = ReadFromDisk(path);
        }
        catch (Exception e)
        {
            // A save that can't be read is reported and nothing of it is loaded.
            Debug.LogError("Could not load " + path + ": " + e.Message);
            DialogueInterpreter.ThinkLocalized("cantload");
            return;
        }
        // The main menu closes only after the file was read successfully, so a failed read leaves
        // the menu in place.
        GameManager.CloseMainMenu();
        Load(saveData);
    }

    // The following if-else-if conditions handle the extraction of saveData between .BIN and .JSON files
    public static SaveData ReadFromDisk(string path)
    {
        SaveData saveData;
        // The format is chosen by the ".BIN" substring anywhere in the path rather than by the
        // file's contents.
        if (path.Contains(".BIN"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(path, FileMode.Open, FileAccess.Read))
                saveData = (SaveData)bf.Deserialize(file);
        }
        else
        {
            string dataAsJson = File.ReadAllText(path); // obsolete
            saveData = JsonUtility.FromJson<SaveData>(dataAsJson); // obsolete
        }
        // An empty or unparsable result becomes an exception here, which LoadFromDisk catches and
        // reports as an unreadable save.
        if (saveData == null) throw new InvalidDataException("no save data");
        return saveData;
    }

    public static void Load(SaveData savedata, bool quickLoad = false) {

        // A quick load skips the fade to black and the scene unload that a normal load performs.
        SaveLoad.quickload = quickLoad;

        if (!quickLoad) {
            Player.hud.Fade(Color.clear, Color.black, 1, true);
            if (GameManager.instance.SceneLoading) { EsSceneManager.UnloadAllScenes(); }
        }
        LoadData = savedata;
        GameManager.SaveName = LoadData.SaveName;

        // Clearing first means the GiveItem calls below set the inventory to exactly the saved
        // amounts.
        Inventory.ClearInventory();

        Player.charController.transform.localPosition = LoadData.GetVector3("PlayerPos");
        TimeCycler.ScaledSecondsPlayed = LoadData.GetFloat("ScaledSecondsPlayed");
        TimeCycler.GameDaysPlayed = LoadData.GetFloat("GameDaysPlayed");
        TimeCycler.FreezeTime = LoadData.GetBool("FreezeTime");
        TimeCycler.RealtimeSecondsPlayed = LoadData.GetFloat("RealtimeSecondsPlayed");
        // Called after all four time values are restored, so the day cycle is recomputed from the
        // loaded state.
        TimeCycler.UpdateDayCycler();
        Player.mouseLook.SetFacing(
            LoadData.GetFloat("HeadRotX"),
            LoadData.GetFloat("PlayerRotY"),
            true);
        Player.mouseLook.Settle();

        PilotQuest.AirBalloonName = LoadData.GetString("AirBalloonName");

        foreach (IntEntry item in LoadData.ItemAmounts)
            Inventory.GiveItem(item.Key, item.Value, true);
        foreach (String schematic in LoadData.HasSchematics)
            Inventory.GiveSchematic(schematic);

        // Replacing the token dictionary and topic list discards any tokens from the previous
        // session.
        Tokens.Bools = LoadData.BoolTokens.ToDictionary();
        Tokens.Topics = LoadData.Topics;

        // Each registry is emptied before refilling, so entries from a previous game do not
        // survive into the loaded one.
        SaveStateRegistry.Registry.Clear();
        foreach (SaveStateEntry entry in LoadData.SaveStateRegistry)
            SaveStateRegistry.Registry.Add(entry.PosHash, entry);

        PaintingManager.Paintings = LoadData.Paintings;

        ConstructionsRegistry.Registry.Clear();
        ConstructionsRegistry.Registry = LoadData.Constructions;
        ConstructionsRegistry.PopulateConstructions();

        AirBalloonFlyer.Placement = LoadData.GetString("FlyerPlacement");

        NpcRegistry.Registry.Clear();
        // Entries are added by NPC name, so two saved NPCs with the same name would make Add
        // throw.
        foreach (NpcData npc in LoadData.NpcRegistry)
            NpcRegistry.Registry.Add(npc.name, npc);

        SequenceManager.LoadArmedSequences(LoadData.ArmedSequences);
        QuestLog.Quests = LoadData.Quests;
        QuestLog.LastSelectedQuest = LoadData.GetString("LastSelectedQuest");
        PaintingCommissions.instance.Initialize(); // and must be done first before loading commission states

        // Saved commissions are matched to the freshly initialized ones by TitleId; only state and
        // Notified are copied, and titles that no longer exist are skipped.
        foreach (PaintingCommissions.Commission draw in LoadData.ArtShopCommissions) {
            PaintingCommissions.Commission commission = PaintingCommissions.GetCommission(draw.TitleId);
            if (commission != null) {
                commission.state = draw.state;
                commission.Notified = draw.Notified;
            }
        }

        foreach (PaintingCommissions.Commission quest in LoadData.QuestCommissions) {
            PaintingCommissions.Commission commission = PaintingCommissions.GetCommission(quest.TitleId);
            if (commission != null) {
                commission.state = quest.state;
                commission.Notified = quest.Notified;
            }
        }

        ShadianPost.NewsQueue = LoadData.NewsQueue;

        Inspiration.InspirationLevel = LoadData.GetFloat("InspirationLevel");
        // A snapshot without this key, such as the new-game data, falls back to "PreDemo"; a
        // stored name missing from the enum makes Enum.Parse throw.
        UnityEngine.Object.FindObjectOfType<PilotQuest>().QuestState = (PilotQuest.QUESTSTATE)Enum.Parse(typeof(PilotQuest.QUESTSTATE), LoadData.GetString("PilotQuestState") ?? "PreDemo");

        Player.charController.GetComponent<Cold>().Coldness = LoadData.GetFloat("Coldness");
        StormManager.StormEndTime = LoadData.GetFloat("StormEndTime");
        StormManager.LatestStormName = LoadData.GetString("LatestStormName");

        TeaController.ActiveTea = LoadData.GetString("ActiveTea");
        TeaController.TeaEffectEndTime = LoadData.GetFloat("TeaEffectEndTime");
        TeaController.TeaTimer = LoadData.GetFloat("TeaTimer");

        UnsuitableParentQuest.EmineTellSheriffTime = LoadData.GetFloat("EmineTellSheriffTime");
        HotSpringQuest.PotionTestingStartTime = LoadData.GetFloat("PotionTestingStartTime");
        HotSpringQuest.MelekPackingStartTime = LoadData.GetFloat("MelekPackingStartTime");

        ShowManager.showIndex = LoadData.GetInt("TeahouseShowIndex");
        ShowManager.timeOfLastShow = LoadData.GetFloat("TeahouseTimeOfLastShow");

        MysteryQuest.FoundClues = LoadData.FoundClues;
        HelpApothecaryQuest_Kai.dayQuestComplete = LoadData.GetFloat("KaiDayQuestComplete");
        VerminStealingQuest_Fynn.daySticksReceived = LoadData.GetFloat("FynnSticksReceived");
        CompletionPercentage.CompletedQuests = LoadData.GetInt("CompletedQuests");
        CompletionPercentage.DiscoveredLocations = LoadData.GetInt("DiscoveredLocations");
        ShelteredQuest.ReuniteFamilyAt = LoadData.GetFloat("ReuniteFamilyAt");
        CompletionPercentage.CandlesCollected = LoadData.GetInt("CandlesCollected");

        // Head sway is reset after every load so it starts at zero in the restored position.
        Player.headTrans.GetComponent<BobController>().SwayIntensity = 0;
        CallOnLoad();
    }

    /// <summary>
    /// Raised last in Load, so listeners see the fully restored state.
    /// </summary>
    public static void CallOnLoad() {
        if (OnLoadGame != null)
            OnLoadGame();
    }

    public static void CallOnSave() {
        if (OnSaveGame != null)
            OnSaveGame();
    }

    /// <summary>
    /// Runs every frame, which limits a true quickload flag to the frame in which Load set it.
    /// </summary>
    private void LateUpdate() {
        quickload = false;
    }

    public static void ResetFacingFromLastLoad() {
    }

    /// <summary>
    /// Field of view per main-menu shot, indexed by the same shot number as GetMainMenuData: shot 1
    /// uses 75.
    /// </summary>
    static float[] MenuShotFoVs = new float[] { 50f, 75f };

    /// <summary>
    /// Hides the menu at once, then relies on timed callbacks: a 4-second fade, a 5-second volume
    /// tween from 1 to 0 and a music stop at 5 seconds.
    /// </summary>
    public static void LoadNewGame() {
        EsSceneManager.LoadingNewGame = true;

        GameManager.instance.mainMenu.gameObject.SetActive(false);

        // Fade the screen to black
        Player.hud.Fade(Color.clear, Color.black, 4, true);

        // Fade out the music and go quiet for a bit
        TweenManager.Tween("master vol", AudioManager.instance, f => AudioManager.MasterVolume = f, 1, 0, 5);
        // The 5.1-second finish below fires just after this stop and the end of the volume tween.
        EsInvoke.Invoke(() => MusicManager.Stop(), 5);

        // After the fade to black, load the game with the brand new data
        EsInvoke.Invoke(FinishLoadNewGame, 5.1f);
    }

    /// <summary>
    /// Loads the built-in starting snapshot, then closes the menu and locks the cursor for play.
    /// </summary>
    public static void FinishLoadNewGame() {
        Load(GetNewGameData());
        GameManager.CloseMainMenu();
        EsInput.CursorLock = true;
    }

    /// <summary>
    /// Load runs before the field of view is set, and an unknown shot number gives Load a null
    /// snapshot.
    /// </summary>
    public static void LoadMainMenuShot(int shotNumber) {
        Load(GetMainMenuData(shotNumber));
        Player.cam.fieldOfView = MenuShotFoVs[shotNumber];
    }

    // Warning: these loads are not done through SaveLoad.LoadFromDisk()

    static SaveData GetNewGameData() {
        SaveData saveData = new SaveData();

        // Both branches set the start day fraction 0.45, frozen time, a zero storm end time and
        // the "Canvas" schematic; every other key takes the type default in Load.
        if (GameManager.SkipIntro) {
            saveData.SetVector3("PlayerPos", new Vector3(1110.2f, 65.6f, 1560.848f));
            saveData.SetFloat("PlayerRotY", 363.4977f);
            saveData.SetFloat("HeadRotX", -5);
            saveData.SetFloat("GameDaysPlayed", 0.45f);
            saveData.SaveName = GameManager.SaveName;
            saveData.HasSchematics = new List<string> { "Canvas" };
            saveData.SetBool("FreezeTime", true);
            saveData.SetFloat("StormEndTime", 0);
            saveData.BoolTokens.Add(new BoolEntry("intro_done", true));
        }
        else {
            
            // Copied from GameManager so the first save of this run uses the chosen name.
            saveData.SaveName = GameManager.SaveName;
            
            saveData.SetVector3("PlayerPos", new Vector3(1172.083f, 66.66f, 1589.911f));
            saveData.SetFloat("PlayerRotY", 180);
            saveData.SetFloat("HeadRotX", 5);
            saveData.SetFloat("GameDaysPlayed", 0.45f);
            saveData.HasSchematics = new List<string> { "Canvas" };
            saveData.SetBool("FreezeTime", true);
            saveData.SetFloat("StormEndTime", 0);
            // float.MaxValue pushes this timer beyond any reachable play time in a normal start,
            // while the skip-intro branch leaves it at the default 0.
            saveData.SetFloat("ReuniteFamilyAt", float.MaxValue);
        }

        return saveData;
    }

    /// <summary>
    /// Only shots 0 and 1 have presets; each freezes time and fixes the player's pose and time of
    /// day.
    /// </summary>
    static SaveData GetMainMenuData(int shotnumber) {
        if (shotnumber == 0) {
            SaveData saveData = new SaveData();
            saveData.SetBool("FreezeTime", true);
            saveData.SetVector3("PlayerPos", new Vector3(1195.73f, 81, 1456.18f));
            saveData.SetFloat("PlayerRotY", 140);
            saveData.SetFloat("HeadRotX", -10);
            saveData.SetFloat("GameDaysPlayed", 0.85f);
            saveData.HasSchematics = new List<string> { "Canvas" };
            return saveData;
        }
        else if (shotnumber == 1) {
            SaveData saveData = new SaveData();
            saveData.SetBool("FreezeTime", true);
            saveData.SetVector3("PlayerPos", new Vector3(633.4f, 88.2f, 1027f));
            saveData.SetFloat("PlayerRotY", 135);
            saveData.SetFloat("HeadRotX", 32);
            saveData.SetFloat("GameDaysPlayed", 0.66f);
            saveData.HasSchematics = new List<string>();
            return saveData;
        }
        // Any other shot number is logged as an error and null is returned.
        Debug.LogError("There is no main menu preset for shot number " + shotnumber);
        return null;
    }
}
