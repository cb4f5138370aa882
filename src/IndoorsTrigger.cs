/*
 * Changes the AudioManager's indoor state when the player leaves this trigger volume: an Indoor
 * trigger enters indoors and passes soundIsolation, and an Outdoor trigger exits.
 */
using UnityEngine;

public class IndoorsTrigger : MonoBehaviour
{
    public enum TRIGGER { Indoor, Outdoor }
    public TRIGGER Trigger = TRIGGER.Indoor;
    public bool soundIsolation = false;
	
    void EnterIndoors()
    {
        AudioManager.EnterIndoors(soundIsolation);
    }

    void ExitIndoors()
    {
        AudioManager.ExitIndoors();
    }

    /// <summary>
    /// Only exits act; entering changes nothing, and colliders without a Player component are
    /// ignored.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Quarirex.Player>() != null)
        {
            if (Trigger == TRIGGER.Indoor)
            {
                EnterIndoors();
            }
            else
            {
                ExitIndoors();
            }
        }
    }
}
