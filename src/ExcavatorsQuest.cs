/*
 * Runs a multi-stage quest for four characters using named events and Tokens flags. Start seeds
 * the flags once and shows the figure only while its trigger flag is set. Update hides Liliana
 * when she reaches the tent, and once both conversations are done it schedules the tent-ready
 * step. SpookySleep fades to black and then applies the midnight stage. Later, the cave, dream and
 * completion events move everyone to their final schedules and release fast travel.
 */
using UnityEngine;

public class ExcavatorsQuest : MonoBehaviour
{
    public NpcMotor meiraNPC;
    public NpcMotor lilianaNPC;
    public NpcMotor fedirNPC;
    public NpcMotor figureNPC;

    /// <summary>
    /// lilianaTestDest is the tent spot. Liliana walks there and is hidden on arrival, and the
    /// midnight stage places the player there.
    /// </summary>
    [Space(20)]
    public Transform lilianaTestDest;
    public Transform meiraBeachDest;
    public Transform figurePoseDest;

    [Space(20)]
    [Header("Midnight Destinations")]
    public Transform lilianaCaveExt;
    public Transform fedirCaveExt;
    public Transform fedirCaveTrance;
    public Transform meiraCaveTrance;

    Vector3 figureStartPos;
    /// <summary>
    /// True only from LilianaToTent until she arrives within 0.1 units, so the hide in Update
    /// happens once per walk.
    /// </summary>
    bool lilianaGoingToTent = false;


    /// <summary>
    /// Registering in Awake means the handlers exist before any Start in the scene can raise these
    /// events.
    /// </summary>
    void Awake()
    {
        EsEvents.AddEvent("ExcavatorsQuest.SpookySleep", SpookySleep);
        EsEvents.AddEvent("ExcavatorsQuest.MeiraToBeach", MeiraToBeach);
        EsEvents.AddEvent("ExcavatorsQuest.MeiraToRegular", MeiraToRegular);
        EsEvents.AddEvent("ExcavatorsQuest.LilianaToTent", LilianaToTent);
        EsEvents.AddEvent("ExcavatorsQuest.SeeFigureAtBeach", SeeFigureAtBeach);
        EsEvents.AddEvent("ExcavatorsQuest.FedirIntoCave", FedirIntoCave);
        EsEvents.AddEvent("ExcavatorsQuest.EnterCave", EnterCave);
        EsEvents.AddEvent("ExcavatorsQuest.PostDream", PostDreamState);
        EsEvents.AddEvent("ExcavatorsQuest.LilianaComplete", LilianaQuestComplete);
        EsEvents.AddEvent("ExcavatorsQuest.SpookyWakeUp", () => { StartCoroutine(SpookyWakeUpCo()); });
    }

    void Start()
    {
        // Once excavatorQuest_initialized is set, later Starts leave the existing flag values
        // untouched.
        if (!Tokens.GetBool("excavatorQuest_initialized"))
        {
            Tokens.SetBool("excQuest_lilianaVisible", true);
            Tokens.SetBool("excQuest_caveBlockerActive", true);
            Tokens.SetBool("excQuest_lilianaBark", false);
            Tokens.SetBool("excQuest_figureTrigger", false);
            Tokens.SetBool("excQuest_showCaveOpen", false);
            Tokens.SetBool("excQuest_showCaveClosed", true);
            fedirNPC.interactive.enabled = true;

            Tokens.SetBool("excavatorQuest_initialized", true);
        }

        // After SeeFigureAtBeach clears the trigger, a later Start keeps the figure hidden.
        figureNPC.gameObject.SetActive(Tokens.GetBool("excQuest_figureTrigger"));
    }

    void Update()
    {
        if (Tokens.GetBool("excQuest_questBegun") && lilianaGoingToTent && Vector3.Distance(lilianaNPC.transform.position, lilianaTestDest.position) < 0.1f)
        {
            lilianaGoingToTent = false;
            Tokens.SetBool("excQuest_lilianaVisible", false);
        }

        // tentReady is set before the delayed call, so this branch runs once even though Update
        // sees the same conditions every frame.
        if (!Tokens.GetBool("excQuest_tentReady") && Tokens.GetBool("excQuest_questBegun") && Tokens.GetBool("excQuest_fedirCompleteConvo0") && Tokens.GetBool("excQuest_meiraCompleteConvo0"))
        {
            Tokens.SetBool("excQuest_tentReady", true);
            EsInvoke.Invoke(TentIsReady, 2f);
        }
    }


