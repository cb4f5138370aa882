/*
 * Once armed, this polls every half second until this spot is in the player's camera view during
 * the day window. It then plays: Mother and Onur are placed on either side of the spot, Mother's
 * bark set changes, and ten seconds later the conversation topics are swapped.
 */
using UnityEngine;

public class GastonReturnSequence : MonoBehaviour, ISequence
{
    private Transform _transform;

    public string SequenceId { get { return "GastonReturnSequence"; } }

    /// <summary>
    /// Mother stands at +0.7 on x and Onur at -0.7, so they end up 1.4 units apart.
    /// </summary>
    private Vector3 offset = new Vector3(0.7f, 0.0f, 0.0f);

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
        // Unarm's CancelInvoke clears every pending invoke on this object, so it must run before
        // the UpdateTopic invoke is scheduled.
        Unarm();
        NpcMotor MotherMotor = GameObject.Find("Mother").GetComponent<NpcMotor>();
        NpcMotor OnurMotor = GameObject.Find("Onur").GetComponent<NpcMotor>();

        MotherMotor.canBark.BarkSetId = "Return of Gaston";
        MotherMotor.canBark.RetrieveBarkSet();

        MotherMotor.TeleportNpc(transform.position + offset, OnurMotor.HeadBone.position);
        MotherMotor.Behaviour = NpcMotor.BEHAVIOUR.Idle;

        OnurMotor.TeleportNpc(transform.position - offset, MotherMotor.HeadBone.position);
        OnurMotor.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        Invoke("UpdateTopic", 10.0f);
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
        // Both day-time bounds are exclusive, so a DayTime of exactly 0.2 or 0.8 fails and the
        // poll is rescheduled.
        if (Quarirex.Player.cam.isPointSphereInView(_transform.position, 3.0f, 50.0f) && DT > 0.2f && DT < 0.8f)
        {
            Unarm();
            Play();
        }
        else
        {
            Invoke("Check", 0.5f);
        }
    }
}
