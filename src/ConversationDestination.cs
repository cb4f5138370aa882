/*
 * Puts an arriving NPC into the Explain or Listen animator state and remembers the motor until it
 * departs. Each LateUpdate then gives that motor LookTarget whenever it has no look target.
 */
using UnityEngine;

public class ConversationDestination : MonoBehaviour
{
    public bool Explain;
    
    NpcMotor motor;

    public Transform LookTarget;
    
    void OnArrive(NpcMotor motor)
    {
        if (Explain)
        {
            motor.animator.SetBool("Explain", true);
        }
        else
        {
            motor.animator.SetBool("Listen", true);
        }

        this.motor = motor;
    }

    void OnDepart(NpcMotor motor)
    {
        this.motor = null;
        // Both bools are cleared whatever Explain was, since either one may have been set on
        // arrival.
        motor.animator.SetBool("Explain", false);
        motor.animator.SetBool("Listen", false);

    }

    void LateUpdate()
    {
        // Only an empty motor.LookTarget is filled, so a look target set elsewhere is kept.
        if (motor != null && motor.LookTarget == null && LookTarget != null)
        {
            motor.LookTarget = LookTarget;
        }
    }
}