    void MeiraToBeach()
    {
        meiraNPC.SetSchedule("SCHD Meira Beach");
        meiraNPC.RefreshSchedule();
        meiraNPC.WalkTo(meiraBeachDest.position);
    }

    void MeiraToRegular()
    {
        meiraNPC.SetSchedule("SCHD Meira Regular");
        meiraNPC.RefreshSchedule();
        // Arms the beach figure: Start reads this flag to show it, and SeeFigureAtBeach clears it.
        Tokens.SetBool("excQuest_figureTrigger", true);
    }

    void SeeFigureAtBeach()
    {
        MusicManager.Play("Night", MusicManager.TransitionType.CrossFade, 90, 0f, 0f);
        Tokens.SetBool("excQuest_figureTrigger", false);
        figureNPC.gameObject.SetActive(true);

        figureStartPos = figureNPC.transform.position;
        // The schedule is set only at the end of the frame in which the figure was activated.
        StartCoroutine(FigurePleaseWork());
    }

    System.Collections.IEnumerator FigurePleaseWork()
    {
        yield return new WaitForEndOfFrame();

        figureNPC.SetSchedule("SCHD Figure Spawn");
        figureNPC.InitializeFromSchedule();
        // The figure switches to its pose schedule after 4 s and is deactivated after 45 s. These
        // calls use method-name strings, so renaming either method silently stops the call.
        Invoke("FigureWalkAway", 4f);
        Invoke("FigureDespawn", 45f);
    }

    void FigureWalkAway()
    {
        figureNPC.SetSchedule("SCHD Figure Pose");
        figureNPC.RefreshSchedule();
    }

    void FigureDespawn()
    {
        figureNPC.gameObject.SetActive(false);
    }

    void LilianaToTent()
    {
        lilianaGoingToTent = true;
        lilianaNPC.SetSchedule("SCHD Liliana ToTent");
        lilianaNPC.RefreshSchedule();
        lilianaNPC.WalkTo(lilianaTestDest.position);
    }

    void TentIsReady()
    {
        Tokens.SetBool("excQuest_lilianaVisible", true);
        lilianaNPC.SetSchedule("SCHD Liliana Post Tent");
        // She becomes visible first and starts the new schedule 2 s later, which is 4 s after
        // Update saw the conditions.
        EsInvoke.Invoke(lilianaNPC.RefreshSchedule, 2f);
    }


    /// <summary>
    /// Called only from SpookyWakeUpCo. Teleports use each marker's forward as the facing. The bark
    /// flag is set before UpdateMidnightBarkConvo so that Liliana's bark is enabled.
    /// </summary>
    void StartMidnightStage()
    {
        Quarirex.Player.position = lilianaTestDest.position;

        lilianaNPC.SetSchedule("SCHD Liliana Midnight");
        lilianaNPC.InitializeFromSchedule();
        lilianaNPC.Running = true;

        meiraNPC.TeleportNpc(meiraCaveTrance.position, meiraCaveTrance.position + meiraCaveTrance.forward, true);
        meiraNPC.SetSchedule("SCHD Meira Midnight");
        meiraNPC.RefreshSchedule();

        fedirNPC.TeleportNpc(fedirCaveExt.position, fedirCaveExt.position + fedirCaveExt.forward, true);
        fedirNPC.SetSchedule("SCHD Fedir Midnight");
        fedirNPC.InitializeFromSchedule();
        fedirNPC.animator.SetFloat("Walk Anim Speed", 1.12f);

        QuestLog.Log("ExcavatorsQuestTitle", "ExcavatorsQuestLog2");

        lilianaNPC.transform.GetComponent<CanSpeak>().Conversation = "CONV Liliana Midnight";
        fedirNPC.transform.GetComponent<CanSpeak>().Conversation = "CONV Fedir Midnight";
        meiraNPC.interactive.enabled = false;

        Tokens.SetBool("excQuest_lilianaBark", true);
        Tokens.SetBool("excQuest_showCaveOpen", true);
        Tokens.SetBool("excQuest_showCaveClosed", false);

        UpdateMidnightBarkConvo();
    }


