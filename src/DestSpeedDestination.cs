/*
 * Sets the animator's destination animation speed and cycle offset from Speed and CycleOffset on
 * arrival, and resets them to 1 and 0 on departure.
 */
using UnityEngine;

public class DestSpeedDestination : MonoBehaviour
{
    public float Speed = 1f;
    public float CycleOffset;

    void OnArrive(NpcMotor motor)
    {
        motor.animator.SetFloat("Destination Anim Speed", Speed);
        motor.animator.SetFloat("Destination Cycle Offset", CycleOffset);
    }

    void OnDepart(NpcMotor motor)
    {
        motor.animator.SetFloat("Destination Anim Speed", 1f);
        motor.animator.SetFloat("Destination Cycle Offset", 0f);

    }
}
