/*
 * Drives the old tower quest through named events and once-a-second polling checks. Events set
 * Tokens flags and start the matching InvokeRepeating polls. Start rebuilds those polls from the
 * same flags and hooks itself to SaveLoad.OnLoadGame, so each load starts them again. Each poll
 * waits for its conditions, such as the player being in the delivery box, enough game time
 * passing, a spot being out of camera view, or daytime. It then moves NPCs and changes flags so
 * that the sequence fires once. BurryTheDead replaces the load hook with aftermath, which sets the
 * after-death NPC state on the next load and then unhooks itself.
 */
using UnityEngine;

public class OldTowerQuest : MonoBehaviour {
    public Light mysteriousLight;
    public Transform DeliverySpawnPoint;
    public Transform BalconySpawnPoint;
    public DoorBehaviour TowerDoor;
    public BoxCollider TowerDeliveryTriggerBox;
    public GameObject Crate;
    public Transform DeadBodyPoint;
    public Transform AzadReturnConvoTrans;
    public AnimatorOverrideController carryCrateOverride;
    public Transform IvanSuicideSpawn;

    /// <summary>
    /// Only WillSuicide writes this value, and PeriodicCheckForSuicide measures elapsed game days
    /// from it.
    /// </summary>
    float timeOfUpset;

    void Awake()
    {
        EsEvents.AddEvent("OldTowerQuest.TryTowerDelivery", TryTowerDelivery);
        EsEvents.AddEvent("OldTowerQuest.UnlockTower", UnlockTower);
        EsEvents.AddEvent("OldTowerQuest.PlayerEnterTower", PlayerEnterTower);
        EsEvents.AddEvent("OldTowerQuest.ArmMarvellingSequence", ArmMarvellingSequence);
        EsEvents.AddEvent("OldTowerQuest.WillSuicide", WillSuicide);
        EsEvents.AddEvent("OldTowerQuest.BurryTheDead", BurryTheDead);
    }

    void Start () {
        if (this == null) { return; }
        // All pending Invokes on this behaviour are cleared first, so running Start again on load
        // does not stack duplicate polls.
        CancelInvoke();
        if (Tokens.GetBool("architect_will_suicide"))
        {
            InvokeRepeating("PeriodicCheckForSuicide", 1f, 1f);
        }
        if (Tokens.GetBool("azad_return_convo"))
        {
            InvokeRepeating("PeriodicCheckForAzadReturnConvo", 1f, 1f);
        }
        if (Tokens.GetBool("azad_will_marvel"))
        {
            InvokeRepeating("PeriodicCheckForAzadMarvelling", 1f, 1f);
        }
        // The delivery poll always starts, but it stops acting once tower_delivered is set.
        InvokeRepeating("PeriodicCheckForDelivery", 1f, 1f);
        // Removing before adding keeps exactly one subscription, however many times Start runs.
        SaveLoad.OnLoadGame -= Start;
        SaveLoad.OnLoadGame += Start;
    }
    void OnDisable()
    {
        SaveLoad.OnLoadGame -= Start;
    }
    void TryTowerDelivery()
    {
        PeriodicCheckForDelivery();
    }
    // EVENT: Accept delivery, unlock door (cave dweller tells you about it),
    void UnlockTower()
    {
        TowerDoor.Locked = false;
        // Removing this component from the NPC is part of unlocking the tower.
        Destroy(NpcMotor.GetNpc("CaveDweller").GetComponent<LockDoorBehind>());
    }

    // Trigger: Player enters balcony.
    void PlayerEnterTower()
    {
        // Music...
        MusicManager.Play("Museum", MusicManager.TransitionType.PlayWhileFade, 100);
        
        // Turnoff Mysterious Light...
        mysteriousLight.gameObject.SetActive(false);

        // Architect pic...
        NpcMotor architect = NpcMotor.GetNpc("Architect");
        // The second argument is a look target one unit along the spawn point's forward, so the
        // NPC faces that way.
        architect.TeleportNpc(BalconySpawnPoint.position, BalconySpawnPoint.position + BalconySpawnPoint.forward);
    }

    void ArchitectApproach()
    {
        NpcMotor architect = NpcMotor.GetNpc("Architect");
        architect.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
    }

