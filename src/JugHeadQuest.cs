/*
 * Runs the jug-head quest's scripted beats with Mother and Ehsan. Events are registered in Start,
 * and BarkManager's finished-conversation callback is heard only while enabled. HelpJugHead gives
 * Mother the "Jug Help" schedule and bark set; when the "JugTalk1" bark conversation ends, she
 * switches conversation and approaches. GaveSoap fades to black, GaveSoap1 swaps both schedules in
 * the dark, and GaveSoap2 fades back in.
 */
using System;
using UnityEngine;

public class JugHeadQuest : MonoBehaviour
{
    void Start()
    {
        EsEvents.AddEvent(GetType().Name + ".HelpJugHead", new Action(HelpJugHead));
        EsEvents.AddEvent(GetType().Name + ".GaveSoap", new Action(GaveSoap));
    }

    void OnEnable()
    {
        BarkManager.OnFinishConversation += OnFinishConversation;
    }

    void OnDisable()
    {
        BarkManager.OnFinishConversation -= OnFinishConversation;
    }

    void HelpJugHead()
    {
        NpcMotor nika = NpcMotor.GetNpc("Mother");
        NpcMotor ehsan = NpcMotor.GetNpc("Ehsan");
        nika.SetSchedule("Jug Help");

        // Interaction is disabled 0.1 after this call rather than at once; GaveSoap uses the same
        // delay for both NPCs.
        EsInvoke.Invoke(() =>
        {
            DelayedDisableInteractive(nika);
        }, 0.1f);
        nika.animator.SetFloat("Walk Anim Speed", 1.2f);
        nika.canBark.BarkSetId = "Jug Convo";
        nika.canBark.RetrieveBarkSet();
    }

    void DelayedDisableInteractive(NpcMotor motor)
    {
        motor.interactive.enabled = false;
    }

    void OnFinishConversation(CanBark.BarkConversation barkConvo)
    {
        // Only a conversation whose first entry is "JugTalk1" proceeds; reading index 0 requires
        // at least one entry.
        if (barkConvo.conversation[0] != "JugTalk1")
            return;
        NpcMotor nika = NpcMotor.GetNpc("Mother");
        NpcMotor ehsan = NpcMotor.GetNpc("Ehsan");
        nika.GetComponent<CanSpeak>().Conversation = "Mother Jug Head";
        nika.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
    }

    void GaveSoap() //fading to black. Ehsan and Nika trigger actions.
    {
        NpcMotor nika = NpcMotor.GetNpc("Mother");
        NpcMotor ehsan = NpcMotor.GetNpc("Ehsan");

        EsInvoke.Invoke(() =>
        {
            DelayedDisableInteractive(nika);
        }, 0.1f);
        EsInvoke.Invoke(() =>
        {
            DelayedDisableInteractive(ehsan);
        }, 0.1f);

        Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.5f);
        // Timeline: fade out over 2.5, schedules swap at 2.6 once the screen is black, and fade in
        // starts at 5.0; the player is locked only between 2.6 and 5.0.
        EsInvoke.Invoke(GaveSoap1, 2.6f); //and after fade
        EsInvoke.Invoke(GaveSoap2, 5.0f);

        Tokens.SetBool("been_dejugged", true);
    }

    void GaveSoap1()
    {
        EsInput.PlayerLock = true;
        NpcMotor nika = NpcMotor.GetNpc("Mother");
        NpcMotor ehsan = NpcMotor.GetNpc("Ehsan");
        nika.SetSchedule("Mother Regular");
        nika.GetComponent<CanSpeak>().Conversation = "Mother 0";
        nika.InitializeFromSchedule();
        ehsan.SetSchedule("Ehsan Dejugged");
        ehsan.InitializeFromSchedule();
    }

    void GaveSoap2()
    {
        EsInput.PlayerLock = false;
        NpcMotor nika = NpcMotor.GetNpc("Mother");
        NpcMotor ehsan = NpcMotor.GetNpc("Ehsan");
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.5f);
        ehsan.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        ehsan.interactive.enabled = true;
        nika.interactive.enabled = true;
        QuestLog.CompleteQuest("JugQuestTitle", "JugQuestLog5");
    }
}
