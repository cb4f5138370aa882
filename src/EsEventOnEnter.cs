/*
 * Fires Event when a player enters the trigger, except during frames 0 and 1 or while the main
 * menu is open.
 */
using UnityEngine;

public class EsEventOnEnter : MonoBehaviour
{
    public string Event;

    void OnTriggerEnter(Collider col)
    {
        if (Time.frameCount < 2)
            return;

        if (GameManager.isMainMenuOpen)
            return;

        if (col.GetComponent<Quarirex.Player>() != null) {
            EsEvents.InvokeEvent(Event);
        }
    }
}
