/*
 * Drives a rope quest through named handlers registered with EsEvents in Awake and an inventory
 * callback. Picking up a rope logs the next quest step once; placing it consumes the rope, locks
 * the player, fades to black and after 2.6 s moves the player to the cliff top where the NPC walks
 * up to talk. When the NPC leaves, the player is slowed and locked briefly, the NPC runs to a
 * named destination, and timers unlock the player and later set a despawn token.
 * DelayedReuniteFamily schedules a game-day time at which Update sets the reunion token once.
 */
using UnityEngine;

public class ShelteredQuest : MonoBehaviour {
    /// <summary>
    /// Ensures the rope log entry is written only on the first pickup that leaves at least one
    /// rope.
    /// </summary>
    private bool hasRope = false;
    private bool ropePlaced = false;

    [Header("Assign all in Inspector")]
    public GameObject ropeGroup;
    public GameObject ropePhysGroup;
    public GameObject campfireFire;
    public GameObject campsiteBeachGroup;
    public Interactive ropeBeam;

    [Space]
    [Header("Quest Positions")]
    public Transform playerCliffTop;
    public Transform tanikCliffTop;

    [Space]
    public NpcMotor tanikNPC;

    private bool reunited = false;
    /// <summary>
    /// float.MaxValue means no reunion is scheduled; static, so it is shared by every instance.
    /// </summary>
    public static float ReuniteFamilyAt = float.MaxValue;

    private void Awake() {
        EsEvents.AddEvent("ShelteredQuest.PlaceRope", PlaceRope);
        EsEvents.AddEvent("ShelteredQuest.BeginQuest", BeginQuest);
        EsEvents.AddEvent("ShelteredQuest.TanikLeaves", TanikLeaves);
        EsEvents.AddEvent("ShelteredQuest.DelayedReuniteFamily", DelayedReuniteFamily);
    }

    private void Start() {
        ropePhysGroup.SetActive(true);
        ropeGroup.SetActive(false);
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled object from reacting to
    /// pickups.
    /// </summary>
    private void OnEnable() {
        Inventory.OnGotItem += HasRope;
    }
    private void OnDisable() {
        Inventory.OnGotItem -= HasRope;
    }

    private void HasRope() {
        var ropeCheck = Inventory.GetItem("Rope");
        if(ropeCheck != null && ropeCheck.amount > 0 && !hasRope) {
            hasRope = true;
            QuestLog.Log("ShelteredQuestTitle", "ShelteredQuestLog2", false);
        }
    }

    /// <summary>
    /// Runs 2.6 s after PlaceRope, just after the 2.5 s fade to black ends, so the teleport and
    /// schedule change happen off screen before fading back in.
    /// </summary>
    private void CliffTop() {
        //BLACK Screen
        Quarirex.Player.position = playerCliffTop.transform.position;
        tanikNPC.SetSchedule("Tanik Clifftop");
        tanikNPC.InitializeFromSchedule();
        tanikNPC.transform.GetComponent<CanSpeak>().Conversation = "Tanik 1";
        tanikNPC.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        tanikNPC.animator.SetFloat("Walk Anim Speed", 1.5f);
        //RevealScreen
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.5f);
    }

    private void BeginQuest() { 
        if(!Inventory.GetSchematic("Rope").has) {
            Inventory.GiveSchematic("Rope");
        }
    }

    private void PlaceRope() {
        var ropeItem = Inventory.GetItem("Rope");
        // The ropePlaced flag makes later calls do nothing once the rope is down.
        if(ropeItem != null && ropeItem.amount > 0 && !ropePlaced) {
            Inventory.RemoveItem("Rope");
            ropeBeam.enabled = false;
            ropeGroup.SetActive(true);
            // Only the z Euler angle of the current rotation is reused.
            ropePhysGroup.transform.rotation = Quaternion.Euler(90f, 0f, ropePhysGroup.transform.rotation.eulerAngles.z);
            ropePlaced = true;
            EsInput.PlayerLock = true;
            //SCREEN BLACK
            Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.5f);
            Invoke(nameof(CliffTop), 2.6f);
        }
    }

    private void TanikLeaves() {
        // Speed is cut to 0.3 at once and restored to 1 after 11 s, while the locks and NPC
        // movement start 0.15 s later in TanikLeaves2.
        EsInvoke.Invoke(TanikLeaves2, 0.15f);
        Quarirex.Player.motor.SpeedMultiplier = 0.3f;
        EsInvoke.Invoke(() => { Quarirex.Player.motor.SpeedMultiplier = 1f; }, 11f);
        Tokens.SetBool("tanik_searching", true);
    }

    private void TanikLeaves2() {
        EsInput.PlayerLock = true;
        EsInput.SaveLock = true;
        tanikNPC.SetSchedule("Tanik Clifftop Leave");
        tanikNPC.RefreshSchedule();
        tanikNPC.WalkTo(GameObject.Find("Dest Tanik Clifftop Leave").GetComponent<Transform>().position);
        tanikNPC.Running = true;
        // The locks set above are released after 4 s, and the despawn token is set after 20 s.
        Invoke(nameof(PlayerUnlock), 4f);
        Invoke(nameof(DespawnTanik), 20f);
    }

    private void DelayedReuniteFamily() {
        // For example, 3.5 days played schedules the reunion at 4.3.
        ReuniteFamilyAt = TimeCycler.GameDaysPlayed + 0.8f;
    }

    private void Update() {
        // The reunion also needs the searching token, and the reunited flag makes the token set
        // only once.
        if(!reunited && TimeCycler.GameDaysPlayed > ReuniteFamilyAt && Tokens.GetBool("tanik_searching")) {
            Tokens.SetBool("FamilyReunited", true);
            reunited = true;
        }
    }

    private void PlayerUnlock() {
        EsInput.PlayerLock = false;
        EsInput.SaveLock = false;
    }

    private void DespawnTanik() {
        Tokens.SetBool("tanik_despawned", true);
    }

    private void QuestComplete() { 
    
    }
}
