/*
 * Fires the named Event through EsEvents each time an NPC arrives here.
 */
using UnityEngine;

public class EsEventDestination : MonoBehaviour
{
    public string Event;

    void OnArrive(NpcMotor motor)
    {
        EsEvents.InvokeEvent(Event);
    }
}
