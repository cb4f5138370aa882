/*
 * Tracks hot springs in loaded scenes, lets the player take one sample from each, and runs the
 * hot-springs quest's events and timed checks. Each HotSpring adds itself to the static
 * LoadedHotSprings list on Start and removes itself on destroy. CollectSprings walks that list and
 * stops at the first spring that handles the request. HotSpringQuest keeps progress in static
 * start times and Tokens flags: events record GameDaysPlayed, and Update compares elapsed game
 * days with thresholds to log quest steps or move Melek to the "Melek Gone" schedule.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HotSpring : MonoBehaviour
{
    bool isWithin
    {
        get { return m_isWithin; }
        set
        {
            // Update assigns this property every frame, so the setter ignores equal values and
            // stores only a change.
            if (value == m_isWithin)
                return;
            m_isWithin = value;
        }
    }

    void Start()
    {
        HotSpringQuest.LoadedHotSprings.Add(this);
    }

    void Update()
    {
        // Compares the straight-line distance to SpawnDist; with the default of 20, a player 19.9
        // away counts as within.
        isWithin = Vector3.Distance(Quarirex.Player.position, transform.position) < SpawnDist;
    }

    void OnDestroy()
    {
        HotSpringQuest.LoadedHotSprings.Remove(this);
    }

    public bool CollectSample()
    {
        // The token key comes from the spring's position, so each spring position can be collected
        // once per save.
        string hotSpringHash = transform.position.ToPosHash() + "_spring_collected";
        // Returns false only when the player is outside SpringArea; CollectSprings then tries the
        // next spring.
        if (SpringArea.IsPointInBox(Quarirex.Player.position) == false)
            return false;
        // An already-emptied spring still returns true, so CollectSprings stops and does not show
        // its nothing-to-collect thought.
        if (Tokens.GetBool(hotSpringHash)) //already collected
        {
            DialogueInterpreter.ThinkLocalized("already_collected");
            return true;
        }
        AudioManager.Play("VialFill");
        DialogueInterpreter.ThinkLocalized("sprgcollect");
        Inventory.RemoveItem("EmptyVial");
        Inventory.GiveItem("HotSpringSample");
        Tokens.SetBool(hotSpringHash, true);
        if (EsSceneManager.GetCurrentScene() == "Mountains")
        {
            Tokens.SetBool("got_mountain_spring_sample", true);
        }
        // Exact match: the log fires when this collection raises the count from 4 to 5, not from 5
        // to 6.
        if (Inventory.GetItem("HotSpringSample").amount == 5)
            QuestLog.Log("HotSpringsQuestTitle", "HotSpringsQuestLog3");
        return true;
    }

    private bool m_isWithin = false;
    public BoxCollider SpringArea;
    public float SpawnDist = 20;
}

public class HotSpringQuest : MonoBehaviour
{
    void Awake()
    {
        instance = this;
        // The list and start times are static and outlive scene loads, so they are reset here.
        // Within one scene load, Awake runs before the springs' Start, so their adds come after
        // this clear.
        LoadedHotSprings.Clear();
        PotionTestingStartTime = 0;
        MelekPackingStartTime = 0;
        EsEvents.AddEvent(GetType().Name + ".SetPotionTestingStartTime", new Action(SetPotionTestingStartTime));
        EsEvents.AddEvent(GetType().Name + ".OldManWalkHome", new Action(OldManWalkHome));
        EsEvents.AddEvent(GetType().Name + ".MelekIntervention", new Action(MelekIntervention));
        EsEvents.AddEvent(GetType().Name + ".MelekStartPacking", new Action(MelekStartPacking));
        EsEvents.AddEvent(GetType().Name + ".StartMelekPackingTimer", new Action(StartMelekPackingTimer));
        EsEvents.AddEvent(GetType().Name + ".TryGoTopfloor", new Action(TryGoTopfloor));
    }

    void SetPotionTestingStartTime()
    {
        PotionTestingStartTime = TimeCycler.GameDaysPlayed;
    }

    /// <summary>
    /// If no spring accepts the request (the list is empty or the player is in none of the areas),
    /// the player gets the "ntingtcol" thought.
    /// </summary>
    public static void CollectSprings()
    {
        foreach (HotSpring hs in LoadedHotSprings)
        {
            if (hs.CollectSample())
                return;
        }
        DialogueInterpreter.ThinkLocalized("ntingtcol");
    }

    void OldManWalkHome()
    {
    }

    public static GameObject GetOldMan()
    {
        // Valid only after a HotSpringQuest has run Awake and set instance.
        return instance.OldMan;
    }

    void MelekIntervention()
    {
        // Runs at most once: it needs spring_collection set, at least 5 samples and no earlier
        // bribe, and it sets melek_attempted_bribe itself.
        if (Tokens.GetBool("spring_collection") == false ||
            Inventory.GetItem("HotSpringSample").amount < 5 ||
            Tokens.GetBool("melek_attempted_bribe"))
            return;
        NpcMotor melek = NpcMotor.GetNpc("Melek");
        melek.GetComponent<CanSpeak>().Conversation = "Melek Bribe";
        melek.TeleportNpc(MelekInterventionSpawn.position, MelekInterventionSpawn.position + MelekInterventionSpawn.forward);
        melek.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        Tokens.SetBool("melek_attempted_bribe", true);
    }

    void MelekStartPacking()
    {
        NpcMotor melek = NpcMotor.GetNpc("Melek");
        melek.GetComponent<CanSpeak>().Conversation = "Melek Packing";
        // Uses the same schedule swap sequence as NewShop: set, refresh, then initialize.
        melek.SetSchedule("Melek Packing");
        melek.RefreshSchedule();
        melek.InitializeFromSchedule();
        Tokens.SetBool("melek_destroyed", true); //so she can't sell them damaged instructions.
        ShadianPost.NewsQueue.Add("NewsElixir");
    }

    void StartMelekPackingTimer()
    {
        MelekPackingStartTime = TimeCycler.GameDaysPlayed;
        // Arms the check in Update that calls NewShop once more than one game day has passed.
        Tokens.SetBool("melek_packing_timer_ticking", true); //update needs to watch this and enough time passing
    }

    void NewShop()
    {
        // Clearing the ticking token first keeps Update from calling NewShop again on later
        // checks.
        Tokens.SetBool("melek_packing_timer_ticking", false);
        Tokens.SetBool("new_market_shop", true);
        NpcMotor melek = NpcMotor.GetNpc("Melek");
        melek.SetSchedule("Melek Gone");
        melek.RefreshSchedule();
        melek.InitializeFromSchedule();
    }

    void TryGoTopfloor()
    {
        NpcMotor.GetNpc("Top Floor Gatekeeper").GetComponent<CanSpeak>().Speak();
    }

    void Update()
    {
        // Checks run only on every 60th frame, such as frames 120 and 180; frame 121 returns here.
        if (Time.frameCount % 60 != 0) //only really needs to recheck every few seconds.
            return;

        // For example, if testing starts at day 2.30, then at 2.35 the gap is 0.05, above 0.04, so
        // step 1b logs; test1Done blocks repeats.
        if (Tokens.GetBool("life_potion_testing"))
        {
            //first test gate
            if (TimeCycler.GameDaysPlayed - PotionTestingStartTime > 0.04f
                && !Tokens.GetBool("test1Done"))
            {
                QuestLog.Log("HotSpringsQuestTitle", "HotSpringsQuestLog1b");
                Tokens.SetBool("test1Done", true);
            }
            //second test gate
            if (TimeCycler.GameDaysPlayed - PotionTestingStartTime > 0.04f
                && Tokens.GetBool("turned_in_samples")
                && !Tokens.GetBool("test2Done"))
            {
                // Needs the same 0.04-day gap plus turned_in_samples; test2Done keeps this to one
                // log.
                QuestLog.Log("HotSpringsQuestTitle", "HotSpringsQuestLog5");
                Tokens.SetBool("test2Done", true);
            }
        }

        if (Tokens.GetBool("melek_packing_timer_ticking"))
        {
            //if more than a day has passed, AND melek is loaded
            if (TimeCycler.GameDaysPlayed - MelekPackingStartTime > 1f)
            {
                // For example, if packing starts at 3.2, the day check passes from 4.2 on, but
                // NewShop waits until ShadeCity is loaded and is rechecked every 60 frames.
                if (SceneManager.GetSceneByName("ShadeCity").isLoaded)
                {
                    NewShop();
                }
            }
        }
    }

    /// <summary>
    /// Set from GameDaysPlayed by the matching event handlers; Update measures elapsed game days
    /// from these values.
    /// </summary>
    public static float PotionTestingStartTime = 0;
    public static float MelekPackingStartTime = 0;
    public static List<HotSpring> LoadedHotSprings = new List<HotSpring>();
    private static HotSpringQuest instance;
    public GameObject OldMan;
    public Transform MelekInterventionSpawn;
}
