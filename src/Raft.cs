/*
 * A buoyant raft the player mounts by interacting. Mounting parents the player to the raft, turns
 * off footsteps, collisions, the motor and interaction, and sets the mounted flow effect. While
 * mounted, Update eases the player toward MountPosition, handles dismount input and capsizing,
 * applies push forces in timed bursts, and pulls the raft toward IslandCenter. Dismount refuses
 * over deep water unless forced, then restores the player at DismountPosition. JustMounted and
 * JustDismounted last until LateUpdate, so the same frame cannot both mount and dismount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quarirex;

[RequireComponent(typeof(Buoyancy))]
public class Raft : MonoBehaviour
{
    public static Dictionary<string, Raft> Rafts = new Dictionary<string, Raft>();

    public static Raft lastRaftInteractedWith = null;

    [HideInInspector]
    public bool JustDismounted;

    [HideInInspector]
    public bool JustMounted;

    protected bool Mounted;
    public bool Anchored;

    Rigidbody _rigidbody;

    public LayerMask DeepWaters;

    Vector3 IslandCenter = new Vector3(920, 0, 850);
    float IslandPushInnerRadius = 850;
    float IslandPushOuterRadius = 1100;
    float IslandPushForce = 300;

    public Vector3 MountPosition = Vector3.zero;
    public Vector3 DismountPosition = Vector3.zero;

    float seekSpeed = 2;

    float MountedFlowEffect = 0.6f;
    float UnmountedFlowEffect = 1;

    /// <summary>
    /// Force is applied for PushLength seconds after each push starts. TimeSincePush starts at
    /// 1000, so the first input pushes at once.
    /// </summary>
    float PushLength = 1;
    public float PushForce = 250;
    public float TimeBetweenPush = 2;
    float TimeSincePush = 1000;

    public bool KayakStyleMovement;
    public float KayakTurnPower = 5;

    public bool InstantMount = true;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    public void Mount()
    {
        Buoyancy b = GetComponent<Buoyancy>();

        if (b.NearbyWater == null)
        {
            DialogueInterpreter.ThinkLocalized("cantmounthere");
            return;
        }

        // Only kayak-style rafts may be mounted on Ocean water.
        if (!KayakStyleMovement && b.NearbyWater.GetComponent<WaterVolume>().WATERTYPE == WaterVolume.WaterType.Ocean)
        {
            DialogueInterpreter.ThinkLocalized("raftnoworkocean");
            return;
        }

        Tokens.SetBool("MysteryQuest_inProgress", false);

        // Parenting makes Player.t.localPosition relative to the raft, which the easing in Update
        // relies on.
        Player.t.parent = transform;
        Player.footstepManager.enabled = false;
        Player.charController.detectCollisions = false;
        Player.motor.enabled = false;
        Player.mouseLook.Settle();
        InteractHandler.instance.enabled = false;

        Mounted = true;
        JustMounted = true;
        EsInput.Mounted = true;

        TraversableByBoat.DisableWalls();

        TimeSincePush = 1000;

        GetComponent<Buoyancy>().FlowEffect = MountedFlowEffect;

        if (!Tokens.GetBool("NotFirstMount"))
        {
            if (EsInput.Xmode)
                DialogueInterpreter.ShowTutorialButtonLocalized("Dismount", "xboxControllerButtonA", false);
            else
                DialogueInterpreter.ShowTutorialButtonLocalized("Dismount", "mouse0", false);

            Tokens.SetBool("NotFirstMount", true);
        }
    }

    /// <summary>
    /// After Dismount clears the parent, localPosition is a world position. It is written now, at
    /// the end of the frame and on the next frame, so the dismount spot holds across those updates.
    /// </summary>
    IEnumerator PinTheFuckingPlayerDown(Vector3 pos)
    {
        Player.t.localPosition = pos;

        yield return new WaitForEndOfFrame();

        Player.t.localPosition = pos;

        yield return 0;

        Player.t.localPosition = pos;
    }

    public void Dismount(bool force = false)
    {
        // make sure we don't dismount into water...

        if (!force && Physics.Raycast(Player.position + Vector3.up * 100, Vector3.down, 200, DeepWaters, QueryTriggerInteraction.Ignore))
        {
            // The refusal message is suppressed while inventory, fishing, a modal, the painting
            // menu or paint mode is active; the dismount is still refused.
            if (!EsInput.InvToggle && !(Player.fishingComponent && Player.fishingComponent.IsFishing()) && !EsInput.ModalToggle && !EsInput.PaintingMenuToggle && !EsInput.PaintMode)
            {
                DialogueInterpreter.Think(Localization.GetTranslation("wtertoodpds"));
            }

            return;
        }

        EsInput.InvLock = false;

        Player.t.parent = null;

        #region fix navmesh erroneous setup..

            // MoveGameObjectToScene works only on root objects, so this has to follow the
            // unparenting above.
            UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(Player.instance.gameObject, UnityEngine.SceneManagement.SceneManager.GetSceneByName("Main"));

        #endregion

        // Converts the raft-local DismountPosition to world space before the player moves.
        Vector3 newPlayerPos = transform.TransformPoint(DismountPosition);
        
        Player.footstepManager.enabled = true;
        Player.charController.detectCollisions = true;
        Player.motor.enabled = true;
        StartCoroutine(PinTheFuckingPlayerDown(newPlayerPos));
        Player.mouseLook.Settle();
        InteractHandler.instance.enabled = true;

        Mounted = false;
        JustDismounted = true;
        EsInput.Mounted = false;

        TraversableByBoat.EnableWalls();

        if (Anchored)
            GetComponent<Buoyancy>().FlowEffect = 0;
        else
            GetComponent<Buoyancy>().FlowEffect = UnmountedFlowEffect;
    }

    void OnEnable()
    {
        // Keyed by the object's name, the name RaftDestination.NameOfRaftObject gives; a later
        // raft of the same name replaces an earlier one. OnDisable takes it out again.
        Raft.Rafts[gameObject.name] = this;

        if (Anchored)
            GetComponent<Buoyancy>().FlowEffect = 0;
        else
            GetComponent<Buoyancy>().FlowEffect = UnmountedFlowEffect;
    }

    void OnDisable()
    {
        Raft.Rafts.Remove(gameObject.name);
    }

    void TryStartPush()
    {
        // With TimeBetweenPush 2 and PushLength 1, holding input gives 1 second of force, then
        // about 1 second of coasting, then the cycle repeats.
        if (TimeSincePush > TimeBetweenPush)
        {
            AudioManager.Play("WaterStep");
            TimeSincePush = 0;
        }
    }

    public bool IsUprightCheck()
    {
        // The raft counts as upright while its up axis is tilted less than 90 degrees from world
        // up.
        if (Vector3.Angle(Vector3.up, transform.up) < 90)
            return true;
        else
            return false;
    }

    void InputDismount()
    {
        if (EsInput.ConvoMode || EsInput.InvToggle)
            return;

        // On the mount frame JustMounted is still set, so the same press cannot dismount
        // immediately.
        if (!JustMounted)
        {
            if (Input.GetButtonDown("Accept") || Input.GetKeyDown(KeyCode.E))
            {
                if (!(Quarirex.Player.fishingComponent && Quarirex.Player.fishingComponent.IsFishing()))
                {
                    Dismount();
                }
            }
        }
    }

    void Update()
    {
        if (!Mounted) return;

        // Moves about deltaTime × seekSpeed of the remaining distance each frame, easing toward
        // MountPosition.
        Player.t.localPosition = Vector3.Lerp(Player.t.localPosition, MountPosition, Time.deltaTime * seekSpeed);

        InputDismount();

        // Not forced, so the deep-water check still applies when the raft capsizes.
        if (!IsUprightCheck())  // if we're fucked...dismounted...
        {
            Dismount();
        }

        if (EsInput.MoveDirectionVector != Vector3.zero)
        {
            TryStartPush();

            if (TimeSincePush < PushLength)
            {
                if (KayakStyleMovement)
                {
                    Vector3 cur = transform.right;

                    Vector3 playerDir = Player.position + Player.motor.transform.forward;

                    Vector3 one = transform.position + cur;
                    Vector3 two = transform.position - cur;

                    // Picks the end of the raft's right axis that the player's look point is
                    // nearer to. If it is nearer transform.right, cur becomes −right, and forward
                    // input (z × −cur) pushes toward that side.
                    if ((playerDir - one).sqrMagnitude < (playerDir - two).sqrMagnitude) cur *= -1;


                    _rigidbody.AddForce(EsInput.MoveDirectionVector.z * -cur * _rigidbody.mass * PushForce * Time.deltaTime);
                }
                else
                {
                    // Input is rotated by the player's rotation into world space before scaling by
                    // mass and PushForce.
                    _rigidbody.AddForce(Player.t.rotation * EsInput.MoveDirectionVector * _rigidbody.mass * PushForce * Time.deltaTime);
                }

                if (KayakStyleMovement)
                {
                    _rigidbody.AddTorque(0, EsInput.MoveDirectionVector.x * KayakTurnPower, 0);
                }
                
            }
        }


        // apply a force to push away from the island..

        float dist = Vector3.Distance(transform.position, IslandCenter);

        // RemapClamped maps the distance, over the inner-to-outer radius range, to 0–1; that value
        // scales the pull back toward the island.
        float strength = dist.RemapClamped(IslandPushInnerRadius, IslandPushOuterRadius, 0, 1);

        // Applied every mounted frame without deltaTime scaling, unlike the push forces.
        _rigidbody.AddForce((IslandCenter - transform.position).normalized * strength * IslandPushForce);

        TimeSincePush += Time.deltaTime;
    }

    void LateUpdate()
    {
        // Cleared after Update so that each flag blocks the opposite action for one frame only.
        JustDismounted = false;
        JustMounted = false;
    }

    public void OnInteract()
    {
        lastRaftInteractedWith = this;

        // JustDismounted stops the same interaction from remounting on the frame of the dismount.
        if (InstantMount && !JustDismounted)
            Mount();
    }

    public static Raft GetPlayerMountedRaft()
    {
        // Returns the first mounted raft in dictionary order, or null when none is mounted.
        foreach (Raft ray in Raft.Rafts.Values)
        {
            if (ray.Mounted)
                return ray;
        }

        return null;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0, 1, 0, 0.4f);
        Gizmos.DrawSphere(IslandCenter, IslandPushInnerRadius);

        Gizmos.color = new Color(0, 0.5f, 0, 0.4f);
        Gizmos.DrawSphere(IslandCenter, IslandPushOuterRadius);

        Gizmos.DrawSphere(transform.position + DismountPosition, 0.1f);
    }
}
