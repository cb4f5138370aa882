/*
 * Sets an arriving NPC's LookTarget to Target; departing leaves that look target in place.
 */
using UnityEngine;

public class LookAtDestination : MonoBehaviour
{
    public Transform Target;

    void OnArrive(NpcMotor motor)
    {
        motor.LookTarget = Target;
    }
    
    void OnDepart(NpcMotor motor)
    {
        
    }
}
