/*
 * Runs an in-game developer console: Awake fills a list of named commands, and pressing Enter
 * splits the typed line at its first space into a command name and an argument string, which goes
 * to that command's handler. Each call to OnValueChanged refills a fixed pool of suggestion images
 * with matching command names and EsAutocomplete entries. The arrow keys move a highlighted index
 * through those suggestions, and Tab replaces the last typed word with the highlighted one.
 * Handlers set game, player, graphics, token, inventory and Steam state, and report on a single
 * log line. The SelectFieldNextFrame flag makes the next Update re-focus the field and rebuild the
 * suggestions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarirex;
using Steamworks;
using System.Linq;
using System;
public class SimpleConsole : MonoBehaviour
{
    public InputField field;
    public Text LogLine;
    /// <summary>
    /// Set by Start, OnSubmit and AttemptAutoComplete. Update acts on it once, at the end of a
    /// frame's key handling, and then clears it.
    /// </summary>
    bool SelectFieldNextFrame;
    /// <summary>
    /// A fixed pool of suggestion slots, so the suggestions shown never outnumber its length.
    /// AddNewAutoComplete drops any match that finds no free slot.
    /// </summary>
    public Image[] AutoCompletes;
    /// <summary>
    /// The index of the highlighted slot. It is changed only by the arrow keys in Update, and
    /// AttemptAutoComplete reads it.
    /// </summary>
    int SelectedAutoComplete;
    /// <summary>
    /// The number of active slots. PopulateAutoCompletes resets it to 0 and recounts it on each
    /// rebuild, and it caps the Down-arrow movement.
    /// </summary>
    int showingAutoCompletes;

    /// <summary>
    /// Every handler receives the rest of the input line after the command name, or the empty
    /// string when the line holds only a name.
    /// </summary>
    public delegate void CommandFunc(string s);

    /// <summary>
    /// Searched in registration order by GetCommand, IsPerfectMatch and PopulateAutoCompletes.
    /// </summary>
    List<Command> Commands = new List<Command>();
    // Static: each opening of the console makes a new one, and the "0" that undoes a "1" often
    // comes in a later one.
    static GameObject debugHud;
    static GameObject fog;

    /// <summary>
    /// Each name string is exactly what must be typed to run its handler, since GetCommand compares
    /// case-sensitively. The order of registration is also the order in which command suggestions
    /// fill the slots.
    /// </summary>
    void Awake()
    {
        #region Command Registration
        Commands.Add(new Command("Fly", FlyMode));
        Commands.Add(new Command("SmoothFly", SmoothFlyMode));
        Commands.Add(new Command("ShowDebugHud", ShowDebugHud));
        Commands.Add(new Command("DropItem", DropItem));
        Commands.Add(new Command("ShowHud", ShowHud));
        Commands.Add(new Command("Fog", Fog));
        Commands.Add(new Command("GiveSchematic", GiveSchematic));
        Commands.Add(new Command("GiveItem", GiveItem));
        Commands.Add(new Command("GiveAllItems", GiveAllItems));
        Commands.Add(new Command("GiveEverything", GiveEverything));
        Commands.Add(new Command("Motherload", Motherload));
        Commands.Add(new Command("SetTimeScale", SetTimeScale));
        Commands.Add(new Command("SetTime", SetTime));
        Commands.Add(new Command("InvokeEsEvent", InvokeEsEvent));
        Commands.Add(new Command("ClearBoolTokens", ClearBoolTokens));
        Commands.Add(new Command("SetBoolToken", SetBoolToken));
        Commands.Add(new Command("CountBoolTokens", CountBoolTokens));
        Commands.Add(new Command("ClearInventory", ClearInventory));
        Commands.Add(new Command("GiveTopic", GiveTopic));
        Commands.Add(new Command("RemoveAllTopics", RemoveAllTopics));
        Commands.Add(new Command("LogTopics", LogTopics));
        Commands.Add(new Command("UnlockDoor", UnlockDoor));
        Commands.Add(new Command("ApproachPlayer", ApproachPlayer));
        Commands.Add(new Command("WarpToGameObject", WarpToGameObject));
        Commands.Add(new Command("ShowBoolValue", ShowBoolValue));
        Commands.Add(new Command("CamLookSmoothing", CamLookSmoothing));
        Commands.Add(new Command("NoClip", NoClip));
        Commands.Add(new Command("FreezeTime", FreezeTime));
        Commands.Add(new Command("SaveLock", SaveLock));
        Commands.Add(new Command("Interactivity", Interactivity));
        Commands.Add(new Command("Barking", Barking));
        Commands.Add(new Command("GetBool", GetBool));
        Commands.Add(new Command("EndConversation", EndConversation));
        Commands.Add(new Command("SetWalkSpeed", SetWalkSpeed));
        Commands.Add(new Command("InitializeNpcs", InitializeNpcs));
        Commands.Add(new Command("FollowMe", FollowMe));
        Commands.Add(new Command("Bike", Bike));
        Commands.Add(new Command("SmoothWalk", SmoothWalk));
        Commands.Add(new Command("TurnAround", TurnAround));
        Commands.Add(new Command("EndStorm", EndStorm));
        Commands.Add(new Command("GetFlyerPlacement", GetFlyerPlacement));
        Commands.Add(new Command("AddInspiration", AddInspiration));
        Commands.Add(new Command("SetCameraSway", SetCameraSway));
        Commands.Add(new Command("SkipIntro", SkipIntro));
        Commands.Add(new Command("StartStorm", StartStorm));
        Commands.Add(new Command("StopMusic", StopMusic));
        Commands.Add(new Command("QuestLog", QuestLog));
        Commands.Add(new Command("AcceptMothersPaintings", AcceptMothersPaintings));
        Commands.Add(new Command("HangEndingPaintings", HangEndingPaintings));
        Commands.Add(new Command("NoTutorialPrompts", NoTutorialPrompts));
        Commands.Add(new Command("SetSchedule", SetSchedule));
        Commands.Add(new Command("SetLodBias", SetLodBias));
        Commands.Add(new Command("SetShadowDistance", SetShadowDistance));
        Commands.Add(new Command("SetLoadDistanceMode", SetLoadDistanceMode));
        Commands.Add(new Command("OcclusionCulling", OcclusionCulling));
        Commands.Add(new Command("ExtremeGraphicsPreset", ExtremeGraphicsPreset));
        Commands.Add(new Command("SetFoV", SetFoV));
        Commands.Add(new Command("TimeOfDayNudge", TimeOfDayNudge));
        Commands.Add(new Command("SmoothFlySpeed", SmoothFlySpeed));
        Commands.Add(new Command("ResetSteamAchievements", ResetSteamAchievements));
        Commands.Add(new Command("SetLanguage", SetLanguage));
        #endregion
    }

    void Start()
    {
        // The field is focused through the flag rather than here, so the first Update selects it,
        // puts the caret at the end and builds the suggestions.
        SelectFieldNextFrame = true;
        field.text = string.Empty;
    }

    void Update()
    {
        // Return is checked before the flag at the bottom of Update, so a submit refocuses the
        // field in the same frame.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnSubmit();
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            AttemptAutoComplete();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Down stops at the last shown suggestion; with 3 shown, the index goes no higher than
            // 2.
            if (SelectedAutoComplete < showingAutoCompletes - 1)
            {
                SelectedAutoComplete++;
                // The slots are recoloured by rebuilding them, because the highlight colour is
                // applied only when AddNewAutoComplete fills a slot.
                OnValueChanged();
            }
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (SelectedAutoComplete != 0)
            {
                SelectedAutoComplete--;
                OnValueChanged();
            }
        }
        if (SelectFieldNextFrame)
        {
            GameManager.eventSystem.SetSelectedGameObject(field.gameObject);
            field.ActivateInputField();
            // Passing false puts the caret at the end of the text without selecting it.
            field.MoveTextEnd(false);
            OnValueChanged();
            SelectFieldNextFrame = false;
        }
    }

    public void OnValueChanged()
    {
        string stringto = field.text;

        PopulateAutoCompletes(stringto);
    }

    void AttemptAutoComplete()
    {
        if (showingAutoCompletes == 0)
        {
            return;
        }
        // Takes the last space-separated word of the trimmed text; "GiveItem Glo" yields "Glo".
        string s = field.text.Trim().Split(' ').LastOrDefault();

        // Reads the highlighted slot's own label, which AddNewAutoComplete set to the suggestion
        // text.
        string c = AutoCompletes[SelectedAutoComplete].GetComponentInChildren<Text>().text;

        // Replace swaps every occurrence of that word anywhere in the line, not only the last one.
        // Typing "fly" with "Fly" highlighted gives "Fly".
        field.text = field.text.Replace(s, c);

        SelectFieldNextFrame = true;
    }

    /// <summary>
    /// Only the first space splits the line, so "SetSchedule Bob home 2" runs SetSchedule with "Bob
    /// home 2", and that handler splits the rest itself. An exception thrown by a handler leaves
    /// OnSubmit before the field is cleared.
    /// </summary>
    public void OnSubmit()
    {
        string command = field.text;

        // With a leading space, s[0] is empty and GetCommand reports "" as unrecognized.
        string[] s = command.Split(new[] { ' ' }, 2);

        Command c = GetCommand(s[0]);

        if (c != null)
        {
            if (s.Length == 1)
            {
                // Handlers that compare against "1" treat this empty argument as off.
                c.function.Invoke(string.Empty);
            }
            else
            {
                c.function.Invoke(s[1]);
            }
        }

        field.text = string.Empty;
        SelectFieldNextFrame = true;
    }

    void PopulateAutoCompletes(string s)
    {
        // Lowercased so that the substring test below ignores case; "time" matches SetTimeScale,
        // SetTime, FreezeTime and TimeOfDayNudge, in that order.
        s = s.ToLower();
        showingAutoCompletes = 0;
        // Every slot is hidden first, so AddNewAutoComplete fills them from index 0 upward.
        foreach (Image i in AutoCompletes)
        {
            i.gameObject.SetActive(false);
        }
        // Empty text shows no suggestions.
        if (s == string.Empty || IsPerfectMatch(s))
        {
            return;
        }

        // Command names are added before the EsAutocomplete entries, so they take the earlier
        // slots.
        foreach (Command c in Commands)
        {
            if (c.name.ToLower().Contains(s))
            {
                AddNewAutoComplete(c.name);
            }
        }
        
        foreach (var value in EsAutocomplete.GetAutocompletes(s, 0))
        {
            // Entries containing '(' are not offered.
            if (value.Contains('('))
            {
                continue;
            }
            
            AddNewAutoComplete(value);
        }
    }

    /// <summary>
    /// Compares case-sensitively against the registered names.
    /// </summary>
    bool IsPerfectMatch(string s)
    {
        foreach (Command c in Commands)
        {
            if (c.name == s)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fills the first inactive slot. Because PopulateAutoCompletes hides all slots first, the slot
    /// index equals the order of the suggestion.
    /// </summary>
    void AddNewAutoComplete(string s)
    {
        for (int i = 0; i < AutoCompletes.Length; i++)
        {
            Image im = AutoCompletes[i];
            if (!im.gameObject.activeSelf)
            {
                im.gameObject.SetActive(true);
                Text t = im.GetComponentInChildren<Text>();
                t.text = s;

                if (i == SelectedAutoComplete)
                {
                    // The slot at SelectedAutoComplete is drawn cyan and all others gray.
                    t.color = new Color(0, 1, 1);
                }
                else
                {
                    t.color = Color.gray;
                }
                showingAutoCompletes++;
                return;
            }
        }
    }

    /// <summary>
    /// There is only one log line, so each message replaces the one before it.
    /// </summary>
    void Log(string s, Color col)
    {
        LogLine.text = s;
        LogLine.color = col;
    }

    #region Command Function
    /// <summary>
    /// Returns the first exact, case-sensitive match. Otherwise it logs an error in red and returns
    /// null, and OnSubmit then runs nothing.
    /// </summary>
    Command GetCommand(string name)
    {
        foreach (Command c in Commands)
        {
            if (c.name == name)
            {
                return c;
            }
        }
        Log("\"" + name + "\" is not a command I recognize.", Color.red);
        return null;
    }

    void Interactivity(string s)
    {
        // Only "1" enables the Interactive components; any other argument, including none,
        // disables them. FindObjectsOfType returns only active objects, so inactive ones keep
        // their state.
        if (s == "1")
        {
            foreach (var item in UnityEngine.Object.FindObjectsOfType<Interactive>())
            {
                item.enabled = true;
            }
        }
        else
        {
            foreach (var item in UnityEngine.Object.FindObjectsOfType<Interactive>())
            {
                item.enabled = false;
            }
        }
    }

    void EndConversation(string s)
    {
        ConversationManager.EndConversation();
    }

    void SetWalkSpeed(string s)
    {
        // float.Parse throws on an empty or non-numeric argument and reads it in the current
        // culture.
        float f = float.Parse(s);

        // The forward, sideways and backwards limits all get the same value.
        Player.motor.movement.maxForwardSpeed = f;
        Player.motor.movement.maxSidewaysSpeed = f;
        Player.motor.movement.maxBackwardsSpeed = f;
    }

    void InitializeNpcs(string s)
    {
        foreach (var npc in NpcMotor.ActiveNpcs.Values)
        {
            npc.InitializeFromSchedule();
            Debug.Log("initialized" + npc.name);
        }
    }

    void FollowMe(string s)
    {
        // Picks the NpcMotor that GetClosest returns for the player's position and makes it follow
        // the player's transform.
        NpcMotor npc = Player.position.GetClosest(UnityEngine.Object.FindObjectsOfType<NpcMotor>());
        npc.SetFollowTarget(Player.t);
    }

    void Bike(string s)
    {
        // Only "1" turns the bicycle on; anything else turns it off.
        Player.motor.OnBicycle = s == "1" ? true : false;
    }

    void GetBool(string s)
    {   
        // Logs the same text as ShowBoolValue.
        Log(s + " is " + Tokens.GetBool(s), Color.green);
    }

    void Barking(string s)
    {
        if (s == "1")
        {
            BarkManager.BarkCanvas.SetActive(true);
        }
        else {
            BarkManager.BarkCanvas.SetActive(false);
        }
    }

    void FreezeTime(string s)
    {
        if (s == "1") {
            
            TimeCycler.FreezeTime = true;
            Log("Time stands still", Color.green);
        }
        else
        {
            TimeCycler.FreezeTime = false;
            Log("Time is back to normal", Color.green);
        }
    }

    void SaveLock(string s)
    {
        // The result comes from the ToBool extension, and the log line does not say which state
        // was set.
        EsInput.SaveLock = s.ToBool();
        Log("Save locked or unlocked", Color.green);
    }

    void NoClip(string s)
    {
        // "1" moves the player's character controller onto the "Roads" layer and anything else
        // moves it back to "Player", so collisions follow whatever the project's layer collision
        // settings allow for each layer.
        Player.charController.gameObject.layer = s == "1" ? LayerMask.NameToLayer("Roads") : LayerMask.NameToLayer("Player");
        if (s == "1")
        {
            Log("You are like a ghost", Color.green);
        }
        else
        {
            Log("You're feeling quite solid", Color.green);
        }
    }

    void CamLookSmoothing(string s)
    {
        Player.mouseLook.smoothing = (float.Parse(s));
        Log("Smoothing set to " + Player.mouseLook.smoothing, Color.green);
    }

    void ShowBoolValue(string s)
    {
        string b = Tokens.GetBool(s).ToString();
        Log(s + " is " + b, Color.green);
    }

    void WarpToGameObject(string s)
    {
        GameObject g = GameObject.Find(s);
        if (g == null)
        {
            Log("Couldn't find an object with that name", Color.red);
            return;
        }
        // Puts the player 2 units up and 2 units along world left of the object; an object at (10,
        // 0, 5) gives (8, 2, 5). GameObject.Find matches only active objects.
        Player.position = g.transform.position + ((Vector3.up + Vector3.left) * 2);
        Log("Warped player near object", Color.green);
    }

    void ApproachPlayer(string s)
    {
        NpcMotor npc = Player.position.GetClosest<NpcMotor>(UnityEngine.Object.FindObjectsOfType<NpcMotor>());
        // Changes the behaviour of the NPC nearest to the player.
        npc.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
    }

    void UnlockDoor(string s)
    {
        DoorBehaviour d = Player.position.GetClosest(UnityEngine.Object.FindObjectsOfType<DoorBehaviour>());
        // Unlocks the door nearest to the player.
        d.Locked = false;
        Log("Unlocked nearest door.", Color.green);
    }

    void TurnAround(string s)
    {
        NpcMotor npc = Player.position.GetClosest<NpcMotor>(UnityEngine.Object.FindObjectsOfType<NpcMotor>());
        // transform.forward has unit length, so the target is one unit behind the NPC and the NPC
        // turns to face the opposite way.
        npc.TurnToFace(npc.transform.position - npc.transform.forward);
        Log("About FACE!", Color.green);
    }

    void EndStorm(string s)
    {
        StormManager.EndAllStorms(true);
        Log("Ending all storms", Color.green);
    }

    void AddInspiration(string s)
    {   
        Inspiration.AddInspiration(float.Parse(s));
        Log("Added " + s + " inspiration", Color.green);
    }

    void SetCameraSway(string s)
    {
        Player.headTrans.GetComponent<BobController>().SwayIntensity = float.Parse(s);
        Log("Set camera sway to " + s, Color.green);
    }

    void SkipIntro(string s)
    {   
        GameManager.SkipIntro = s.ToBool();
        Log("Skip Intro set to " + s, Color.green);
    }

    void StartStorm(string s)
    {
        StormManager.StartStorm(s);
    }

    void StopMusic(string s)
    {
        MusicManager.Stop();
    }

    /// <summary>
    /// Needs at least two space-separated words; words after the second are ignored. The global::
    /// prefix is needed because the name QuestLog inside this method refers to the method itself.
    /// </summary>
    void QuestLog(string s)
    {
        string[] args = s.Split(' ');

        global::QuestLog.Log(args[0], args[1], false);
    }

    void AcceptMothersPaintings(string s)
    {
        // Each call passes a one-element array naming a single painting.
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "greatTree" });
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "tiffmoor" });
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "peak" });
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "top_floor" });
    }

    /// <summary>
    /// Paintings on a hang spot containing "Mom" are always reassigned, given paintings elsewhere
    /// are skipped, and the rest are also reassigned. Reassigned paintings get "rembrandtWall0",
    /// "rembrandtWall1" and so on, in list order. With A on "MomWall", B given, and C, A gets
    /// rembrandtWall0 and C gets rembrandtWall1. Every hang spot then hangs its painting.
    /// </summary>
    void HangEndingPaintings(string s)
    {
        int i = 0;
        var paintings = PaintingManager.Paintings;
        foreach (Painting p in paintings)
        {
            // The empty branch falls through to the assignment, so the wasGiven check is bypassed
            // for these paintings.
            if (p.HangSpot != null && p.HangSpot.Contains("Mom"))
            {

            }
            else if (p.wasGiven)
            {
                continue;
            }
            p.HangSpot = "rembrandtWall" + i;
            Debug.Log(p.HangSpot);
            i += 1;
        }

        var hangspots = PaintingHangSpot.HangSpots;

        foreach (var hs in hangspots)
        {
            hs.HangPainting();
        }
    }

    void NoTutorialPrompts(string s)
    {
        DialogueInterpreter.instance.SuppressAllTutorials = s.ToBool();
    }

    void SetSchedule(string s)
    {
        // The first word names the NPC and everything after it is the schedule. Without a second
        // part, toks[1] throws.
        string[] toks = s.Split(new[] { ' ' }, 2);
        NpcMotor motor = NpcMotor.GetNpc(toks[0]);
        motor.SetSchedule(toks[1]);
        // The new schedule is refreshed right after it is set.
        motor.RefreshSchedule();
        Log("Set " + toks[0] + " schedule to " + toks[1], Color.green);
    }

    void SetLodBias(string s)
    {
        float number = float.Parse(s);
        QualitySettings.lodBias = number;
        Log("Set lod bias to " + number.ToString(), Color.green);
    }

    void SetShadowDistance(string s)
    {
        float number = float.Parse(s);
        QualitySettings.shadowDistance = number;
        Log("Set shadow distance to " + number.ToString(), Color.green);
    }

    void SetLoadDistanceMode(string s)
    {
        int i = int.Parse(s);
        // The integer is cast straight to the enum with no range check, so an undefined value is
        // stored and ToString logs it as a number.
        GameManager.instance.SceneLoadingDistance = (GameManager.SceneLoadingDistanceMode)i;
        Log("Set load distance mode to " + GameManager.instance.SceneLoadingDistance.ToString(), Color.green);
    }

    void OcclusionCulling(string s)
    {
        bool b = s.ToBool();
        EsOccludee.GlobalEnable = b;
        if (b)
        {
            Log("Occlusion culling enabled", Color.green);
        }
        else
        {
            Log("Occlusion culling disabled", Color.green);
        }
    }

    void SetFoV(string s)
    {
        int i = int.Parse(s);

        // The camera gets 0.75 times the typed value, so "100" sets fieldOfView to 75, while the
        // log reports 100.
        Player.cam.fieldOfView = i * 0.75f;

        Log("FoV set to " + i, Color.green);
    }

    void TimeOfDayNudge(string s)
    {
        int i = -1;
        // Input that is not an integer is rejected before anything is stored; any integer, not
        // only 0 or 1, is saved under the key.
        if (!int.TryParse(s, out i))
        {
            Log("Must be set to 0 (false) or 1 (true). Like 'TimeOfDayNudge 1'", Color.red);
            return;
        }
        PlayerPrefs.SetInt("EnableTimeOfDayNudge", i);

        // The message depends on ToBool of the raw text, not on the stored integer.
        if (s.ToBool())
        {
            Log("Time of Day nudge enabled. Nudge by holding '[' or ']'.", Color.green);
        }
        else
        {
            Log("Time of Day nudge disabled.", Color.green);
        }   
    }

    void SmoothFlySpeed(string s)
    {
        EsFlyMotor.Speed = float.Parse(s);
        Log("Fly motor speed set to " + float.Parse(s), Color.green);
    }

    void ResetSteamAchievements(string s)
    {
        // With true, Steamworks resets achievements as well as stats. StoreStats then sends the
        // reset, and RequestCurrentStats fetches the values again.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();
        SteamUserStats.RequestCurrentStats();
    }

    void SetLanguage(string s)
    {
        // Only the preference is written here.
        PlayerPrefs.SetString("Language", s);
    }

    void ExtremeGraphicsPreset(string s)
    {
        // These values overwrite the current ones and are not remembered, which is why the message
        // asks for a manual restore.
        QualitySettings.lodBias = 8;
        QualitySettings.shadowDistance = 700;
        GameManager.instance.SceneLoadingDistance = GameManager.SceneLoadingDistanceMode.Extreme;
        EsOccludee.GlobalEnable = false;
        Log("Lod bias to 8. Shadow distance to 700. Load distance mode to extreme. Occlusion culling disabled. You will have to set these back manually.", Color.green);
    }

    void GetFlyerPlacement(string s)
    {
        Debug.Log("Got flyer placement");
        // Each branch writes to the one log line, so the final Log below replaces its message; the
        // Debug.Log calls also send output to the Unity console.
        if (AirBalloonFlyer.Placement == null)
        {
            Log("null", Color.green);
        }
        if (AirBalloonFlyer.Placement == string.Empty)
        {
            Log("empty string", Color.green);
        }
        Log(AirBalloonFlyer.Placement, Color.green);
        Debug.Log(AirBalloonFlyer.Placement);
    }

    void InvokeEsEvent(string s)
    {
        EsEvents.InvokeEvent(s);
        Log("attempted to invoke " + s, Color.green);
    }

    void SetBoolToken(string s)
    {
        // Needs two space-separated words, a token name and a value for ToBool; the log repeats
        // the whole argument.
        string[] args = s.Split(' ');
        Tokens.SetBool(args[0], args[1].ToBool());
        Log(s + " set to " + args[1].ToBool(), Color.green);
    }

    void CountBoolTokens(string s)
    {
        // Reports the size of Tokens.Bools.
        Log("There are currently " + Tokens.Bools.Count + " bool tokens registered.", Color.green);
    }

    void GiveTopic(string s)
    {
        Tokens.Topics.Add(s);
        Log("You are now one topic wiser.", Color.green);
    }

    void RemoveAllTopics(string s)
    {
        Tokens.Topics.Clear();
        Log("Topics cleared.", Color.green);
    }

    void LogTopics(string s)
    {
        // Joins the topics with ", ", so topics a and b log as "a, b"; with no topics, the log
        // line becomes empty.
        string str = string.Empty;
        int i = 0;
        foreach (string topicName in Tokens.Topics)
        {
            if (i > 0)
            {
                str += ", ";
            }
            str += topicName;
            i++;
        }
        Log(str, Color.green);
    }

    void ClearInventory(string s)
    {
        Inventory.ClearInventory();
        Log("You now have nothing.", Color.green);
    }

    void ClearBoolTokens(string s)
    {
        Tokens.ClearBoolTokens();
        Log("Cleared all Bool Tokens.", Color.green);
    }

    void SetTimeScale(string s)
    {
        GameManager.UnpausedTimeScale = float.Parse(s);
        Log("Set unpaused time scale to " + s, Color.green);
    }

    void SetTime(string s)
    {
        TimeCycler.SetTime(float.Parse(s));
        Log("Set time to " + s, Color.green);
    }

    void GiveEverything(string s)
    {
        // Marks every schematic as owned, then adds 50 to each item's amount.
        foreach (var item in Inventory.Schematics)
        {
            item.has = true;
        }
        foreach (var item in Inventory.itemDictionary.Values)
        {
            item.amount += 50;
        }
        Log("Gave every schematic and 50x of every item.", Color.green);
    }

    void Motherload(string s)
    {
        Inventory.GetItem("Glowstones").amount += 1000;
        Log("You are now rich beyond measure.", Color.green);
    }

    void GiveAllItems(string s)
    {
        foreach (Item i in Inventory.itemDictionary.Values)
        {
            i.amount += 50;
        }
        Log("Gave 50x of every item.", Color.green);
    }

    void GiveItem(string s)
    {
        string[] args = s.Split(' ');
        // The count is optional and defaults to 1. "GiveItem Glowstones 5" calls
        // Inventory.GiveItem("Glowstones", 5), and a non-numeric count throws.
        int i = args.Length > 1 ? int.Parse(args[1]) : 1;
        Inventory.GiveItem(args[0], i);
        Log("Attempted to give " + s, Color.green);
    }

    void GiveSchematic(string s)
    {
        Inventory.GiveSchematic(s);
        Log("Attempted to give " + s + " Schematic", Color.green);
    }

    void Fog(string s)
    {
        // Kept once found: GameObject.Find only returns active objects, so it can't find the fog
        // again after "Fog 0".
        if (fog == null) fog = GameObject.Find("Fog");
        // The branches give exact 0 or 1 handling, and any other argument leaves the fog
        // unchanged.
        if (s == "1")
        {
            fog.SetActive(true);
            Log("Fog enabled", Color.green);
        }
        else if (s == "0")
        {
            fog.SetActive(false);
            Log("Fog disabled", Color.green);
        }
        else
        {
            Log("Needs to be 0(false) or 1(true)", Color.red);
        }
    }

    void ShowHud(string s)
    {
        if (s == "1")
        {
            // Only the Canvas component is switched, so the HUD object and its scripts stay
            // active.
            Player.hud.GetComponent<Canvas>().enabled = true;
            Log("Hud displayed", Color.green);
        }
        else if (s == "0")
        {
            Player.hud.GetComponent<Canvas>().enabled = false;
            Log("Hud hidden", Color.green);
        }
        else
        {
            Log("Needs to be 0(false) or 1(true)", Color.red);
        }
    }

    void DropItem(string s)
    {
        Inventory.Drop(s);
    }

    void ShowDebugHud(string s)
    {
        if (s == "1")
        {
            // Loads the "DebugHud" prefab from Resources and parents the new instance under
            // guiDia; the static field keeps the instance so that a later "0" can destroy it.
            debugHud = Instantiate(Resources.Load("DebugHud"), GameManager.instance.guiDia.transform) as GameObject;
            Log("Debug Hud Created", Color.green);
        }
        else if (s == "0")
        {
            Destroy(debugHud);
            Log("Debug Hud Destroyed", Color.green);
        }
        else
        {
            Log("Needs to be 0(false) or 1(true)", Color.red);
        }
    }

    void SmoothFlyMode(string s)
    {
        if (s == "1")
        {
            // When fly mode is already on, the motor is not added a second time.
            if (!EsInput.FlyMode)
            {
                EsInput.FlyMode = true;
                Player.motor.gameObject.AddComponent<EsFlyMotor>();
            }
            EsFlyMotor m = Player.motor.GetComponent<EsFlyMotor>();

            // Smooth fly sets its own speed and heavy look smoothing with low sensitivity; the "0"
            // branch writes back fixed values (0.3, 6, 4) instead of the values in place before.
            EsFlyMotor.Speed = 5f;
            Player.mouseLook.smoothing = 10f;
            Player.mouseLook.xSensitivity = 1f;
            Player.mouseLook.ySensitivity = 1f;

            Log("Smooth fly enabled.", Color.green);
}
        else if (s == "0")
        {
            EsFlyMotor m = Player.motor.GetComponent<EsFlyMotor>();

            EsInput.FlyMode = false;
            Destroy(m);
            Player.mouseLook.smoothing = 0.3f;
            Player.mouseLook.xSensitivity = 6f;
            Player.mouseLook.ySensitivity = 4f;

            // FlyMode("0") clears the flag again and logs its own message, which the next line
            // immediately replaces.
            FlyMode("0");

            Log("Smooth fly disabled.", Color.green);
        }
        else
        {
            Log("Needs to be 0(false) or 1(true)", Color.red);
        }
    }

    void SmoothWalk(string s)
    {
        if (s == "1")
        {
            // On and off both pass 1.5 as the second argument.
            EsInput.SetSmoothWalk(true, 1.5f);

            Log("Smooth walk enabled.", Color.green);
        }
        else if (s == "0")
        { 
            EsInput.SetSmoothWalk(false, 1.5f);

            Log("Smooth walk disabled.", Color.green);
        }
        else
        {
            Log("Needs to be 0(false) or 1(true)", Color.red);
        }
    }

    void FlyMode(string s)
    {
        if (s == "1")
        {
            EsInput.FlyMode = true;
            // Turning on adds an EsFlyMotor to the player's motor object; "0" destroys the one
            // GetComponent finds.
            Player.motor.gameObject.AddComponent<EsFlyMotor>();
            Log("Make the bad man fly!", Color.green);

        }
        else if (s == "0")
        {
            EsInput.FlyMode = false;
            Destroy(Player.motor.GetComponent<EsFlyMotor>());
            Log("Fly Mode Disabled", Color.green);
        }
        else
        {
            Log("Needs to be 0(false) or 1(true)", Color.red);
        }
    }

    /// <summary>
    /// Accepts only ASCII '0' to '9', so signs, decimal points and other digit characters fail, and
    /// the empty string returns true because the loop never runs.
    /// </summary>
    static bool IsDigitsOnly(string str)
    {
        foreach (char c in str)
        {
            if (c < '0' || c > '9')
                return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Pairs a typed name with the handler that OnSubmit invokes.
    /// </summary>
    class Command
    {
        public Command(string Name, CommandFunc Function)
        {
            name = Name;
            function = Function;
        }

        public string name;
        public CommandFunc function;
    }
}
