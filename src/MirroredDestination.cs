/*
 * Sets the animator's MirrorDest bool while an NPC is at this destination and clears it on
 * departure.
 */
using UnityEngine;

public class MirroredDestination : MonoBehaviour
{
    void OnArrive(NpcMotor motor)
    {
            motor.animator.SetBool("MirrorDest", true);

    }

    void OnDepart(NpcMotor motor)
    {
            motor.animator.SetBool("MirrorDest", false);

    }
}
