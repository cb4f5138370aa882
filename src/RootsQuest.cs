/*
 * Registers five named handlers with EsEvents at Start so that quest door and fast-travel steps
 * can be triggered by string. TryDoor makes the gatekeeper speak and queues a news story once.
 * OpenDoor unlocks and opens the door, switches the music and completes the quest entry.
 */
using UnityEngine;

public class RootsQuest : MonoBehaviour
{
    private void Start()
    {
        EsEvents.AddEvent("RootsQuest.TryDoor", TryDoor);
        EsEvents.AddEvent("RootsQuest.OpenDoor", OpenDoor);
        EsEvents.AddEvent("RootsQuest.UnlockDoor", UnlockDoor);
        EsEvents.AddEvent("RootsQuest.LockFastTravel", LockFastTravel);
        EsEvents.AddEvent("RootsQuest.UnlockFastTravel", UnlockFastTravel);
    }

    private void TryDoor()
    {
        NpcMotor guard = NpcMotor.GetNpc("Roots Gatekeeper 1");
        guard.GetComponent<CanSpeak>().Speak();
        // The token guards the queue, so repeated door attempts add the story only once.
        if (!Tokens.GetBool("NewsDreamTeas_news_queued")) { // queue the story:
            ShadianPost.NewsQueue.Add("NewsDreamTeas");
            Tokens.SetBool("NewsDreamTeas_news_queued", true);
        }
    }

    private void OpenDoor()
    {
        DoorBehaviour door = GameObject.Find("RootsDoor").GetComponent<DoorBehaviour>();
        door.Locked = false;
        door.TryOpenDoor(false, 1);
        MusicManager.Play("B2 ambience 1");
        QuestLog.CompleteQuest("RootsQuestTitle", "RootsQuestLog3");
    }

    private void UnlockDoor()
    {
        DoorBehaviour door = GameObject.Find("RootsDoor").GetComponent<DoorBehaviour>();
        door.Locked = false;
    }

    private void LockFastTravel()
    {
        // Only stores the token; nothing in this class reads it.
        Tokens.SetBool("lockFastTravel", true);
    }

    private void UnlockFastTravel()
    {
        Tokens.SetBool("lockFastTravel", false);
    }
}
