/*
 * On arrival teleports the NPC to TeleportTo's position and turns it along TeleportTo's forward.
 */
using UnityEngine;

public class TeleportDestination : MonoBehaviour
{
    public Transform TeleportTo;

    void OnArrive(NpcMotor motor)
    {
        motor.TeleportNpc ( TeleportTo.position, transform.position + transform.forward, true );
        // Setting forward after the call replaces any facing the teleport applied.
        motor.transform.forward = (TeleportTo.forward);
    }
}