    // Event pillar for Azad return sequence.
    void ArmMarvellingSequence()
    {
        Tokens.SetBool("azad_return_convo", true);
        Tokens.SetBool("azad_will_marvel", true);
        Tokens.SetBool("azad_is_gone", true);
        // These match the polls Start would restart from the flags set just above.
        InvokeRepeating("PeriodicCheckForAzadReturnConvo", 1f, 1f);
        InvokeRepeating("PeriodicCheckForAzadMarvelling", 1f, 1f);
        NpcMotor.GetNpc("Architect").interactive.enabled = true;
    }


    // Event pillar for suicide sequence
    void WillSuicide()
    {
        // The current game-day count is stored as the start of the wait checked in
        // PeriodicCheckForSuicide.
        timeOfUpset = TimeCycler.GameDaysPlayed;
        Tokens.SetBool("architect_will_suicide", true);
        Tokens.SetBool("azad_is_gone", true);
        InvokeRepeating("PeriodicCheckForSuicide", 1f, 1f);
    }

    void BurryTheDead()
    {
        NpcMotor.GetNpc("CaveDweller").interactive.enabled = false;
        NpcMotor.GetNpc("CaveDweller").GetComponent<CanSpeak>().Conversation = "Cave Dweller After Suicide";
        // Sets the time of day to 0.5. The load hook then switches from Start to aftermath, so the
        // next load applies the aftermath instead of restarting the polls.
        TimeCycler.SetTime(0.5f);
        SaveLoad.OnLoadGame -= Start;
        SaveLoad.OnLoadGame += aftermath;
    }

    void aftermath()
    {
        NpcMotor architect = NpcMotor.GetNpc("Architect");
        architect.SetSchedule("Architect Dead");
        architect.InitializeFromSchedule();
        NpcMotor caveDweller = NpcMotor.GetNpc("CaveDweller");
        caveDweller.SetSchedule("Cave Dweller Regular");
        caveDweller.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
        caveDweller.InitializeFromSchedule();
        caveDweller.interactive.enabled = true;
        Tokens.SetBool("architect_suicided", true);
        // Unhooking makes aftermath run only once; Start is not hooked back here.
        SaveLoad.OnLoadGame -= aftermath;
    }
    // Routine checking methods
    void PeriodicCheckForDelivery()
    {

        if (Tokens.GetBool("tower_delivered")) { return; }
        // The player must be inside the delivery box.
        if (!TowerDeliveryTriggerBox.IsPointInBox(Quarirex.Player.position)) { return; }
        if (!mysteriousLight.enabled) { return; } // Only deliver once the lights are up.
        // While the delivery spawn point is in the camera's view, the poll waits, so the NPC is
        // teleported in only off screen.
        if (Quarirex.Player.cam.isPointInView(DeliverySpawnPoint.position)) { return; }
        NpcMotor caveDweller = NpcMotor.GetNpc("CaveDweller");
        caveDweller.SetSchedule("Cave Dweller Tower Delivery"); // With crate...
        caveDweller.GetComponent<CanSpeak>().Conversation = "Cave Dweller Night Walk";
        caveDweller.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        caveDweller.TeleportNpc(DeliverySpawnPoint.position, Quarirex.Player.position);
        // The NPC is given the crate to carry, with the carrying animation override.
        caveDweller.CarryItem(Crate, null, carryCrateOverride);
        MusicManager.Play("Old Lyndow", MusicManager.TransitionType.FadeFirst, 50);
        Tokens.SetBool("tower_delivered", true);
    }

