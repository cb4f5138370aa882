/*
 * Delay seconds after an NPC arrives, finds the CritterTrap closest to the player among all in the
 * scene and releases it.
 */
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class ReleaseTrapDestination : MonoBehaviour
{
    public float Delay;

    void OnArrive(NpcMotor m)
    {
        // Invoke looks ReleaseTrap up by name, so renaming that method breaks this call.
        Invoke("ReleaseTrap", Delay);
    }

    void ReleaseTrap()
    {
        var trap = ExtensionMethods.GetClosest(Player.position, FindObjectsOfType<CritterTrap>(), false);
        trap.ReleaseTrap();
    }
}
