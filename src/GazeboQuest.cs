/*
 * Stages the eclipse-viewing scene with Mother through three events registered in Awake and a
 * timed chain of fades. SpawnMother places her out of sight, and Update switches her to
 * approaching once she comes into the camera's view. WatchEclipse fades to black and hands off to
 * AfterFade, which pins the player at viewPoint, speeds up game time and starts WaitForEclipseEnd.
 * When the day clock passes 0.55, AfterFade2 restores time, controls and audio and places both
 * characters at the drop-off. storedUpdateInterval carries the update interval from AfterFade to
 * AfterFade2, so the two must run as a pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GazeboQuest : MonoBehaviour
{
    void Awake()
    {
        // Each event name is prefixed with the runtime class name, so this one is
        // "GazeboQuest.SpawnMother"; renaming the class changes the names that callers must use.
        EsEvents.AddEvent(GetType().Name + ".SpawnMother", new Action(SpawnMother));
        EsEvents.AddEvent(GetType().Name + ".WatchEclipse", new Action(WatchEclipse));
        EsEvents.AddEvent(GetType().Name + ".Finish", new Action(Finish));
        // WatchingEclipse is static, so it keeps its value across scene loads; it is reset here
        // each time an instance wakes.
        WatchingEclipse = false;
    }

    void SpawnMother()
    {
        // The token limits the spawn to once per save: a second call returns before touching
        // Mother or the save lock.
        if (Tokens.GetBool("triggered_mother_eclipse"))
            return;
        // Saves stay locked until Finish or AfterFade2 clears the lock.
        EsInput.SaveLock = true;
        Tokens.SetBool("triggered_mother_eclipse", true);
        //spawn mother behind rock, idle
        NpcMotor mom = NpcMotor.GetNpc("Mother");
        mom.ReturnToScheduleAfterConversationEnd = false;
        mom.interactive = mom.GetComponentInChildren<Interactive>();
        mom.interactive.enabled = false;
        mom.TeleportNpc(spawnBehind.position, Quarirex.Player.position);
        mom.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        // Hands off to Update, which waits until she is in view before she walks over.
        motherApproachOnSite = true;
        mom.GetComponent<CanSpeak>().Conversation = "Mother Gazebo";
    }

    void WatchEclipse()
    {
        WatchingEclipse = true;
        MusicManager.Play("Blossom", MusicManager.TransitionType.FadeFirst, -1, 0.0f, 0.0f);
        // trigger mother's convo, and halt

        NpcMotor mom = NpcMotor.GetNpc("Mother");
        Tokens.SetBool("at_gazebo", false);
        mom.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        Quarirex.Player.hud.Fade(Color.clear, Color.black, 1.4f);
        // Invoke by string name: AfterFade runs 0.1 after the 1.4 fade ends, once the screen is
        // black. Renaming AfterFade without changing this string leaves it uncalled.
        Invoke("AfterFade", 1.5f);
        mom.GetComponent<CanSpeak>().Conversation = "Mother Gazebo";
    }

    void Finish()
    {
        WatchingEclipse = false;
        //finish mother's schedule
        NpcMotor mom = NpcMotor.GetNpc("Mother");
        // Relies on mom.interactive having been assigned, as SpawnMother does.
        mom.interactive.enabled = true;
        mom.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        GameObject.Find("Inn Upstairs Door").GetComponent<DoorBehaviour>().Locked = false;
        mom.GetComponent<CanSpeak>().Conversation = "Mother 0";
        EsInput.SaveLock = false;
    }

    void Update()
    {
        if (!motherApproachOnSite)
            return;
        // This check runs every frame while the flag is set. The flag is cleared on the first
        // frame Mother is in view, so ApproachPlayer is set only once.
        if (Quarirex.Player.cam.isPointInView(NpcMotor.GetNpc("Mother").transform.position))
        {
            NpcMotor.GetNpc("Mother").Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
            motherApproachOnSite = false;
        }
    }

    void AfterFade()
    {
        //times pass, position begins to face correct way :D (faded to black)
        TimeCycler.CloudPanner.SetOffset(.98f); // -> a number that looks cool and slow-cloudy :D
        Quarirex.Player.position = viewPoint.position;
        Quarirex.Player.mouseLook.SetFacing(-6, viewPoint.eulerAngles.y, true);
        Quarirex.Player.cam.fieldOfView = 55;
        Quarirex.Player.motor.enabled = false;
        EsInput.PlayerLock = true;
        EsInput.ConvoMode = true;
        NpcMotor mom = NpcMotor.GetNpc("Mother");
        mom.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        // The day clock is set to 0.45 and WaitForEclipseEnd ends the scene at 0.55, so the
        // eclipse spans 0.1 of a day, played at 12 times the normal time scale.
        TimeCycler.GameDaysPlayed = 0.45f;
        GameManager.UnpausedTimeScale = EclipseTimeScale;
        TimeCycler.FreezeTime = false;
        Time.timeScale = EclipseTimeScale;
        // Saved here and restored in AfterFade2, so the interval of 1 applies only while the
        // eclipse runs.
        storedUpdateInterval = TimeCycler.GetUpdateInterval();
        TimeCycler.SetUpdateInterval(1);
        DayCycler.instance.SkyboxMat.SetTextureOffset("_HorizonClouds",
            new Vector2(0.58f, 0.0f)); // x from like 0.4 to 1.3-ish ... 0.5 seems to be a good stopping point.

        //fade from black again. (have mother idle like 2.1 meters away) (y 146.427)
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 3.0f);

        // Impact sounds are set to -80 for the eclipse and set back to 0 in AfterFade2.
        AudioManager.SetImpactsVolume(-80f);

        StartCoroutine(WaitForEclipseEnd());
    }

    IEnumerator WaitForEclipseEnd()
    {
        // Polled once per frame until the clock set in AfterFade has advanced 0.1 of a day.
        while (TimeCycler.GameDaysPlayed < 0.55f)
        {
            yield return null;
        }

        Quarirex.Player.hud.Fade(Color.clear, Color.black, 1.9f);
        // Uses the same string-based Invoke as AfterFade: AfterFade2 runs just after the 1.9 fade
        // ends.
        Invoke("AfterFade2", 2.0f);
    }

    void AfterFade2()
    {
        //move player to dropoff 
        Quarirex.Player.mouseLook.SetFacing(4, viewPoint.eulerAngles.y + 100, true);
        Quarirex.Player.cam.fieldOfView = 75;
        Quarirex.Player.position = dropOff.position;
        Quarirex.Player.motor.enabled = true;
        EsInput.PlayerLock = false;
        EsInput.ConvoMode = false;

        // Undoes AfterFade's time changes: both the game manager's unpaused scale and
        // Time.timeScale go back to 1.
        GameManager.UnpausedTimeScale = 1.0f;
        Time.timeScale = 1.0f;
        TimeCycler.SetUpdateInterval(storedUpdateInterval);

        AudioManager.SetImpactsVolume(0);


        Tokens.SetBool("SeenEclipse", true);

        //place  mother on dropoff, mother approaches player
        NpcMotor mom = NpcMotor.GetNpc("Mother");
        // The second point is one unit along standBeside.forward, so she faces the way that marker
        // points.
        mom.TeleportNpc(standBeside.position, standBeside.position + standBeside.forward);
        mom.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;

        //fade from black again with player facing away from mother
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.0f);

        // Reverses the false set in SpawnMother, so she goes back to her schedule after her next
        // conversation.
        mom.ReturnToScheduleAfterConversationEnd = true;
        EsInput.SaveLock = false;
        Inspiration.AddInspiration(0.8f);
    }

    /// <summary>
    /// Multiplier used for both Time.timeScale and GameManager.UnpausedTimeScale during the
    /// eclipse.
    /// </summary>
    float EclipseTimeScale = 12.0f;
    public Transform spawnBehind;
    public Transform standBeside;
    public Transform viewPoint;
    public Transform dropOff;
    public static bool WatchingEclipse = false;
    private bool motherApproachOnSite = false;
    private int storedUpdateInterval = 0;
}
