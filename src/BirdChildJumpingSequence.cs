/*
 * Stages a one-time scene in which the bird child flaps its arms on a spot before a gathered
 * audience and is later coaxed down. CheckForBirdJump runs on start and after each load, polling
 * every 5 scaled seconds until the "BirdBoyCanFly" token is set. TryReadyJump then retries each
 * second until the player is inside TriggerBox with neither this spot nor the child on screen, and
 * CheckForVisibility waits for the spot to come into view during the day before calling Play. Play
 * gathers five NPCs as audience and locks saving; the conversation starts when Aliyyah arrives,
 * and each later step is chained through conversation-finish events and Invoke delays until
 * OnSequenceFinish unlocks saving.
 */
using UnityEngine;
using System.Collections;

public class BirdChildJumpingSequence : MonoBehaviour {

    private NpcMotor motherMotor;
    private NpcMotor AliyyahMotor;
    private NpcMotor vainInnGoer;
    private NpcMotor dockWorker;
    private NpcMotor canvaskid;

    public NpcDestination MotherDest;
    public NpcDestination AliyyahDest;
    public NpcDestination DockWorkerDest;
    public NpcDestination VainInnGowerDest;
    public NpcDestination CanvasKidDest;

    public Transform ComeDownSpawn;

    public BoxCollider TriggerBox;

    private NpcMotor childMotor;

    private void Start()
    {
        CheckForBirdJump();
    }

    private void OnEnable()
    {
        SaveLoad.OnLoadGame += CheckForBirdJump;
    }

    private void OnDisable()
    {
        SaveLoad.OnLoadGame -= CheckForBirdJump;
    }

    /// <summary>
    /// These flags keep at most one 5-second poll and one TryReadyJump retry chain scheduled at a
    /// time, even when a load calls CheckForBirdJump again.
    /// </summary>
    bool waitingForCheckBird = false;
    bool readyJumpPending = false;
    private void CheckForBirdJump()
    {
        // While "player_punched" is set, polling continues even if the child can already fly.
        if (Tokens.GetBool("player_punched") && !waitingForCheckBird)
        {
            EsInvoke.ScaledInvoke(CheckForBirdJumpFromTimer, 5.0f);
            waitingForCheckBird = true;
        }

        if (Tokens.GetBool("BirdBoyCanFly"))
        {
            if (!readyJumpPending)
            {
                readyJumpPending = true;
                Invoke("TryReadyJump", 5);
            }
        }
        else
        {
            if (!waitingForCheckBird)
            {
                EsInvoke.ScaledInvoke(CheckForBirdJumpFromTimer, 5.0f);
                waitingForCheckBird = true;
            }
        }
    }

    void CheckForBirdJumpFromTimer()
    {
        waitingForCheckBird = false;
        CheckForBirdJump();
    }

    /// <summary>
    /// Each failed condition reschedules this method one second later, so the chain continues until
    /// every check passes and CheckForVisibility starts.
    /// </summary>
    public void TryReadyJump()
    {
        if (Tokens.GetBool("player_punched"))
        {
            Invoke("TryReadyJump", 1);
            return;
        }

        if (Quarirex.Player.cam.isPointInView(transform.position) || Quarirex.Player.cam.isPointInView(NpcMotor.GetNpc("Bird Child").transform.position) || EsInput.ConvoMode)
        {
            //bird child saw the player, so try again in 1 second
            Invoke("TryReadyJump", 1);
            return;
        }

        // The player must be standing inside TriggerBox.
        if (!TriggerBox.IsPointInBox(Quarirex.Player.position))
        {
            Invoke("TryReadyJump", 1);
            return;
        }

        if (Tokens.GetBool("player_punched"))
        {
            Invoke("TryReadyJump", 1);
            return;
        }

        if(NpcMotor.GetNpc("Mother").Walking)
        {
            Invoke("TryReadyJump", 1);
            return;
        }

        StartCoroutine(CheckForVisibility());
    }

    IEnumerator CheckForVisibility()
    {
        float DT = TimeCycler.DayTime;
        Camera cam = Quarirex.Player.cam;
        Vector3 visPoint = transform.position + (Vector3.up * 2.0f);
        while (true)
        {
            DT = TimeCycler.DayTime;
            // Checked every frame: the view test on the point 2 units above this object must pass,
            // DayTime must be between 0.2 and 0.8 inclusive, and the canvas quest must not be in
            // progress.
            if (cam.isPointSphereInView(visPoint, 2.0f, 60.0f) && DT >= 0.2f && DT <= 0.8f && Tokens.GetBool("canvas_quest_in_progress") == false)
            {
                break;
            }
            yield return null;
        }
        Play();
    }

