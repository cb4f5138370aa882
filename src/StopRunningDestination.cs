/*
 * Clears the arriving NPC's Running flag; nothing changes on departure.
 */
using UnityEngine;

public class StopRunningDestination : MonoBehaviour
{
    void OnArrive(NpcMotor motor)
    {
        motor.Running = false;
    }
}