    void PeriodicCheckForSuicide()
    {
        if (!Tokens.GetBool("architect_will_suicide")) { return; }
        // At least 0.1 game days must pass after the wait started. For example, if WillSuicide ran
        // at day 3.00, this check first passes at 3.10.
        if (TimeCycler.GameDaysPlayed - timeOfUpset < 0.1f) { return; }
        NpcMotor architect = NpcMotor.GetNpc("Architect");
        NpcMotor caveDweller = NpcMotor.GetNpc("CaveDweller");
        if (architect == null || caveDweller == null) { return; }
        // The NPC's barking, interaction, controller and motor are turned off, and then it is
        // parented to DeadBodyPoint at zero local offset and rotation, so it sits exactly on that
        // point.
        if (architect.canBark != null) { architect.canBark.enabled = false; }
        architect.interactive.enabled = false;
        architect.GetComponent<CharacterController>().enabled = false;
        architect.enabled = false;
        architect.transform.parent = DeadBodyPoint;
        architect.transform.localPosition = Vector3.zero;
        architect.transform.localRotation = Quaternion.identity;
        architect.animator.SetBool("Dead", true);

        // The second NPC appears at its spawn point, running with a faster walk animation and set
        // to approach the player with the emergency conversation.
        caveDweller.TeleportNpc(IvanSuicideSpawn.position, Quarirex.Player.position);
        caveDweller.animator.SetFloat("Walk Anim Speed", 1.25f);
        caveDweller.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        caveDweller.Running = true;
        caveDweller.GetComponent<CanSpeak>().Conversation = "Cave Dweller Suicide Emergency";
        caveDweller.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        caveDweller.SetSchedule("Cave Dweller Suicide Emergency");
        // Clearing the flag makes later polls return at the first check.
        Tokens.SetBool("architect_will_suicide", false);
    }

    void PeriodicCheckForAzadReturnConvo()
    {
        if (!Tokens.GetBool("azad_return_convo")) { return; }
        float timeOfDay = TimeCycler.DayTime;
        // The poll waits while a sphere of radius 5 around the meeting spot is in view (30 is
        // passed as the other argument), or while DayTime is below 0.2 or above 0.8. For example,
        // DayTime 0.5 with the spot out of view goes ahead.
        if (Quarirex.Player.cam.isPointSphereInView(AzadReturnConvoTrans.position, 5f, 30f) || timeOfDay < 0.2f || timeOfDay > 0.8f ) { return; }

        // 0.7 units along world X on each side places the two NPCs 1.4 units apart.
        Vector3 forwardDifference = new Vector3(0.7f, 0f, 0f);

        NpcMotor artist = GameObject.Find("Mother").GetComponent<NpcMotor>();
        NpcMotor fisherman = GameObject.Find("Fisherman").GetComponent<NpcMotor>();
        artist.canBark.BarkSetId = "Return of Azad";
        artist.canBark.RetrieveBarkSet();
        // The first NPC looks at the second's new spot raised by the second's current head height
        // above its root. The second is moved after it and looks at the first's head bone.
        artist.TeleportNpc(AzadReturnConvoTrans.position + forwardDifference, AzadReturnConvoTrans.position - forwardDifference + (fisherman.HeadBone.position - fisherman.transform.position));
        artist.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        fisherman.TeleportNpc(AzadReturnConvoTrans.position - forwardDifference, artist.HeadBone.position);
        fisherman.Behaviour = NpcMotor.BEHAVIOUR.Idle;
        Tokens.SetBool("azad_return_convo", false);
    }

    void PeriodicCheckForAzadMarvelling()
    {
        if (!Tokens.GetBool("azad_will_marvel")) { return; }
        if (Tokens.GetBool("azad_spawned")) { return; }
        float timeOfDay = TimeCycler.DayTime;
        NpcMotor architect = NpcMotor.GetNpc("Architect");
        // The poll waits while the player is within 10 units of the NPC, while the spot is in view
        // with the wider argument 40, or outside daytime.
        if (Vector3.Distance(architect.transform.position, Quarirex.Player.position) < 10f) { return; }
        if (Quarirex.Player.cam.isPointSphereInView(AzadReturnConvoTrans.position, 5f, 40f) || timeOfDay < 0.2f || timeOfDay > 0.8f) { return; }

        // The NPC is placed at the first task destination of the target schedule before switching
        // to it, so it starts where that schedule begins.
        Transform destination = ScheduleManager.GetSchedule("Architect Admire Town Hall").tasks[0].destination.transform;
        architect.TeleportNpc(destination.position, destination.position + destination.forward);
        architect.SetSchedule("Architect Admire Town Hall");
        architect.InitializeFromSchedule();
        architect.GetComponent<CanSpeak>().Conversation = "architect consoled";
        Tokens.SetBool("saved_azad", true);
        Tokens.SetBool("azad_will_marvel", true);
        // The poll stops acting again once azad_spawned is set at its second check.
        Tokens.SetBool("azad_spawned", true);
    }
}
