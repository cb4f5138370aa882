/*
 * Drives the game clock and feeds it to the DayCycler on the same object. GameDaysPlayed grows
 * each frame unless frozen or in a conversation, and DayTime is its fractional part. Update
 * decides how often DayCycler.SetTime is called and eases the shown time toward the real one
 * through LerpedDayCyclerSet. SetTime runs the sleep sequence: a fade to black, door closing, a
 * forward jump of the clock to the requested time of day and a fade back in. The static helpers
 * reach the component through the instance set in Awake, so they need Awake to have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tweener;
using Quarirex;
using UnityEngine;


[RequireComponent(typeof(DayCycler))]
public class TimeCycler : MonoBehaviour
{
    public int UpdateInterval = 10;
    [Range(0f, 1f)]
    public float StartTime = 0.35f;

    /// <summary>
    /// Length of a game day in minutes of scaled time; Update divides by GameDayLength * 60, so the
    /// default 60 gives a 3600-second day.
    /// </summary>
    public static float GameDayLength = 60f;

    private static TimeCycler instance;

    public static bool OnlyUpdateWhileHeadTurns;
    /// <summary>
    /// Set by OverrideTodOnEnter during its fades; while true, Update refreshes the DayCycler every
    /// frame and skips the interval checks.
    /// </summary>
    public static bool ForceUpdateEveryFrame;

    public bool FreezeTimeOnStart = false;

    private static float m_GameDaysPlayed = 0f;
    private static float m_ScaledSecondsPlayed = 0f;

    public static float RealtimeSecondsPlayed = 0f;


    public static float GameDaysPlayed {
        get {
            return m_GameDaysPlayed;
        }
        set {
            m_GameDaysPlayed = value;
        }
    }

    public static float DayTime {
        get {
            // Fractional part of the days played, e.g. 3.25 days gives 0.25.
            return GameDaysPlayed - Mathf.Floor(GameDaysPlayed);
        }
    }

    public static float ScaledSecondsPlayed {
        get {
            return m_ScaledSecondsPlayed;
        }
        set {
            m_ScaledSecondsPlayed = value;
        }
    }

    public static bool FreezeTime = false;

    public AnimationCurve DayCurve;

    float lastTimeSet;
    DayCycler dayCycler;

    public static CloudPanner CloudPanner;

    public static int GetUpdateInterval()
    {
        return instance.UpdateInterval;
    }

    public static void SetUpdateInterval(int frames)
    {
        instance.UpdateInterval = frames;
    }

    public static AnimationCurve GetDayCurve()
    {
        return instance.DayCurve;
    }

    public static void UpdateDayCycler()
    {
        instance.dayCycler.SetTime(TimeCycler.DayTime);
        // Sets the time directly with no easing and records the value so LerpedDayCyclerSet eases
        // on from it.
        instance.lastTimeSet = TimeCycler.DayTime;
    }

    public static void SetTime(float dayTime)
    {
         NpcMotor.RegisterAll();
        AudioManager.Play("SleepySong");

        float newGameDays = GameDaysPlayed;

        // Moves only forward: from 0.8 to 0.3 adds 0.2 + 0.3 = 0.5 days, and a target equal to the
        // current time adds a full day.
        if(dayTime > DayTime) {
            newGameDays += dayTime - DayTime;
        } else {
            newGameDays += (1f - DayTime) + dayTime;
        }

        // The clock changes only inside the coroutine, after the fade, and not at all if the sleep
        // is interrupted.
        instance.StartCoroutine(instance.FadeThenSetTime(newGameDays));
    }

    IEnumerator FadeThenSetTime(float newGameDaysPlayed)
    {
        EsInput.PlayerLock = true;
        Player.hud.Fade(Color.clear, Color.black, 3f, true);
        TweenManager.Tween("master vol", AudioManager.instance, f => AudioManager.MasterVolume = f, 1f, 0f, 3f);
        EsInvoke.Invoke(() =>
        {
            MusicManager.Stop();
        }, 3f);
        // Waits out the 3-second fade to black and the volume fade before anything changes on
        // screen.
        yield return new WaitForSeconds(3f);
        if(!EsSceneManager.isLoading) {
            Resources.UnloadUnusedAssets();
        }

        foreach(DoorBehaviour door in FindObjectsOfType<DoorBehaviour>()) {
            door.TryCloseDoor(true, 1.6f);
        }

        yield return new WaitForSeconds(3f);

        // This token ends the sleep early: the clock is not changed, and PlayerLock is left on
        // here for ExcavatorsQuest's wake-up to clear; the sound faded out above comes back.
        if (Tokens.GetBool("excavator_interrupt_next_sleep")) {
            TweenManager.Tween("master vol", AudioManager.instance, f => AudioManager.MasterVolume = f, 0f, 1f, 3f);
            EsEvents.InvokeEvent("ExcavatorsQuest.SpookyWakeUp");
            yield break;
        }
        // Assigned while the screen is black, then pushed to the DayCycler at once without easing,
        // so the jump does not show as a sweep.
        GameDaysPlayed = newGameDaysPlayed;


        UpdateDayCycler();
        SaveLoad.CallOnLoad();
        Player.hud.Fade(Color.black, Color.clear, 3.5f, true);

        EsInput.PlayerLock = false;
        StartCoroutine(PlayOverworldAfterLoad());
    }

    IEnumerator PlayOverworldAfterLoad()
    {
        // Waits until the fade-in is past half and no loading screen is shown, then plays
        // overworld music only for a DayTime between 0.23 and 0.78.
        while(Player.hud.fader.color.a > 0.5f || EsSceneManager.showingLoadingScreen) {
            yield return null;
        }
        if (TimeCycler.DayTime.Between(0.23f, 0.78f)) {
            MusicManager.Play("overworld");
        }
    }

    private void Awake()
    {
        OnlyUpdateWhileHeadTurns = true;
        instance = this;
        dayCycler = GetComponent<DayCycler>();
        CloudPanner = GetComponentInChildren<CloudPanner>();
        // Starts the clock at StartTime days; ScaledSecondsPlayed and RealtimeSecondsPlayed are
        // not reset here.
        m_GameDaysPlayed = StartTime;

        if(dayCycler.enabled) {
            dayCycler.SetTime(StartTime);
            lastTimeSet = StartTime;
            dayCycler.InitLatestTod();
        }
    }

    private void Start()
    {
        if (FreezeTimeOnStart) {
            FreezeTime = true;
        }
    }

    private void Update()
    {
        if (!GameManager.isMainMenuOpen) {
            // These counters stop while the main menu is open; the day clock itself is governed by
            // FreezeTime and conversation mode.
            m_ScaledSecondsPlayed += Time.deltaTime;
            RealtimeSecondsPlayed += Time.unscaledDeltaTime;
        }
        if(!FreezeTime) {
            if (!EsInput.ConvoMode || GazeboQuest.WatchingEclipse) {
                // E.g. a deltaTime of 0.02 with GameDayLength 60 adds 0.02 / 3600 of a day. Time
                // stops in conversation mode unless GazeboQuest.WatchingEclipse is set.
                m_GameDaysPlayed += Time.deltaTime / (GameDayLength * 60f);
            }
        }
        // Frames between checks, stretched by slow time: UpdateInterval 10 at time scale 0.5 gives
        // 20. A zero scale uses 300 instead of dividing by zero.
        int updateInterval = 300;
        if(GameManager.UnpausedTimeScale != 0f) {
            updateInterval = Mathf.CeilToInt(UpdateInterval / GameManager.UnpausedTimeScale);
        }

        if(!dayCycler.enabled) {
            return;
        }

        if(ForceUpdateEveryFrame) {
            LerpedDayCyclerSet();
            return;
        }

        if(!OnlyUpdateWhileHeadTurns) {
            LerpedDayCyclerSet();
            return;
        }

        // On interval frames the DayCycler updates only when time runs fast, the view turns, or
        // the player is locked or moving. On other frames it updates once the shown time lags
        // DayTime by more than 0.001.
        if(Time.frameCount % updateInterval == 0) {
            if(GameManager.UnpausedTimeScale > 2f || Player.mouseLook.isTurning || EsInput.PlayerLock || Player.isMoving) {
                LerpedDayCyclerSet();
            }
        } else {
            if(Mathf.Abs(lastTimeSet - TimeCycler.DayTime) > 0.001f) {
                LerpedDayCyclerSet();
            }
        }
    }

    private void LerpedDayCyclerSet()
    {
        // Mathf.Lerp clamps its factor to 1, so at 60 fps (factor 0.25) each call closes a quarter
        // of the gap to DayTime.
        float lerpedDayAmount = Mathf.Lerp(lastTimeSet, TimeCycler.DayTime, Time.deltaTime * 15f);
        // Near midnight DayTime wraps from about 1 to 0; snapping here keeps the lerp from
        // sweeping back through the whole day.
        if(TimeCycler.DayTime > 0.995f || TimeCycler.DayTime < 0.005f) {
            lerpedDayAmount = TimeCycler.DayTime;
        }
        dayCycler.SetTime(lerpedDayAmount);
        lastTimeSet = lerpedDayAmount;
    }
}