    public void Play()
    {
        // Saving stays locked from here until OnSequenceFinish.
        EsInput.SaveLock = true;
        readyJumpPending = false;

        // Clearing the token stops later loads from arming the jump again.
        Tokens.SetBool("BirdBoyCanFly", false);

        childMotor = NpcMotor.GetNpc("Bird Child");
        motherMotor = NpcMotor.GetNpc("Mother");
        AliyyahMotor = NpcMotor.GetNpc("Aliyyah");
        vainInnGoer = NpcMotor.GetNpc("Vain Inn Goer");
        dockWorker = NpcMotor.GetNpc("Dock Worker 1");
        canvaskid = NpcMotor.GetNpc("Canvas Kid");

        // The set must be retrieved before any StartConversation for it, because RetrieveBarkSet
        // fills the speaker fields that BarkManager reads from the conversation.
        childMotor.canBark.BarkSetId = "Bird Child Jumping";
        childMotor.canBark.RetrieveBarkSet();

        childMotor.TeleportNpc(transform.position, transform.position + transform.forward);
        childMotor.Behaviour = NpcMotor.BEHAVIOUR.Idle;

        // All five audience members walk to their destinations and look at the child's head.
        motherMotor.BecomeAudience(MotherDest, childMotor.HeadBone);
        AliyyahMotor.BecomeAudience(AliyyahDest, childMotor.HeadBone);
        vainInnGoer.BecomeAudience(VainInnGowerDest, childMotor.HeadBone);
        dockWorker.BecomeAudience(DockWorkerDest, childMotor.HeadBone);
        canvaskid.BecomeAudience(CanvasKidDest, childMotor.HeadBone);

        MusicManager.Play("Museum", MusicManager.TransitionType.FadeFirst, 100, 0, 4);
        Invoke("Flap", 0.2f);

        // OnFinishConversation runs once, on the next conversation that ends naturally, and then
        // unsubscribes itself.
        BarkManager.OnFinishConversation += OnFinishConversation;
    }

    void Flap()
    {
        childMotor.animator.CrossFade("Bird Arms", 0.01f);
        // Tweens animator layer 1's weight from its current value up to 1 under the "BirdFlap"
        // tween id.
        TweenManager.Tween("BirdFlap", childMotor, (f)=> { childMotor.animator.SetLayerWeight(1, f); }, childMotor.animator.GetLayerWeight(1), 1, 1.5f);
    }

    /// <summary>
    /// Starts conversation 0 of the jumping set when Aliyyah reaches her destination.
    /// </summary>
    public static void AliyyahArrived()
    {
        BarkManager.StartConversation("Bird Child Jumping", 0);
    }

    void OnFinishConversation(CanBark.BarkConversation barkConvo)
    {
        // Staggered delays from 0.1 to 1.1 seconds make the audience turn toward this fixed world
        // point one after another.
        Vector3 turnAround = new Vector3(1174f, 77, 1530);
        EsInvoke.ScaledInvoke(() => { motherMotor.TurnToFace(turnAround); }, 0.1f);
        EsInvoke.ScaledInvoke(() => { AliyyahMotor.TurnToFace(turnAround); }, 0.5f);
        EsInvoke.ScaledInvoke(() => { vainInnGoer.TurnToFace(turnAround); }, 0.25f);
        EsInvoke.ScaledInvoke(() => { dockWorker.TurnToFace(turnAround); }, 1.0f);
        EsInvoke.ScaledInvoke(() => { canvaskid.TurnToFace(turnAround); }, 1.1f);
        BarkManager.OnFinishConversation -= OnFinishConversation;
        Invoke("TurnedAround", 1);
    }

    /// <summary>
    /// Aliyyah's CanBark is enabled first so that its Update delivers the queued bark.
    /// </summary>
    void TurnedAround()
    {
        AliyyahMotor.canBark.enabled = true;
        AliyyahMotor.canBark.SimpleAddBark("tmtocmdn");
        Invoke("TryComeDown", 4.5f);
    }

    /// <summary>
    /// While the player looks at the child's head, the child barks and the check retries 7 seconds
    /// later through TryComeDownTwo, which keeps repeating with its own line until the player looks
    /// away.
    /// </summary>
    void TryComeDown()
    {
        if (Quarirex.Player.cam.isPointInView(childMotor.HeadBone.position))
        {
            //wait to come down
            childMotor.canBark.SimpleAddBark("ncomrsllig");
            Invoke("TryComeDownTwo", 7.0f);
            return;
        }

        ComeDown();
    }

    void TryComeDownTwo()
    {
        if (Quarirex.Player.cam.isPointInView(childMotor.HeadBone.position))
        {
            //wait to come down
            childMotor.canBark.SimpleAddBark("lkaway");
            Invoke("TryComeDownTwo", 7.0f);
            return;
        }

        ComeDown();
    }

    /// <summary>
    /// Releases the audience, places the child at ComeDownSpawn facing Aliyyah's head, switches its
    /// bark set and starts that set's first conversation, then sends the child running back to its
    /// schedule.
    /// </summary>
    void ComeDown()
    {
        motherMotor.LeaveAudience();
        AliyyahMotor.LeaveAudience();
        vainInnGoer.LeaveAudience();
        dockWorker.LeaveAudience();
        canvaskid.LeaveAudience();

        childMotor.TeleportNpc(ComeDownSpawn.position, AliyyahMotor.HeadBone.position);

        childMotor.canBark.BarkSetId = "Bird Child Came Down";
        childMotor.canBark.RetrieveBarkSet();

        BarkManager.StartConversation("Bird Child Came Down", 0);

        childMotor.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        childMotor.Running = true;
        childMotor.RefreshSchedule();

        AliyyahMotor.Running = false;

        // Subscribed after StartConversation, so it reacts to the next natural conversation end
        // from here on.
        BarkManager.OnFinishConversation += OnSequenceFinish;
    }

    /// <summary>
    /// Final step: puts the child on its regular schedule and unlocks saving.
    /// </summary>
    public void OnSequenceFinish(CanBark.BarkConversation barkConvo)
    {
        childMotor.SetSchedule("Bird Child Regular");
        childMotor.Running = true;

        AliyyahMotor.Running = false;

        BarkManager.OnFinishConversation -= OnSequenceFinish;
        EsInput.SaveLock = false;
    }
}
