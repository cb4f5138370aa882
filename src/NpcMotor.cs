/*
 * Drives one NPC from a separate NavMeshAgent object, which plans the path while the NPC turns
 * toward agent.nextPosition and sets the animator's Walking bool, and Update slows the agent as it
 * pulls ahead. Behaviour chooses the per-frame logic: schedule mode checks the Schedule for its
 * current task every 30 frames, and the follow and approach modes walk toward a transform.
 * LateUpdate lays head and eye look and random blinks over the animated pose. A task with a null
 * destination makes the NPC dormant, hiding its children and disabling its colliders until
 * InitializeFromSchedule or MakeVisible shows them again. Each NPC sits in ActiveNpcs under its
 * GameObject name from Start until OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using EsScheduler2;
using System.Linq;
using UnityEngine.UI;

public class NpcMotor : MonoBehaviour {
	/// <summary>
	/// Update dispatches on this value; Idle has no movement branch.
	/// </summary>
	public enum BEHAVIOUR {FollowSchedule, FollowTarget, ApproachPlayer, Idle};
	public NpcTemplate Template;
	/// <summary>
	/// Blend shape 0 weight that Blink returns to, so lower values leave the eyes partly closed.
	/// </summary>
	public float EyesOpenness = 80;
	public BEHAVIOUR Behaviour;
    /// <summary>
    /// In schedule mode, true walks to each new task; false switches tasks only by teleporting when
    /// the player is unlikely to see it.
    /// </summary>
    public bool TaskTransitions;
	public bool LookAtPlayerIfNear = true;
    public GameObject AgentPrefab;
    public AnimatorOverrideController AnimOverride;
    public string InitialSchedule;
	public Transform LookTarget;
    /// <summary>
    /// Lowers the head's look point by 0.15 units.
    /// </summary>
    public bool OffLooker;
    public Animator animator;
    public Transform HeadBone;
    public Transform LeftHand;
    public Transform RightHand;
    public Interactive interactive;
    public CanBark canBark;
	public SkinnedMeshRenderer HeadMesh;
	public SkinnedMeshRenderer EyesMesh;
    [System.NonSerialized]
	public bool ReturnToScheduleAfterConversationEnd = true;

    /// <summary>
    /// Keyed by GameObject name through Dictionary.Add in Start, so a second NPC with the same name
    /// throws there.
    /// </summary>
    public static Dictionary<string, NpcMotor> ActiveNpcs = new Dictionary<string, NpcMotor>();

    CanSpeak canSpeak;
    Transform followTarget;
    NavMeshAgent agent;
    Vector3 walkTarget = Vector3.zero;
    Schedule schedule = null;
    Task task;
	Quaternion lastLookRot;
	GameObject carryItem;
    [System.NonSerialized]
    public float SpeakDistance = 2.7f;
    public bool EyesShut;
	Material eyeMat;
    CharacterController charController;
    [System.NonSerialized]
    public bool BarkingToPlayer;
    [System.NonSerialized]
    public Renderer[] Renderers;
    CapsuleCollider m_capsuleCollider;

    [System.NonSerialized]
    public int CycleResponseIndex = 0;
    /// <summary>
    /// Filled when the NPC goes dormant, so later calls can re-enable exactly those children.
    /// </summary>
    Transform[] children;

	// params cache //
	int walkingHash = Animator.StringToHash("Walking");
	public bool Walking {
		get { return animator.GetBool(walkingHash); }
		set { animator.SetBool(walkingHash, value); }
	}
	int steeringHash = Animator.StringToHash("Steering Angle");
	int turnToFaceHash = Animator.StringToHash("Turn To Face");
	int runningHash = Animator.StringToHash("Running");
	public bool Running {
		get { return animator.GetBool(runningHash); }
		set { animator.SetBool(runningHash, value); }
	}
	int speedHash = Animator.StringToHash("Walk Anim Speed");
    /// <summary>
    /// 0.8 units in schedule mode so the NPC lands on its spot, and 3 units otherwise so it stops
    /// short of what it follows; squared, these are 0.64 and 9.
    /// </summary>
    float arrivalDist {get{return Behaviour==BEHAVIOUR.FollowSchedule ? 0.8f : 3f;}}
    public float sqrNodeArrivalDist { get { return arrivalDist * arrivalDist; } }
	bool pathfindInProgress;
	float LeftRightAngleLimit = 70;
	float UpDownAngleLimit = 50;
	float LeftRightLimit = 0.13f;
	float UpDownLimit = 0.1f;
    bool Blinking;
    Queue<Vector3> LookTargQueue = new Queue<Vector3>();
    /// <summary>
    /// Running sum of the queued look points, kept so the moving average needs no loop.
    /// </summary>
    Vector3 lookTargQueueSum = Vector3.zero;
    public Task CurrentTask { get { return task; } }
    /// <summary>
    /// Head-jitter offsets, re-rolled every 900 frames in Update.
    /// </summary>
    Vector3 randomOffset1 = Vector3.zero, randomOffset2 = Vector3.zero;
    /// <summary>
    /// Set by BecomeAudience and restored by LeaveAudience.
    /// </summary>
    Schedule rememberLastSchedule;
    public Vector3 PostHeadLookRotation = Vector3.zero;

    /// <summary>
    /// Fetched once on first use and then cached.
    /// </summary>
    CapsuleCollider capsuleCollider { get {
            if (m_capsuleCollider == null) {
                m_capsuleCollider = GetComponent<CapsuleCollider>();
            }
            return m_capsuleCollider;
        } }
	
	/// <summary>
	/// Sends every active NPC to NpcRegistry, the same call OnDestroy makes for a single NPC.
	/// </summary>
	public static void RegisterAll(){
		foreach(var a in ActiveNpcs.Values){
			NpcRegistry.Register(a);
		}
	}
	
	void Awake(){
        // Renderer.material returns a per-renderer copy, so eye texture offsets set later stay on
        // this NPC.
        if (EyesMesh != null) eyeMat = EyesMesh.material;
        charController = GetComponent<CharacterController>();
        Renderers = GetComponentsInChildren<Renderer>();
	}

	void Start(){
        NavMeshHit agentHit;
        NavMesh.SamplePosition(transform.position, out agentHit, 1f, NavMesh.AllAreas);//this should do nothing but it fixes a null reference error
        // The agent becomes a sibling rather than a child, so it is not carried along when the
        // NPC's transform moves.
        agent = Instantiate(AgentPrefab, transform.position, Quaternion.identity).GetComponent<NavMeshAgent>(); agent.transform.parent = transform.parent;
        canSpeak = GetComponent<CanSpeak>();

        NpcRegistry.GetNpcData(this);

        // Has to run after the agent is created, because InitializeFromSchedule warps the agent
        // and reads its destination.
        if (Behaviour == BEHAVIOUR.FollowSchedule) {
            InitializeFromSchedule();
        }

        StartCoroutine(Blink());

        ActiveNpcs.Add(gameObject.name, this);
	}

    void OnDestroy() {
        NpcRegistry.Register(this);
        ActiveNpcs.Remove(gameObject.name);
    }

    void OnEnable() {
        SaveLoad.OnLoadGame += OnLoad;
    }

    void OnDisable() {
        // Deactivating the GameObject stops running coroutines, so the flag is cleared here;
        // otherwise WalkTo would never start PathfindRoutine again.
        pathfindInProgress = false;
        SaveLoad.OnLoadGame -= OnLoad;
    }

    /// <summary>
    /// After a load, registry data is read again and the schedule is reapplied from scratch.
    /// </summary>
    void OnLoad() {
        NpcRegistry.GetNpcData(this);

        if (Behaviour == BEHAVIOUR.FollowSchedule) {
            InitializeFromSchedule();
        }
    }

    /// <summary>
    /// Undoes the dormant state. The CharacterController is enabled even when no children were
    /// cached.
    /// </summary>
    public void MakeVisible() {
        GetComponent<CharacterController>().enabled = true;
        if (children == null || children.Length == 0) return;
        for (int i = 0; i < children.Length; i++) {
            children[i].gameObject.SetActive(true);
        }
        capsuleCollider.enabled = true;
    }

    /// <summary>
    /// True when the NPC was never made dormant, since children is only filled then.
    /// </summary>
    public bool isVisible {
        get {
            if (children == null || children.Length == 0 || children[0] == null) {
                return true;
            }
            return children[0].gameObject.activeSelf;
        }
    }

	public void InitializeFromSchedule() {
        // Runs before task is replaced, so OnDepart goes to the old task's destination.
        DisengageDestinationStates();
        // InitialSchedule is looked up only when no schedule is set, so one set through
        // SetSchedule takes priority.
        if (schedule == null) {
            SetSchedule(InitialSchedule);
        }
		task = schedule.GetCurrentTask();
		if(task.destination==null){
            // this npc is dormant but perhaps we want him to appear later.. in that case we need his children + colliders to still be involved
            children = new Transform[transform.childCount];
            for (int i = 0; i < transform.childCount; i++) {
                children[i] = transform.GetChild(i);
                children[i].gameObject.SetActive(false);
                capsuleCollider.enabled = false;
            }
            
            GetComponent<CharacterController>().enabled = false;
            return;
        }

        // Only a previously dormant NPC has children cached and inactive, so this re-shows it.
        if (children != null && children.Length > 0 && !children[0].gameObject.activeSelf) {
            GetComponent<CharacterController>().enabled = true;
            for (int i = 0; i < children.Length; i++) {
                children[i].gameObject.SetActive(true);
            }
            capsuleCollider.enabled = true;
        }

		// Puts the NPC on the spot facing the destination's forward, without the Idle crossfade,
		// because the crossfade below picks the destination's own state.
		TeleportNpc(task.destination.position,  task.destination.position + (task.destination.transform.forward), false);
		// Sets walkTarget to the destination, so OnArrived's 0.1 distance check matches and
		// OnArrive is sent.
		WalkTo(task.destination.position);
        OnArrived();
		animator.CrossFade(task.destination.MecanimTrigger, 0.001f);
		// neutralize any tilt because of terrain..
		Vector3 euler = transform.localEulerAngles;
		euler.x = 0;
		transform.localEulerAngles = euler;
	}
		
	/// <summary>
	/// StartCoroutine cannot run on an inactive object, so inactive NPCs ignore the call.
	/// </summary>
	public void WalkTo(Vector3 pos) {
        if (!gameObject.activeInHierarchy) return;
		walkTarget = pos;
		// Repeated calls from FollowTarget or ApproachPlayer re-path only when the target moves
		// more than 0.2 units.
		if(Vector3.Distance(agent.destination, walkTarget)>0.2f){
			agent.SetDestination(walkTarget);
		}
		// Only one PathfindRoutine runs at a time; it reads walkTarget and agent.destination, so
		// later calls just update those.
		if(!pathfindInProgress){
			StartCoroutine(PathfindRoutine());
		}
	}

    public void Stop() {
        pathfindInProgress = false;
        // Also stops Blink if it is mid-blink.
        StopAllCoroutines();
        Walking = false;
    }

    public void SetFollowTarget(Transform t) {
        followTarget = t;
        Behaviour = BEHAVIOUR.FollowTarget;
        // Sends OnDepart and clears destination animator bools so the NPC leaves its scheduled
        // pose.
        DisengageDestinationStates();        
    }
	
	IEnumerator PathfindRoutine(){	
		pathfindInProgress = true;
        
        // Already close enough: arrival fires at once without animating.
        if (Vector3.Distance(transform.position, walkTarget) < arrivalDist) {
            Walking = false;
            OnArrived();
            pathfindInProgress = false;
            yield break;
        }

        while (agent.pathPending) {
            yield return null;
        }
        
        // Waits briefly after the path is ready, sets a steering angle for the start turn, then
        // waits 1 second before the follow loop.
        yield return new WaitForSeconds(0.2f);
		// Rounded to 90 degrees: a target 100 degrees to the right gives 90, and 130 degrees to
		// the left gives -1.44 times 90, rounded to -90.
		animator.SetInteger(steeringHash, (int)CalcSteeringAngle(agent.nextPosition, 90));

        Walking = true;
		
		yield return new WaitForSeconds(1f);
		// Ends on agent.destination, which can differ from walkTarget when WalkTo skipped a move
		// under 0.2.
		while(Vector3.Distance(transform.position, agent.destination)>arrivalDist){
            Vector3 dir = agent.nextPosition - transform.position;
            // True when the agent leads by more than about 0.55 units (0.3 squared); below that
            // the NPC stops walking and waits for the agent to move ahead.
            bool isWithinDist = dir.sqrMagnitude > 0.3f;
			Walking = isWithinDist;
			// Turns at up to 4.5 radians per second toward the agent.
			transform.forward = Vector3.RotateTowards(transform.forward, dir, Time.deltaTime * 4.5f, 0f);
			yield return null;
		}
		Walking = false;
        OnArrived();
        pathfindInProgress = false;
	}

    /// <summary>
    /// Only yaw is kept after LookAt, and the agent is warped along so the next path starts from
    /// the new position.
    /// </summary>
    public void TeleportNpc(Vector3 pos, Vector3 lookAt, bool InstantTransition = true) {
		DisengageDestinationStates();
        transform.position = pos;
        transform.LookAt(lookAt);
        Vector3 a = transform.eulerAngles;
        a.x = 0;
        a.z = 0;//eulers! you can't mix them with Quaternions and expect it to work
        transform.eulerAngles = a;
        if (agent == null) Debug.Log("agent is null!");
        agent.Warp(transform.position);
        
        // InitializeFromSchedule passes false and crossfades to the destination's own state
        // instead.
        if (InstantTransition) animator.CrossFade("Idle", 0.001f);   
	}
	
	// we want npc to turn towards object they click on, etc
    public void TurnToFace(Vector3 target) {
        // Stores the Dest1 value in CanSpeak before clearing it.
        if (canSpeak != null) canSpeak.wasDest1 = animator.GetBool("Dest1");
        animator.SetBool("Dest1", false);
        animator.SetInteger(steeringHash, (int)CalcSteeringAngle(target, 90));
        animator.SetTrigger(turnToFaceHash);
    }
	
	/// <summary>
	/// Runs after animation each frame, so the head and eye code overrides the animated pose.
	/// </summary>
	void LateUpdate(){
        if (EyesShut) {
            HeadMesh.SetBlendShapeWeight(0, 0);
        } else if (UnityEngine.Random.Range(0, 300) == 13 && !Blinking) {
            StartCoroutine(Blink());
        }
		HeadLookFunc(LookTarget);
		EyeLookFunc(LookTarget);
        //restrict x and z rots
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
	}

	float CalcSteeringAngle(Vector3 target, int round = 0) {
		// A negative result means the target lies nearer this NPC's left side than its right.
		Vector3 distance = target.NoY() - transform.position.NoY();
		float angle = Vector3.Angle(transform.forward.NoY(), distance);
		if (Vector3.Angle(-transform.right.NoY(), distance) < Vector3.Angle(transform.right.NoY(), distance)) {
			angle *= -1;
		}
		if(round!=0) angle = Mathf.Round(angle/round)*round;
		return angle;
	}
	
	/// <summary>
	/// OnArrive is sent only in schedule mode, and only when the point reached is the current
	/// task's destination (within 0.1).
	/// </summary>
	void OnArrived(){
		if(Behaviour==BEHAVIOUR.FollowSchedule){
			if(task.destination==null)return;
			if(Vector3.Distance(walkTarget, task.destination.position)<0.1f){
				task.destination.SendMessage("OnArrive", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

    public void DisengageDestinationStates() {
        // OnDepart goes to the current destination. Resetting the controller to AnimOverride also
        // undoes an arms override from CarryItem.
        if(task!=null && task.destination!=null)task.destination.SendMessage("OnDepart", this, SendMessageOptions.DontRequireReceiver);
        if (AnimOverride!=null) {
            animator.runtimeAnimatorController = AnimOverride;
        }
        animator.SetBool("Dest1", false);
        animator.SetBool("Dest2", false);
    }

	void Update(){
        CheckLookAtPlayerIfNear();

		if(Behaviour==BEHAVIOUR.FollowSchedule) FollowScheduleUpdate();
		else if(Behaviour==BEHAVIOUR.FollowTarget) FollowTargetUpdate();
        else if (Behaviour == BEHAVIOUR.ApproachPlayer) ApproachPlayerUpdate();

        // Slows the agent as it gets ahead of the npc. For example, 1 unit ahead gives 5 - 3 = 2,
        // and 1.3 times that is 2.6. Far enough ahead gives a negative value, held at 0.
        float speed = 5 - (agent.nextPosition - transform.position).sqrMagnitude*3;
        agent.speed = Mathf.Max(speed * 1.3f, 0f);

        // A dormant NPC has its controller disabled and slides toward its task's destination at a
        // rate of deltaTime times 2.
        if (charController.enabled) {
            charController.Move(Vector3.down * 0.5f);//yeah if it's down this far we're gonna have a problem where he bounces off ground.. but idk if others need this 
        } else {
            if(task.destination!=null)transform.position = Vector3.Lerp(transform.position, task.destination.position, Time.deltaTime * 2);
        }

        // The two offsets are re-rolled together every 900 frames, with a narrower range for the
        // second.
        if (Time.frameCount % 900 == 0) {
            float x = UnityEngine.Random.Range(-0.3f, 0.3f);
            float y = UnityEngine.Random.Range(-0.2f, 0.2f);
            float z = UnityEngine.Random.Range(-0.3f, 0.3f);
            randomOffset1 = new Vector3(x, y, z);
        }

        if (Time.frameCount % 900 == 0) {
            float x = UnityEngine.Random.Range(-0.2f, 0.2f);
            float y = UnityEngine.Random.Range(-0.2f, 0.2f);
            float z = UnityEngine.Random.Range(-0.2f, 0.2f);
            randomOffset2 = new Vector3(x, y, z);
        }
    }

    void ApproachPlayerUpdate() {
        WalkTo(Quarirex.Player.position);
        // Speaks once inside SpeakDistance (2.7 by default), then switches to Idle so it does not
        // approach or speak again.
        if (Vector3.Distance(transform.position, Quarirex.Player.position) < SpeakDistance) {
            GetComponent<CanSpeak>().Speak();
            Behaviour = BEHAVIOUR.Idle;
        }
    }
	
	void FollowTargetUpdate(){
		if(followTarget != null){
            WalkTo(followTarget.position);
		}
	}
	
	void FollowScheduleUpdate(){
		if (schedule == null) return;
		// Checks every 30th frame, offset by sibling index, so NPCs under one parent check on
		// different frames.
		if((Time.frameCount+transform.GetSiblingIndex())%30!=0) return;

        if(TaskTransitions){
            var newTask = schedule.GetCurrentTask();
            if (task == newTask) return;

            // A task without a destination goes through InitializeFromSchedule, which makes the
            // NPC dormant.
            if (newTask.destination == null) {
                InitializeFromSchedule();
                return;
            }

		    DisengageDestinationStates();

		    task = newTask;
		    // A task with no destination is handled above as dormant.
		    WalkTo(task.destination.position);
            
        } else {
            var newTask = schedule.GetCurrentTask();
            if (task == newTask) return;
            bool reInitialize = true;

            // With no destination this falls back to the world origin for the distance and view
            // checks.
            Vector3 waitPos = newTask.destination != null ? newTask.destination.transform.position : Vector3.zero;

            float distToTargetWaitPos = Vector3.Distance(Quarirex.Player.headTrans.position, waitPos);
            float distToMe = Vector3.Distance(Quarirex.Player.headTrans.position, transform.position);

            // Teleports only when the switch would go unseen. For example, with the player 30
            // units from the NPC and 40 from the new spot and that spot in view, nothing happens;
            // at 60 and 60 the switch is forced even in view. Otherwise the old task stays and the
            // check repeats 30 frames later.
            if (distToMe < 20f || distToTargetWaitPos < 20f) {
               reInitialize = false;
            } else if (Quarirex.Player.cam.isPointInView(waitPos) || Quarirex.Player.cam.isPointInView(HeadBone.position)) {
                reInitialize = false;
            }

            if (distToMe > 50f && distToTargetWaitPos > 50f) {
                reInitialize = true;
            }

            // A nearly opaque screen fade also allows the switch.
            if (reInitialize || Quarirex.Player.hud.fader.color.a > 0.9f) {
                InitializeFromSchedule();
            }
        }
	}

    public void SetSchedule(string schedule) {
        // Resolves the name through ScheduleManager2; task is not changed until the next schedule
        // check or InitializeFromSchedule.
        SetSchedule(ScheduleManager2.GetSchedule(schedule));
    }

    public void SetSchedule(Schedule schedule) {
        this.schedule = schedule;
    }
	
	public string GetSchedule () {
		// Returns the asset's name, or an empty string when no schedule is set.
		return schedule == null ? string.Empty : schedule.name;
	}

    /// <summary>
    /// Reapplies the current task, such as if an npc was added into play.
    /// </summary>
	public void RefreshSchedule () {
		if(schedule==null)return;
		if(task==null)return;
		// Acts only when the current destination's motor is not this NPC.
		if(Behaviour==BEHAVIOUR.FollowSchedule && task.destination!=null && task.destination.motor!=this){
            Task newTask = schedule.GetCurrentTask();
            if (newTask.destination == null) {
                InitializeFromSchedule();
                return;
            }
            DisengageDestinationStates();
            task = newTask;
            
            WalkTo(task.destination.position);
        }
	}

	///<summary>arm animation will drop when carried item drops</summary>
	public Transform CarryItem(GameObject item, string ParentBone, AnimatorOverrideController armsAnimOverride){
		// if we have something let it drop first
		if(carryItem!=null) DropItem();
		carryItem = Instantiate(item);
        // Parents the copy to RightHand when no bone name is given; the zeroed local pose below
        // snaps it onto the bone.
        carryItem.transform.parent = string.IsNullOrEmpty(ParentBone) ? RightHand : transform.FindAll(ParentBone);
		carryItem.transform.localPosition = Vector3.zero;
		carryItem.transform.localRotation = Quaternion.identity;
		if(armsAnimOverride!=null) {
            animator.runtimeAnimatorController = armsAnimOverride;
            // Fades animator layer 1 up to full weight over 1.5, and DropItem fades the same layer
            // back to 0.
            TweenManager.Tween("Arms Layer", this, (f)=>animator.SetLayerWeight(1,f), animator.GetLayerWeight(1), 1.0f, 1.5f);
		}
		return carryItem.transform;
	}

    public void DropItem() {
        TweenManager.Tween("Arms Layer", this, (f) => animator.SetLayerWeight(1, f), animator.GetLayerWeight(1), 0.0f, 1.5f);
        Destroy(carryItem);
    }

    void CheckLookAtPlayerIfNear () {
        if (!LookAtPlayerIfNear) return;

        // Checks every 50 frames. Within 3 units the player camera becomes the look target;
        // farther away the target is cleared unless the NPC is barking or is the speaking motor.
        if (Time.frameCount % 50 != 0) return;
        
        if (Vector3.Distance(Quarirex.Player.position, transform.position) < 3) {
            LookTarget = Quarirex.Player.camTrans;
        } else if (!BarkingToPlayer && this != DialogueInterpreter.speakingMotor) {
            LookTarget = null;
        }
    }

	// pass in null to restore the default from NavTarget
	void HeadLookFunc(Transform target){
        // Returns without touching HeadBone, leaving the animated head pose.
        if (!LookAtPlayerIfNear && LookTarget == Quarirex.Player.camTrans) return;

        Quaternion headRot = HeadBone.rotation;
		if(target!=null){
			Vector3 lookPos = target.position;
			//just some head movement so it doesn't lock into oneself
			if(Time.timeSinceLevelLoad%7<2) lookPos += randomOffset1;
			if(Time.timeSinceLevelLoad%9<1) lookPos += randomOffset2;
            if (OffLooker) lookPos += Vector3.down * 0.15f;

            LookTargQueue.Enqueue(lookPos);	//Queue system is for moving average smoothing
            lookTargQueueSum += lookPos;
            if (LookTargQueue.Count > 20) lookTargQueueSum -= LookTargQueue.Dequeue();
            // Averages the last 20 queued look points to smooth the head's motion.
            Vector3 avgLookPos = lookTargQueueSum / 20;

            Vector3 headToLook = (HeadBone.position-avgLookPos).normalized;

			headRot = Quaternion.LookRotation(headToLook);

            headRot.eulerAngles += PostHeadLookRotation;
		}

        float rotSpeed = 4.0f * Time.deltaTime;
        // Past 85 degrees from the bone's grandparent, the head eases back toward its animated
        // rotation instead of the target.
        if (Quaternion.Angle(HeadBone.parent.parent.rotation, headRot) < 85) {
            lastLookRot = Quaternion.Slerp(lastLookRot, headRot, rotSpeed);    
        }else{
            lastLookRot = Quaternion.Slerp(lastLookRot, HeadBone.rotation, rotSpeed); //thresh
        }
        
		// lastLookRot carries over between frames, so the head moves a 4 times deltaTime fraction
		// of the way each frame.
		HeadBone.rotation = lastLookRot;
	}
	// pass in null to restore the default from NavTarget
	void EyeLookFunc(Transform target){
		// The eyes move by shifting the diffuse and normal texture offsets together; a null target
		// recentres them.
		if(eyeMat==null) return;
		if(target==null){
            eyeMat.SetTextureOffset ("_Diffuse", Vector2.zero);
            eyeMat.SetTextureOffset("_Normal", Vector2.zero);
            return;
        }
		Vector3 lookPos = target.position;
		//eye job: occasionally just slide them to a random direction..
		if(Time.timeSinceLevelLoad%4<0.5f) lookPos += Vector3.down*0.5f;
		if(Time.timeSinceLevelLoad%7<0.3f) lookPos += Vector3.left*0.1f;
		
		Vector3 localLookDir = HeadBone.InverseTransformPoint( lookPos );
		localLookDir *= -1;
		
		float horzAngle = Mathf.Atan2( localLookDir.x, localLookDir.z ) * Mathf.Rad2Deg;
		float vertAngle = Mathf.Atan2( localLookDir.y, localLookDir.z ) * Mathf.Rad2Deg;
		
	    // Clamping keeps extreme angles at the limit, so 85 degrees sideways is treated as 70.
	    horzAngle = Mathf.Clamp(horzAngle, -LeftRightAngleLimit, LeftRightAngleLimit);
	    vertAngle = Mathf.Clamp(vertAngle, -UpDownAngleLimit, UpDownAngleLimit);
		
		float horz = horzAngle.Remap(-LeftRightAngleLimit, LeftRightAngleLimit, -LeftRightLimit, LeftRightLimit);
		float vert = vertAngle.Remap(-UpDownAngleLimit, UpDownAngleLimit, -UpDownLimit, UpDownLimit);
		
        // Moves 8 times deltaTime of the way each frame, so the eyes glide rather than jump.
        Vector2 newOffset = Vector2.Lerp(eyeMat.GetTextureOffset ("_Diffuse"), new Vector2(horz,vert), Time.deltaTime * 8.0f);
		eyeMat.SetTextureOffset ("_Diffuse", newOffset);
		eyeMat.SetTextureOffset ("_Normal", newOffset);
	}
	
	IEnumerator Blink(){
        Blinking = true;
		float speed = 25f;
		float cur = HeadMesh.GetBlendShapeWeight(0);
	    // Steps of 25 per frame. From 80 the weight goes 55, 30, 5, -20 and stops, then rises 5,
	    // 30, 55, 80, about 8 frames in all.
	    while (cur>2f) {
	        cur-=speed;
			HeadMesh.SetBlendShapeWeight(0, cur);
			yield return null;
	    }
	
		// there is a soft limit for Eyes Open
	    while (cur<EyesOpenness) {
	        cur+=speed;
			HeadMesh.SetBlendShapeWeight(0, cur);
			yield return null;
	    }
	    HeadMesh.SetBlendShapeWeight (0, EyesOpenness);
        Blinking = false;
	}
	
	// call it like NpcMotor.GetNpc(name);
	public static NpcMotor GetNpc(string name){
        NpcMotor npcMotor;
        ActiveNpcs.TryGetValue(name, out npcMotor);
        // Logs an error and returns null when no NPC with that name is active.
        if (npcMotor == null) {
            Debug.LogError(name + " is not currently loaded.");
        }
		return npcMotor;
	}

    public void BecomeAudience(NpcDestination dest, Transform performer) {
        LookAtPlayerIfNear = false;
        LookTarget = performer;
        Running = true;
        if (interactive != null) interactive.enabled = false;
        if (canBark != null) canBark.enabled = false;
        // Keeps the current schedule so LeaveAudience can restore it.
        rememberLastSchedule = schedule;

        // Builds a one-task schedule named after this object and the destination, and switches to
        // it; the move happens at the next schedule check.
        string scheduleName = gameObject.name + dest.name;
        ScheduleManager2.AddSimpleSchedule(scheduleName, dest);
        SetSchedule(scheduleName);
    }

    public void LeaveAudience() {
        Running = false;
        LookAtPlayerIfNear = true;
        if (interactive != null) interactive.enabled = true;
        if (canBark != null) canBark.enabled = true;


        // Switches back to the remembered schedule; LookTarget still points at the performer.
        SetSchedule(rememberLastSchedule);
    }
}