    void SpookySleep()
    {
        Tokens.SetBool("spooky_slept", true);
        EsInput.PlayerLock = true;
        Quarirex.Player.hud.Fade(Color.clear, Color.black, 3.5f, true);
        // After the 3.5 s fade there is one more second of black before the wake-up coroutine
        // starts.
        EsInvoke.Invoke(() => { StartCoroutine(SpookyWakeUpCo()); }, 4.5f);
    }

    System.Collections.IEnumerator SpookyWakeUpCo()
    {
        TimeCycler.GameDaysPlayed = 0.2f;
        TimeCycler.UpdateDayCycler();
        yield return new WaitForSeconds(2f);
        AudioManager.Play("CreepyWhisperBell");
        // The 2 s and 5 s waits keep the screen black for 7 s, with the whisper in between, before
        // the midnight stage is applied and faded in.
        yield return new WaitForSeconds(5f);

        StartMidnightStage();

        Quarirex.Player.hud.Fade(Color.black, Color.clear, 3.5f, true);
        EsInput.PlayerLock = false;

        // Fast travel stays locked until LilianaQuestComplete clears this flag.
        Tokens.SetBool("lockFastTravel", true);
    }

    /// <summary>
    /// With the bark flag set, Liliana barks. With it clear, she and Fedir become interactive
    /// instead.
    /// </summary>
    void UpdateMidnightBarkConvo()
    {
        if (Tokens.GetBool("excQuest_lilianaBark"))
            lilianaNPC.canBark.enabled = true;
        else
            lilianaNPC.canBark.enabled = false;

        if (Tokens.GetBool("excQuest_lilianaBark") == false)
        {
            lilianaNPC.interactive.enabled = true;
            fedirNPC.interactive.enabled = true;
        }
    }

    void FedirIntoCave()
    {
        fedirNPC.SetSchedule("SCHD Fedir Midnight Cave");
        fedirNPC.RefreshSchedule();
        fedirNPC.WalkTo(fedirCaveTrance.position);
        fedirNPC.Running = true;
        fedirNPC.interactive.enabled = false;
        // PostDreamState clears this flag again.
        Tokens.SetBool("excQuest_fedirIntoCave", true);
    }

    void EnterCave()
    {
        Tokens.SetBool("excQuest_caveBlockerActive", false);
        lilianaNPC.SetFollowTarget(Quarirex.Player.charController.transform);
        lilianaNPC.Running = true;
    }

    void PostDreamState()
    {
        lilianaNPC.SetSchedule("SCHD Liliana Post Dream");
        lilianaNPC.InitializeFromSchedule();
        lilianaNPC.transform.GetComponent<CanSpeak>().Conversation = "CONV Liliana QuestComplete";
        // Running is cleared at once, so Liliana walks when she starts approaching the player 4 s
        // later.
        EsInvoke.ScaledInvoke(() => { lilianaNPC.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer; }, 4f);
        lilianaNPC.Running = false;

        fedirNPC.interactive.enabled = true;
        meiraNPC.interactive.enabled = true;

        fedirNPC.transform.GetComponent<CanSpeak>().Conversation = "CONV Fedir QuestComplete";
        meiraNPC.transform.GetComponent<CanSpeak>().Conversation = "CONV Meira QuestComplete";
        fedirNPC.SetSchedule("SCHD Fedir QuestComplete");
        meiraNPC.SetSchedule("SCHD Meira QuestComplete");
        fedirNPC.InitializeFromSchedule();
        meiraNPC.InitializeFromSchedule();

        Tokens.SetBool("excQuest_fedirIntoCave", false);
    }


    void LilianaQuestComplete()
    {
        // Restores schedule-following, which undoes the approach mode set in PostDreamState,
        // before her final schedule is refreshed.
        lilianaNPC.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        lilianaNPC.SetSchedule("SCHD Liliana QuestComplete");
        lilianaNPC.RefreshSchedule();
        QuestLog.CompleteQuest("ExcavatorsQuestTitle", "ExcavatorsQuestLog3");
        Tokens.SetBool("lockFastTravel", false);

        MusicManager.Play("Dorian", MusicManager.TransitionType.FadeFirst);
    }



    void OnLoad()
    {
    }
}
