/*
 * Makes an arriving NPC follow the NPC named "Grandpa Deer". The target is looked up one scaled
 * second after arrival; then each frame the motor walks toward it until within 1.5 units, with
 * walk animation speed driven by distance.
 */
using UnityEngine;

public class FollowTargetDestination : MonoBehaviour
{
    Transform target;
    NpcMotor motor;
    int WalkSpeedHash =  Animator.StringToHash("Walk Anim Speed");

    void OnArrive(NpcMotor motor)
    {
        this.motor = motor;
        
        EsInvoke.ScaledInvoke( () =>
        {
            target = NpcMotor.GetNpc("Grandpa Deer").transform;
        }, 1f);    
    }

    void Update()
    {
        // Nothing runs until both an arrival and the delayed target lookup have happened.
        if (target == null || motor == null)
        {
            return;
        }

        var dist = Vector3.Distance(motor.transform.position, target.position);

        var animSpeed = dist.RemapClamped(.01f, 7f, .01f, 1.5f);

        motor.animator.SetFloat(WalkSpeedHash, animSpeed);
        
        if (dist > 1.5f)
        {
            motor.WalkTo(target.position);
        }
        else
        {
            motor.Stop();
        }
    }

    void OnDepart(NpcMotor motor)
    {
        // Only the motor is cleared; target stays set, but Update stops because motor is null.
        this.motor = null;
        
    }
}
