/*
 * Registers quest handlers with EsEvents and runs the punch scene as a chain of delayed calls.
 * Punch sets a token and fades the music, DelayedPlayerLock locks input, Punch2 fades to black
 * with a sound, and Punch3 fades back in at PunchSpawn, brings in the Sheriff and resets two other
 * NPC schedules. AfterSheriffPunchTalk sends the Sheriff away, enables Emine's follow-up
 * conversation and lifts the save lock.
 */
using UnityEngine;

public class UnsuitableParentQuest : MonoBehaviour
{
    public Transform PunchSpawn;
    public Transform SheriffSpawn;
    public static float EmineTellSheriffTime = -1;

    private void Awake()
    {
        // The field is static, so Awake resets it to -1 to keep a value from an earlier load from
        // carrying over.
        EmineTellSheriffTime = -1;
    }

    private void Start()
    {
        EsEvents.AddEvent("UnsuitableParentQuest.Punch", Punch);
        EsEvents.AddEvent("UnsuitableParentQuest.EmineWillTellSheriff", EmineWillTellSheriff);
        EsEvents.AddEvent("UnsuitableParentQuest.TalkToSheriff", TalkToSheriff);
        EsEvents.AddEvent("UnsuitableParentQuest.AfterSheriffPunchTalk", AfterSheriffPunchTalk);
    }
    
    private void Punch()
    {
        Tokens.SetBool("player_punched", true);
        // The lock is delayed by 0.1 and Punch2 waits 1.3. Punch3 follows 4 after Punch2, so the
        // fade back starts 5.3 after Punch.
        EsInvoke.Invoke(DelayedPlayerLock, 0.1f);
        EsInvoke.Invoke(Punch2, 1.3f);
        MusicManager.FadeOut(1f);
    }

    private void DelayedPlayerLock()
    {
        EsInput.PlayerLock = true;
    }

    private void Punch2()
    {
        Quarirex.Player.hud.Fade(Color.clear, Color.black, 0.2f);
        AudioManager.Play("Punch");
        EsInvoke.Invoke(Punch3, 4);
    }
    
    private void Punch3()
    {
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 4f);
        Quarirex.Player.t.position = PunchSpawn.position;
        // Only the yaw is copied from PunchSpawn, so the player keeps the current pitch and roll.
        Vector3 e = Quarirex.Player.t.eulerAngles;
        e.y = PunchSpawn.eulerAngles.y;
        Quarirex.Player.t.eulerAngles = e;
        NpcMotor sheriff = NpcMotor.GetNpc("Sheriff");
        sheriff.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        sheriff.TeleportNpc(SheriffSpawn.position, Quarirex.Player.headTrans.position);
        sheriff.MakeVisible();

        // reset bird child ONLY in case we're in the punch scene!!
        NpcMotor childtest = NpcMotor.GetNpc("Bird Child");
        NpcMotor ehsantest = NpcMotor.GetNpc("Ehsan");
        childtest.SetSchedule("Bird Child Gone");
        ehsantest.SetSchedule("Ehsan Cry");
        childtest.InitializeFromSchedule();
        ehsantest.InitializeFromSchedule();
    }

    private void EmineWillTellSheriff()
    {
        // Sets a time half a game day ahead: a call at 3.25 days played stores 3.75.
        EmineTellSheriffTime = TimeCycler.GameDaysPlayed + 0.5f;
    }

    private void TalkToSheriff()
    {
    }

    private void AfterSheriffPunchTalk()
    {
        NpcMotor sheriff = NpcMotor.GetNpc("Sheriff");
        sheriff.SetSchedule("Sheriff to Nava");
        sheriff.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        Tokens.SetBool("can_talk_to_emine", true);
        NpcMotor.GetNpc("Emine").interactive.enabled = true;
        NpcMotor.GetNpc("Emine").GetComponent<CanSpeak>().Conversation = "Emine Post Sherif";
        EsInput.SaveLock = false;
    }

    private void Update()
    {
        if (GameManager.isMainMenuOpen) return;
        if (EmineTellSheriffTime < 0.01f) return;
    }
}
