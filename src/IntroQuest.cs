/*
 * Drives the opening sequence: the voyage, the sinking, a title card, and the hand-off to normal
 * play. The save-load hook sets up the ship state, and Update starts SinkSequence once the
 * wait_for_sink token is set. TitleStartCo shows the title, calls AfterShipSetup, repositions the
 * player and unlocks saving. AfterShipSetup sets intro_done, which stops OnLoad and Update from
 * staging the intro again; OnLoad also schedules it directly when a save is loaded with SkipIntro
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroQuest : MonoBehaviour
{
    void Awake()
    {
        EsEvents.AddEvent(GetType().Name + ".GetBook", new System.Action(GetBook));
        EsEvents.AddEvent(GetType().Name + ".ReturnedBook", new System.Action(ReturnedBook));
        EsEvents.AddEvent(GetType().Name + ".TitleStart", new System.Action(TitleStart));
        EsEvents.AddEvent("PAX.SpecialMusicCue", new System.Action(SpecialMusicCue));

    }

    private void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled or destroyed intro
        // stops reacting to loads.
        SaveLoad.OnLoadGame += OnLoad;
    }

    void OnDisable()
    {
        SaveLoad.OnLoadGame -= OnLoad;
    }

    void OnLoad()
    {
        // With SkipIntro on and the intro done, AfterShipSetup is replayed after a 1.0 delay, and
        // the intro_done check below then returns.
        if (GameManager.SkipIntro && Tokens.GetBool("intro_done"))
        {
            EsInvoke.ScaledInvoke(AfterShipSetup, 1.0f); 
        }
        if (Tokens.GetBool("intro_done"))
            return;
        // The ship state is staged only while GameManager reports a scene load in progress.
        if (GameManager.instance.SceneLoading == false)
            return;

        // Saves stay locked until TitleStartCo releases them.
        EsInput.SaveLock = true;

        AudioManager.EnterIndoors(false);

        NpcMotor.GetNpc("Mishka").interactive.enabled = false;
        NpcMotor.GetNpc("Aliyyah").interactive.enabled = false;
        TimeCycler.FreezeTime = true;
        // The frozen clock and 2.0 head sway hold until AfterShipSetup resets the sway to 0.
        Quarirex.Player.headTrans.GetComponent<BobController>().SwayIntensity = 2.0f;
    }

    void GetBook()
    {

    }

    void ReturnedBook()
    {
        NpcMotor.GetNpc("Clara").interactive.enabled = false; //only once she's done talking.
        // String-based Invoke: TopicTut opens the tutorial window 0.1 after this event.
        Invoke("TopicTut", 0.1f);
        NpcMotor.GetNpc("Mishka").interactive.enabled = true;
    }

    void TopicTut()
    {
        DialogueInterpreter.OpenCustomWindow(TopicTutUi);
    }

    void Update()
    {
        if (Tokens.GetBool("intro_done"))
            return;
        // StartCoroutine runs SinkSequence up to its first yield at once, which sets
        // sinkSequenceInProgress. Nothing resets that flag, so the sequence starts at most once
        // per component lifetime.
        if (!sinkSequenceInProgress && Tokens.GetBool("wait_for_sink"))
        {
            StartCoroutine(SinkSequence());
        }
    }

    IEnumerator SinkSequence()
    {
        sinkSequenceInProgress = true;
        yield return new WaitForSeconds(8.0f);
        // After the 8-second wait, this waits until no NPC is speaking before the passengers are
        // locked and the quake begins.
        while (DialogueInterpreter.speakingMotor != null)
            yield return null;
        foreach (NpcMotor passenger in Passengers)
        {
            passenger.interactive.enabled = false;
        }
        //begin quake
        yield return new WaitForSeconds(3.0f);

        BobController bob = Quarirex.Player.headTrans.GetComponent<BobController>();

        HullScrape.Play();

        //mild earthquake going
        var earthquake = new Tweener.Tween("eathquake", this, (float f) =>
        {
            bob.EarthquakeIntensity = f;
        }, 0, 1, 3, Tweener.Tween.LerpType.HumpHermitePlateau);
        // The tween feeds each value into bob.EarthquakeIntensity; HumpHermitePlateau is the curve
        // for this first, mild quake.
        TweenManager.Add(earthquake);
        yield return new WaitForSeconds(5.0f);
        NpcMotor.GetNpc("Aliyyah").canBark.SimpleAddBark("didntsndgd");
        NpcMotor mishka = NpcMotor.GetNpc("Mishka");
        mishka.interactive.enabled = false; //prevent interaction but don't make her all sad.
        NpcMotor.GetNpc("Mishka").SetSchedule("Intro Mishka Escape");
        yield return new WaitForSeconds(5.0f);

        Break.SetActive(true);
        Spluge1.SetActive(true);
        TweenManager.Tween("WaterBreachEase", WaterBreach, (float f) =>
         {
             WaterBreach.volume = f;
         }, 0.0f, 1.5f, 1);

        TweenManager.Tween("SinkQuake", this, (float f) =>
        {
            bob.EarthquakeIntensity = f;
        }, 0, 1.0f, 2);

        // Clara keeps walking pace while the other passengers run, and all of them stop turning
        // toward the player.
        foreach (NpcMotor passenger in Passengers)
        {
            if (passenger.gameObject.name != "Clara")
                passenger.Running = true;
            passenger.LookAtPlayerIfNear = false;
        }
        NpcMotor.GetNpc("Clara").SetSchedule("Intro Clara Escape");
        NpcMotor.GetNpc("Aliyyah").SetSchedule("Intro Survivor Escape");
        TweenManager.Tween("eathquake", this, (float f) =>
        {
            bob.EarthquakeIntensity = f;
        }, 0, 1.0f, 3);




        // The four Spluge objects appear SplugeTimeGap (0.1) seconds apart.
        yield return new WaitForSeconds(SplugeTimeGap);
        Spluge2.SetActive(true);
        yield return new WaitForSeconds(SplugeTimeGap);
        Spluge3.SetActive(true);
        yield return new WaitForSeconds(SplugeTimeGap);
        Spluge4.SetActive(true);


        // Loops each frame until the water reaches 0.2 below the camera. For example, with the
        // camera at 66.0, the loop ends once RisingWater is at 65.8 or higher.
        while (RisingWater.position.y < Quarirex.Player.camTrans.position.y - 0.2f)
        {
            Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.0f);
            yield return null;
        }
        yield return new WaitForSeconds(1.0f);
        AudioManager.FadeOutAmbient(1.0f);

        AudioManager.Play("Dive");
        yield return new WaitForSeconds(6);
        MusicManager.Play("Lullaby", MusicManager.TransitionType.FadeFirst, -1, 0.0f, 0.0f);
        yield return new WaitForSeconds(2.0f);
        NpcMotor.GetNpc("Mom").GetComponent<CanSpeak>().Speak();

    }

    void TitleStart()
    {
        StartCoroutine(TitleStartCo());
    }

    IEnumerator TitleStartCo()
    {
        MusicManager.Play("Journey Begins", MusicManager.TransitionType.FadeFirst, 100, 0.0f, 0.0f);


        QuestLog.Log("MomsQuestTitle", "MomsQuestLog1", true);
        // Each painting is passed as a one-element string array.
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "greatTree" });
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "tiffmoor" });
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "peak" });
        ConversationMetadataProcessor.AcceptQuestPainting(new string[] { "top_floor" });


        yield return new WaitForSeconds(6);

        Title.SetActive(true);
        yield return new WaitForSeconds(8.0f);

        // AfterShipSetup runs while the title is still shown, so the NPC and audio changes happen
        // behind it; it also sets intro_done, which ends Update's sink checks.
        AfterShipSetup();
        Title.SetActive(false);

        AudioManager.FadeInAmbient(7.0f);
        yield return new WaitForSeconds(3.0f);

        //no player or camera control so can do whatever.
        Quarirex.Player.charController.transform.localPosition = new Vector3(1110.2f, 65.6f, 1560.848f);
        TimeCycler.UpdateDayCycler();
        Quarirex.Player.mouseLook.SetFacing(-5, 363.4977f, true);
        Quarirex.Player.mouseLook.Settle();

        // Cleared after intro_done is already set, so Update has nothing left to start.
        Tokens.SetBool("wait_for_sink", false);
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 7.0f);
        //wait for music to mostly fade
        yield return new WaitForSeconds(4);

        //Clara will naturally load mom in. Mom can then speak/Speak. // mom will handle turning on clara's Barks coolness.
        NpcMotor.GetNpc("CaveDweller").canBark.enabled = true;

        EsInput.SaveLock = false;//Unlock the saves.
        if (SteamManager.Initialized)
        {
            Steamworks.SteamUserStats.SetAchievement("Landed");
            Steamworks.SteamUserStats.StoreStats();
        }
    }

    public void AfterShipSetup()
    {
        // CaveDweller barks are off from here until TitleStartCo turns them back on near its end.
        NpcMotor.GetNpc("CaveDweller").canBark.enabled = false;
        NpcMotor aliyyah = NpcMotor.GetNpc("Aliyyah");
        Tokens.SetBool("aliyyah_speakable", true);
        aliyyah.SetSchedule("Survivor Regular");
        aliyyah.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;

        aliyyah.InitializeFromSchedule();
        aliyyah.LookAtPlayerIfNear = true;
        aliyyah.interactive.enabled = true;
        NpcMotor.GetNpc("Mishka").Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;//Mishka Sniff mishka's coolness
        NpcMotor.GetNpc("Clara").Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        BobController player = Quarirex.Player.headTrans.GetComponent<BobController>();
        player.EarthquakeIntensity = 0;
        player.SwayIntensity = 0;
        AudioManager.ExitIndoors();
        // Setting intro_done is what makes OnLoad and Update return early from now on.
        Tokens.SetBool("intro_done", true);
    }

    void SpecialMusicCue() //overlooking dock.
    {
        MusicManager.Play("Journey Begins",MusicManager.TransitionType.FadeFirst,-1,0,0);
    }
    
    public GameObject Title;
    public GameObject ShipGroup;
    public GameObject TopicTutUi;
    public GameObject Break;
    public GameObject Spluge1;
    public GameObject Spluge2;
    public GameObject Spluge3;
    public GameObject Spluge4;
    public AudioSource HullScrape;
    public AudioSource WaterBreach;
    public Transform RisingWater;
    public NpcMotor[] Passengers;
    private bool sinkSequenceInProgress = false;
    /// <summary>
    /// Delay in seconds between one Spluge activation and the next.
    /// </summary>
    float SplugeTimeGap = 0.1f;
}
