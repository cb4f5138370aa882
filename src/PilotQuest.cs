/*
 * Runs the pilot and air balloon quest as a state machine in QuestState, moved forward by named
 * events. Takeoff reparents the pilot onto the balloon and turns off its CharacterController.
 * While the state is a flight state, Update eases the pilot toward Helm. DemoTakeoff and
 * JoyTakeoff each require the matching prep state, so they do nothing when fired out of order or
 * replayed. SaveLock is held through the flights and released on landing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PilotQuest : MonoBehaviour {
    // State of the pilot quest
    public enum QUESTSTATE { PreDemo, DemoPrep, DemoFlight, AfterDemo, JoyPrep, JoyFlight, Mountains, JoyReturn, AfterJoy }
    public QUESTSTATE QuestState = QUESTSTATE.PreDemo;

    public Animator anim;
    public Transform airBalloonTrans;
    /// <summary>
    /// The pilot's parent before takeoff. Each takeoff overwrites it, and DemoLand restores it.
    /// </summary>
    Transform storedParent;
    public AirBalloon airBalloon;
    public AnimatorOverrideController PilotBalloonOverride;
    public AnimatorOverrideController StandbyeOverride;
    NpcMotor m_pilot;
    NpcMotor pilot
    {
        get {
            // The pilot is looked up by name on first use and cached. The lookup runs again
            // whenever the cached reference becomes null.
            if (m_pilot == null) { m_pilot = NpcMotor.GetNpc("Pilot"); }
            return m_pilot;
        }
    }
    public Transform Helm;
    public PaintingObject paintingObj;

    public static string AirBalloonName;

    private void Awake()
    {
        EsEvents.AddEvent("PilotQuest.AssignQuest", AssignQuest);
        EsEvents.AddEvent("PilotQuest.PrepareForDemoTakeoff", PrepareForDemoTakeoff); // 1.1
        EsEvents.AddEvent("PilotQuest.DemoTakeoff", DemoTakeoff); // 1.2
        EsEvents.AddEvent("PilotQuest.DemoLand", DemoLand); // 1.3
        EsEvents.AddEvent("PilotQuest.PrepareForJoyTakeoff", PrepareForJoyTakeoff); // 2.1
        EsEvents.AddEvent("PilotQuest.JoyTakeoff", JoyTakeoff); // 2.2
        EsEvents.AddEvent("PilotQuest.LandWithPlayer", LandWithPlayer); // 2.3a - Mountain
        EsEvents.AddEvent("PilotQuest.JoyReturn", JoyReturn); // 2.4
        // Late: 2.3b - After Joy
    }
    void AssignQuest()
    {
        QuestLog.Log("PilotQuestTitle", "PilotQuestLog1");
    }
    // Trigger: Player asks the pilot what the deal is.
    void PrepareForDemoTakeoff()
    {
        pilot.interactive.enabled = false;
        pilot.Running = true;
        pilot.SetSchedule("Pilot Takeoff");
        pilot.RefreshSchedule();
        MusicManager.Play("Zhither Dance", MusicManager.TransitionType.PlayWhileFade, 100, 119f, 3f);
        QuestState = QUESTSTATE.DemoPrep;
        // The news item is queued only if it is not already in the queue.
        if (!ShadianPost.NewsQueue.Contains("NewsAircraft")) {
            ShadianPost.NewsQueue.Add("NewsAircraft");
        }
    }

    // Triggered via Auto-Takeoff...
    void DemoTakeoff()
    {
        if(QuestState != QUESTSTATE.DemoPrep) { return; } // Prevent execution on next load of scene.
        EsInput.SaveLock = true;
        Tokens.SetBool("took_demo_flight", true);
        // The pilot's old parent is saved before it is attached to the balloon, so DemoLand can
        // put it back.
        storedParent = pilot.transform.parent;
        pilot.transform.parent = airBalloonTrans;
        anim.SetTrigger("Demo");
        pilot.GetComponent<CharacterController>().enabled = false;
        paintingObj.ObjectName = "air_balloon_sky";
        QuestState = QUESTSTATE.DemoFlight;

    }

    void DemoLand()
    {
        EsInput.SaveLock = false;
        pilot.transform.parent = storedParent;
        pilot.GetComponent<CharacterController>().enabled = true;
        pilot.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        pilot.SetSchedule("Pilot Regular");
        pilot.RefreshSchedule();
        pilot.Running = false;
        pilot.DisengageDestinationStates();
        QuestState = QUESTSTATE.AfterDemo;
    }

    void PrepareForJoyTakeoff()
    {
        EsInput.SaveLock = true;
        pilot.LookAtPlayerIfNear = false;
        pilot.interactive.enabled = false;
        pilot.Running = true;
        pilot.SetSchedule("Pilot Takeoff");
        pilot.RefreshSchedule();
        pilot.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        pilot.RefreshSchedule();
        MusicManager.Play("Sunrise", MusicManager.TransitionType.PlayWhileFade, 100, 0f, 6f);
        QuestState = QUESTSTATE.JoyPrep;
    }

    void JoyTakeoff()
    {
        if (QuestState != QUESTSTATE.JoyPrep) { return; } // Prevent execution on next load of scene.

        storedParent = pilot.transform.parent;
        pilot.transform.parent = airBalloonTrans;
        pilot.GetComponent<CharacterController>().enabled = false;
        paintingObj.ObjectName = "air_balloon_sky";

        airBalloon.ArmForPlayer(); ;
        QuestState = QUESTSTATE.JoyFlight;
        Tokens.SetBool("landed_on_mountain", false);

        EsInvoke.ScaledInvoke(CheckSkipTutorial, 5f);
    }

    void LandWithPlayer()
    {
        EsInput.SaveLock = false;
        // One event lands both flights, and QuestState picks the branch: JoyFlight lands on the
        // mountain, JoyReturn finishes the quest. In any other state, only the animator speed is
        // reset.
        if (QuestState == QUESTSTATE.JoyFlight)
        {
            MountainLand();
        }
        else if (QuestState == QUESTSTATE.JoyReturn)
        {
            AfterJoy();
        }
        // Resets the speed to 1 after it may have been raised to 9 by Skip.
        anim.SetFloat("Speed", 1f);
    }
    void MountainLand()
    {
        pilot.animator.runtimeAnimatorController = StandbyeOverride;
        pilot.GetComponent<CanSpeak>().Speak();
        pilot.interactive.enabled = true;
        MusicManager.Play("Ambience III", MusicManager.TransitionType.FadeFirst, -1);
        QuestState = QUESTSTATE.Mountains;
        // LandWithPlayer released the lock just before, so it is taken again here and stays held
        // while on the mountain.
        EsInput.SaveLock = true;
        // Inspiration is given only on the first flight, because the flag is set straight after.
        if (!Tokens.GetBool("had_first_flight")) { Inspiration.AddInspiration(1.2f); }
        Tokens.SetBool("had_first_flight", true);
    }

    void JoyReturn()
    {
        pilot.animator.runtimeAnimatorController = PilotBalloonOverride;
        EsInput.SaveLock = true;
        airBalloon.Mount();
        QuestState = QUESTSTATE.JoyReturn;
        
        EsInvoke.ScaledInvoke(CheckSkipTutorial, 5f);
    }

    void AfterJoy()
    {

        Tokens.SetBool("just_returned_from_mountain", true);

        var canSpeak = pilot.GetComponent<CanSpeak>();
        canSpeak.Conversation = "Pilot 6 Returned From Mountain";
        canSpeak.Speak();

        // The flag is true for only 0.4 seconds, around the Speak call above.
        EsInvoke.Invoke(() => { Tokens.SetBool("just_returned_from_mountain", false); }, 0.4f);

        // The regular schedule is applied only after the pilot stops speaking.
        StartCoroutine(WaitForSetSchedule("Pilot Regular"));
        QuestState = QUESTSTATE.AfterJoy;

        ShadianPost.NewsQueue.Add("NewsAircraft");
    }

    IEnumerator WaitForSetSchedule(string schedule)
    {
        // Checks once per frame until the pilot is no longer the speaking motor.
        while(DialogueInterpreter.speakingMotor == pilot)
        {
            yield return null;
        }
        pilot.SetSchedule(schedule);
    }

    // Skip Method
    void CheckSkipTutorial()
    {
        // Five seconds after takeoff, the skip prompt appears, but only once a first flight has
        // happened. The controller or keyboard label is chosen by Xmode.
        if(Tokens.GetBool("had_first_flight"))
        {
            if(EsInput.Xmode)
                DialogueInterpreter.ShowTutorialButtonLocalized("Skip", "xboxControllerButtonB");
            else
                DialogueInterpreter.ShowTutorialButtonLocalized("Skip", "SpaceButton");
        }
    }
    void Skip()
    {
        // Either the space key or the device's Action2 button raises the animator speed to 9.
        if(Input.GetKeyDown(KeyCode.Space) || InControl.InputManager.ActiveDevice.Action2.WasPressed)
        {
            anim.SetFloat("Speed", 9f);
        }
    }

    void Update()
    {
        if(QuestState == QUESTSTATE.DemoFlight || QuestState == QUESTSTATE.JoyFlight || QuestState == QUESTSTATE.JoyReturn)
        {
            // Each frame closes deltaTime times 4 of the remaining gap. For example, at 60 fps
            // that is about 6.7 percent per frame, so the pilot trails the helm smoothly.
            pilot.transform.position = Vector3.Lerp(pilot.transform.position, Helm.position, Time.deltaTime * 4f);
            pilot.transform.forward = Vector3.Lerp(pilot.transform.forward, Helm.forward, Time.deltaTime * 4f);
        }
        if(QuestState == QUESTSTATE.Mountains && DialogueInterpreter.speakingMotor != pilot)
        {
            // On the mountain, the pilot is kept 0.1 units in front of the helm, except while it
            // is the one speaking.
            pilot.transform.position = Vector3.Lerp(pilot.transform.position, Helm.position + Helm.forward * 0.1f, Time.deltaTime * 4f);
        }

        if(QuestState == QUESTSTATE.JoyFlight || QuestState == QUESTSTATE.JoyReturn)
        {
            // Skipping is offered only on flights after the first.
            if(Tokens.GetBool("had_first_flight"))
            {
                Skip();
            }
        }
    }
}
