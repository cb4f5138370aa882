/*
 * Puts an arriving NPC to sleep by shutting its eyes and turning off look-at-player, interaction
 * and barking. All four are restored on departure.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

public class SleepDestination : MonoBehaviour
{
    void OnArrive(NpcMotor motor)
    {
        motor.EyesShut = true;
        motor.LookAtPlayerIfNear = false;
        // canBark is null-checked but interactive is not, so the motor must have an interactive
        // component.
        motor.interactive.enabled = false;
        if (motor.canBark != null)
        {
            motor.canBark.enabled = false;
        }
    }

    void OnDepart(NpcMotor motor)
    {
        motor.EyesShut = false;
        motor.LookAtPlayerIfNear = true;
        motor.interactive.enabled = true;

        if (motor.canBark != null)
        {
            motor.canBark.enabled = true;
        }
    }
}
