/*
 * Extends MyCharacterMotor by setting speed caps each frame from the input mode and the surface:
 * smooth walk, bicycle, road or off road, each scaled by SpeedMultiplier. A downward raycast at
 * the end of Update sets OnRoad for the next frame. For the player it also caps velocity at 8 and
 * records the speed.
 */
using Quarirex;
using UnityEngine;

public class EsCharacterMotor : MyCharacterMotor
{
    public LayerMask RoadMask;

    private bool m_OnBicycle;

    private GameObject BicycleObject;

    private bool OnRoad;

    private float m_Speed;

    private bool isPlayer = false;

    public float SpeedMultiplier = 1f;
    
    public bool OnBicycle
    {
        get
        {
            return this.m_OnBicycle;
        }
        set
        {
            // Riding lowers ground acceleration from 30 to 6, mutes footsteps and sets the head
            // bob lean to -2.
            this.movement.maxGroundAcceleration = ((!value) ? 30 : 6);
            Player.footstepManager.enabled = !value;
            Player.headTrans.GetComponent<BobController>().LeanIntensity = ((!value) ? 0f : -2f);
            this.m_OnBicycle = value;
        }
    }

    public float Speed
    {
        get
        {
            return this.m_Speed;
        }
    }
    
    private void OnLand()
    {
        if (GetComponent<Player>() != null)
        {
            Player.footstepManager.PlayLandingSound();
        }
    }

    private void Start()
    {
        isPlayer = GetComponent<Player>() != null;
    }

    private void Update()
    {
        if (EsInput.SmoothWalkMode)
        {
            movement.maxForwardSpeed = movement.maxSidewaysSpeed = (EsInput.Running
                ? EsInput.smoothWalkSpeed*1.5f
                : EsInput.smoothWalkSpeed);
        }
        else if (this.OnBicycle)
        {
            // On the bicycle only forward speed changes; sideways speed keeps whatever the last
            // branch set.
            movement.maxForwardSpeed = this.OnRoad ? 9.5f * SpeedMultiplier : 7f * SpeedMultiplier;
        }
        else if (this.OnRoad)
        {
            // For example, running on a road with SpeedMultiplier 1.5 gives 9 forward and 7.5
            // sideways.
            movement.maxForwardSpeed = EsInput.Running ? 6f * SpeedMultiplier : 3.3f * SpeedMultiplier;
            movement.maxSidewaysSpeed = EsInput.Running ? 5f * SpeedMultiplier : 2.4f * SpeedMultiplier;
        }
        else
        {
            movement.maxForwardSpeed = EsInput.Running ? 4.8f * SpeedMultiplier : 3.3f * SpeedMultiplier;
            movement.maxSidewaysSpeed = EsInput.Running ? 4f * SpeedMultiplier : 2.4f * SpeedMultiplier;
        }

        if (!useFixedUpdate)
        {
            UpdateFunction();
        }
        
        // Speed keeps its last value when this branch is skipped, for instance while
        // SilverDreamTea.isInWorld is true or on a non-player motor.
        if (!SilverDreamTea.isInWorld && isPlayer)
        {
            var maxSpeed = movement.velocity.normalized * 8;
            if (movement.velocity.magnitude > maxSpeed.magnitude)
            {
                movement.velocity = maxSpeed;
            }

            m_Speed = movement.velocity.magnitude;
        }
        // Casts 5 units down from the player's head against RoadMask, counting trigger colliders,
        // even on non-player motors.
        Ray ray = new Ray(Player.headTrans.position, Vector3.down);
        this.OnRoad = Physics.Raycast(ray, 5f, this.RoadMask, QueryTriggerInteraction.Collide);
    }
}
