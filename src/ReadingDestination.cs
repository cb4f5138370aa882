/*
 * Accepts arrive and depart messages from an NpcMotor without changing anything.
 */
using UnityEngine;

public class ReadingDestination : MonoBehaviour
{
    void OnArrive(NpcMotor motor)
    {
        
    }
    
    void OnDepart(NpcMotor motor)
    {
        
    }
}
