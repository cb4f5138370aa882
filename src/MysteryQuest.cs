/*
 * Runs the mystery storyline through named events: unlocking doors, moving NPCs onto new
 * schedules, bringing arriving NPCs in at a dock spawn point, and ending the storms. Progress is
 * kept in persistent Tokens flags. Most handlers check one of these flags first, so firing an
 * event again after a reload does not repeat its effects. The static FoundClues list and the
 * static instance let CheckStudentArrive be called from anywhere. That method reads
 * instance.DockSpawn, so Awake must already have run on a live instance before any call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MysteryQuest : MonoBehaviour
{   
    public DoorBehaviour[] DoorsToUnlock;
    public DoorBehaviour PlayerDoor;
    /// <summary>
    /// Static, so it outlives any single instance. CheckStudentArrive only reads its Count, so null
    /// entries count as clues too.
    /// </summary>
    public static List<string> FoundClues = new List<string>();

    public Transform DockSpawn;

    /// <summary>
    /// Set in Awake and used by the arrival methods to reach DockSpawn, so it refers to the
    /// instance that woke most recently.
    /// </summary>
    static MysteryQuest instance;

    void Awake()
    {
        // Handlers are found by these string keys, so the callers must fire exactly these names.
        EsEvents.AddEvent("MysteryQuest.UnlockPlayerDoor", UnlockPlayerDoor);
        EsEvents.AddEvent("MysteryQuest.InnkeeperKeys", InnkeeperKeys);
        EsEvents.AddEvent("MysteryQuest.UnlockDoors", UnlockDoors);
        EsEvents.AddEvent("MysteryQuest.ForceStudentArrive", ForceStudentArrive);
        EsEvents.AddEvent("MysteryQuest.DetectiveArrive", DetectiveArrive);
        EsEvents.AddEvent("MysteryQuest.DetectiveInvestigate", DetectiveInvestigate);
        EsEvents.AddEvent("MysteryQuest.EndStorm", EndStorm);
        instance = this;
    }

    void UnlockPlayerDoor()
    {
        QuestLog.Log("MysteryQuestTitle", "MysteryQuestLog1");
        PlayerDoor.Locked = false;
        Tokens.SetBool("MysteryQuest_inProgress", true);
    }

    // On unlock, the innkeepers get their own keys and leave the area/inn...
    void InnkeeperKeys()
    {
        // SearchedRiverBank must also be set, or the handler does nothing.
        if(!Tokens.GetBool("SearchedRiverBank") || Tokens.GetBool("mystery_doors_unlocked")) { return; } // don't execute when on a reload for a completed interior run.

        NpcMotor innkeeper = NpcMotor.GetNpc("Bear Innkeeper");
        innkeeper.GetComponent<CanSpeak>().Speak();

        NpcMotor helena = NpcMotor.GetNpc("Helena");
        // The same three calls, in the same order, are used here, for the second NPC below and in
        // SpillBeans.
        helena.SetSchedule("Helena Leave Room");
        helena.RefreshSchedule();
        helena.InitializeFromSchedule();

        NpcMotor vadim = NpcMotor.GetNpc("Vadim");
        vadim.SetSchedule("Vadim out from room");
        vadim.RefreshSchedule();
        vadim.InitializeFromSchedule();
    }

    // Unlock both rooms in Sinkwood, allowing access to their basements and interiors.
    void UnlockDoors()
    {
        foreach (var door in DoorsToUnlock)
        {      
            door.Locked = false;
        }
        // InnkeeperKeys checks this flag to skip itself on later loads.
        Tokens.SetBool("mystery_doors_unlocked", true);
    }

    // Debug for direct spawning at end
    void ForceStudentArrive()
    {
        // Ten entries are enough to pass the Count of 7 in CheckStudentArrive, but the box-opened
        // and already-arrived checks still apply.
        for(int i = 0; i < 10; i++)
            FoundClues.Add(null);

        CheckStudentArrive();
    }

    public static void CheckStudentArrive()
    {
        // The three checks run in order. For example, with 6 clues and the box opened, nothing
        // happens until a seventh clue is added.
        if (FoundClues.Count < 7) { return; } // not ready for arrival until 7 clues
        if (!Tokens.GetBool("mysteryBoxOpened")) { return; } // not ready until box is open.
        if (Tokens.GetBool("student_arrived")) { return; }
        Debug.Log("Student Arrive!");
        NpcMotor studentNpc = NpcMotor.GetNpc("Mystery Student New");
        // The NPC is placed at the dock spawn, facing the player's position, and then its schedule
        // is switched and it is made visible.
        studentNpc.TeleportNpc(instance.DockSpawn.position, Quarirex.Player.position);
        studentNpc.SetSchedule("Studen Return");
        studentNpc.RefreshSchedule();
        studentNpc.MakeVisible();

        // The bark is queued for 8 scaled seconds later, while the arrival flag is set at once, so
        // a second call during that wait already returns early.
        EsInvoke.ScaledInvoke(() => { NpcMotor.GetNpc("Historian").canBark.SimpleAddBark("scoundrelBark"); }, 8f);
        Tokens.SetBool("student_arrived", true);
    }
     
    void DetectiveArrive()
    {
        if(Tokens.GetBool("detective_arrived")) { return; }
        NpcMotor detectiveNpc = NpcMotor.GetNpc("Nava Gatekeeper Detective");
        // This method is not static, yet it reads DockSpawn through the static instance, the same
        // way CheckStudentArrive does.
        detectiveNpc.TeleportNpc(instance.DockSpawn.position, Quarirex.Player.position);
        detectiveNpc.SetSchedule("Detective Arrive");
        detectiveNpc.RefreshSchedule();
        detectiveNpc.MakeVisible();

        NpcMotor historian = NpcMotor.GetNpc("Historian");
        historian.SetSchedule("Historian End");
        historian.RefreshSchedule();

        EsInvoke.ScaledInvoke(() => { NpcMotor.GetNpc("Bear Innkeeper").canBark.SimpleAddBark("ahaDetective"); }, 8f);
        Tokens.SetBool("detective_arrived", true);
    }

    void DetectiveInvestigate()
    {
        // Input stays locked while the screen fades to black over 2.5 seconds. SpillBeans is
        // scheduled 0.1 seconds after that fade.
        EsInput.PlayerLock = true;
        Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.5f);
        EsInvoke.Invoke(SpillBeans, 2.6f);
    }

    void SpillBeans()
    {
        // The jailed schedule is applied while the screen is black. Input is then released and the
        // screen fades back in.
        NpcMotor helena = NpcMotor.GetNpc("Helena");
        helena.SetSchedule("Helena Jailed");
        helena.RefreshSchedule();
        helena.InitializeFromSchedule();
        EsInput.PlayerLock = false;

        NpcMotor detectiveNpc = NpcMotor.GetNpc("Nava Gatekeeper Detective");
        detectiveNpc.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;

        Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.5f);

        Inventory.RemoveItem("SinkwoodInnKey");
    }

    void EndStorm()
    {
        Tokens.SetBool("cant_leave_mystery", false);
        // Instant is cleared on every storm before EndAllStorms(false) is called.
        foreach(Storm storm in StormManager.instance.Storms)
        {
            storm.Instant = false;
        }
        StormManager.EndAllStorms(false);
    }
}
