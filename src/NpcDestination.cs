/*
 * Named point that NPCs walk to, registered in a static dictionary keyed by GameObject name on
 * Start and removed on destroy. On arrival it turns the motor along this transform's forward,
 * optionally swaps the animator controller, and sets the bool parameter, running flag and
 * colliders. It also fades in the upper-body layer and may disable interaction. Departure reverses
 * the bool, collider, layer and interaction changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcDestination : MonoBehaviour
{ 
    /// <summary>
    /// Static, so entries outlive a single scene load; a duplicate name is logged as an error and
    /// the first registration is kept.
    /// </summary>
    public static Dictionary<string, NpcDestination> Destinations = new Dictionary<string, NpcDestination>();
    
    public AnimatorOverrideController AnimOverride;
    public bool UpperBodyLayer;
    public bool Run;
    /// <summary>
    /// Used as a bool parameter name, not a trigger; an empty string skips it on both arrival and
    /// departure.
    /// </summary>
    public string MecanimTrigger = "Dest1";
    public bool DisableCharController;
    public bool DisableInteractive;
    
    public NpcMotor motor;

    public Vector3 position => transform.position;

    public Vector3 Direction => transform.forward;

    void Start()
    {
        if (Destinations.ContainsKey(gameObject.name))
        {
            Debug.LogError("A key for the destination named " + gameObject.name + " already exists. Ensure destination names are unique.");
        }
        else
        {
            Destinations.Add( gameObject.name, this );
        }
    }

    /// <summary>
    /// Removes by name, only when the registered entry is this destination.
    /// </summary>
    void OnDestroy()
    {
        if (Destinations.TryGetValue(gameObject.name, out var registered) && registered == this)
            Destinations.Remove( gameObject.name );
    }
    
    void OnArrive(NpcMotor motor)
    {
        this.motor = motor;
        // Faces a point 5 units ahead along this destination's forward, so the NPC ends up
        // oriented like the gizmo arrow.
        motor.TurnToFace(transform.position +  transform.forward * 5);

        if (AnimOverride != null)
        {
            motor.animator.runtimeAnimatorController = AnimOverride;
        }

        if (!string.IsNullOrEmpty(MecanimTrigger))
        {
            motor.animator.SetBool(MecanimTrigger, true);
        }
        
        motor.Running = Run;

        if (DisableCharController)
        {
            // While the NPC stays here, collision moves from the CharacterController to the
            // CapsuleCollider.
            motor.GetComponent<CharacterController>().enabled = false;
            motor.GetComponent<CapsuleCollider>().enabled = true;
        }

        if (UpperBodyLayer)
        {
            // The tween key is this instance's ID, so arrival and departure address the same
            // per-destination layer-weight tween.
            TweenManager.Tween(GetInstanceID().ToString(), motor, f => motor.animator.SetLayerWeight(1, f), motor.animator.GetLayerWeight(1), 1f, 1.5f);
        }

        if ( DisableInteractive && motor.interactive != null )
        {
            motor.interactive.enabled = false;
        }
    }

    void OnDepart(NpcMotor motor)
    {
        this.motor = null;

        if (!string.IsNullOrEmpty(MecanimTrigger))
        {
            motor.animator.SetBool(MecanimTrigger, false);
        }
        
        // Set unconditionally, even when DisableCharController is false, leaving the
        // CharacterController on and the CapsuleCollider off after every departure.
        motor.GetComponent<CharacterController>().enabled = true;
        motor.GetComponent<CapsuleCollider>().enabled = false;

        if (UpperBodyLayer)
        {
            TweenManager.Tween(GetInstanceID().ToString(), motor, f => motor.animator.SetLayerWeight(1, f), motor.animator.GetLayerWeight(1), 0f, 1.5f);
        }
        
        if ( DisableInteractive && motor.interactive != null )
        {
            motor.interactive.enabled = true;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;

        // Draws a blue arrow 0.3 units long in the editor along the destination's forward.
        DrawArrow.ForGizmo(position, Direction * .3f, .15f, 20f);
    }
}
