/*
 * Fires Event whenever a door is opened, and on interaction unless NotInteract is set.
 */
using UnityEngine;

public class EsEventOnInteract : MonoBehaviour
{
    public bool NotInteract = false;
    public string Event;

    void OnInteract()
    {
        if (!NotInteract) {
            EsEvents.InvokeEvent(Event);
        }
    }

    void OnPlayerOpenDoor()
    {
        EsEvents.InvokeEvent(Event);
    }
}
