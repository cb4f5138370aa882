/*
 * Handles the player falling into Mudwillow's area: a speak event plays landing sounds, unlocks
 * the door and starts Mudwillow's conversation a second later, with a cooldown flag that
 * suppresses repeats.
 */
using System;
using UnityEngine;

public class MudwillowQuest : MonoBehaviour
{
    void Awake()
    {
        EsEvents.AddEvent(GetType().Name + ".OnPressurePlate", new Action(OnPressurePlate));
        EsEvents.AddEvent(GetType().Name + ".PlayerMudwillowSpeak", new Action(PlayerMudwillowSpeak));
        mudwillowNoSpeakTimer = false;
    }

    void OnPressurePlate()
    {
    }

    void PlayerMudwillowSpeak()
    {
        // While the cooldown flag is set, repeat calls only release the player lock. Once the 150
        // delay clears the flag, a later call runs the full path again, without the music.
        if (Tokens.GetBool("mudwillow_speak_triggered") &&
            mudwillowNoSpeakTimer == true)
        {
            EsInput.PlayerLock = false;
            return;
        }
        EsEvents.InvokeEvent("UnlockMudwillowDoor");
        AudioManager.Play("StoneLanding", Quarirex.Player.position);


        AudioManager.Play("UnderwaterLanding", Quarirex.Player.position);
        if (Tokens.GetBool("mudwillow_speak_triggered") == false)
        {
            MusicManager.Play("Intrigue", MusicManager.TransitionType.Instant, -1, 0.0f, 0.0f);
        }
        Tokens.SetBool("mudwillow_speak_triggered", true);
        // String-based Invoke: PlayerMudwillowSpeak2 runs 1 second later.
        Invoke("PlayerMudwillowSpeak2", 1);
        mudwillowNoSpeakTimer = true;
        EsInvoke.Invoke(()=>
        {
            mudwillowNoSpeakTimer = false;
        },150);
    }

    void PlayerMudwillowSpeak2()
    {
        NpcMotor.GetNpc("Mudwillow").GetComponent<CanSpeak>().Speak();
        Tokens.SetBool("fallen into mudwillows", true);
        //speak into mudwillow dialogue or whatever...
        //unlock mudwillow door
        GameObject.Find("Mudwillow's Door").GetComponent<DoorBehaviour>().Locked = false;
    }

    private bool mudwillowNoSpeakTimer;
}
