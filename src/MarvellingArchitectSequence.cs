/*
 * Once armed, this polls every half second until this spot is in the player's camera view during
 * the day window. It then moves the Architect to the first task destination of a town-hall
 * schedule, gives him that schedule and a new conversation, sets the saved_azad flag, and five
 * seconds later swaps the conversation topics.
 */
using UnityEngine;

public class MarvellingArchitectSequence : MonoBehaviour, ISequence
{
    private Transform _transform;

    public string SequenceId { get { return "MarvellingArchitectSequence"; } }

    private void Awake()
    {
        SequenceManager.Register(this);
        _transform = transform;
    }

    public void Arm()
    {
        SequenceManager.RegisterArmed(this);
        Invoke("Check", 0.5f);
    }

    public void Unarm()
    {
        SequenceManager.UnregisterArmed(this);
        CancelInvoke();
    }

    public void Play()
    {
        Unarm();
        Tokens.RemoveTopic("Abandoned Tower 0");
        NpcMotor ArchitectMotor = GameObject.Find("Architect").GetComponent<NpcMotor>();
        // The Architect is teleported onto the destination of task 0 and is passed the point one
        // unit along that destination's forward direction.
        Transform th = ScheduleManager.GetSchedule("Architect Admire Town Hall").tasks[0].destination.transform;
        ArchitectMotor.TeleportNpc(th.position, th.position + th.forward);
        ArchitectMotor.SetSchedule("Architect Admire Town Hall");
        ArchitectMotor.InitializeFromSchedule();
        ArchitectMotor.GetComponent<CanSpeak>().Conversation = "architect consoled";
        Tokens.SetBool("saved_azad", true);
        Invoke("UpdateTopic", 5.0f);
    }

    private void UpdateTopic()
    {
        Tokens.RemoveTopic("Architect of Lyndow");
        Tokens.AddTopic("Return of Azad", 0.5f);
    }

    public void OnSequenceFinish()
    {
    }

    private void Check()
    {
        float DT = TimeCycler.DayTime;
        if (Quarirex.Player.cam.isPointSphereInView(_transform.position, 3.0f, 50.0f) && DT > 0.2f && DT < 0.8f)
        {
            Unarm();
            Play();
        }
        else
        {
            // The poll reschedules itself here, so it keeps running until Unarm cancels it.
            Invoke("Check", 0.5f);
        }
    }
}
