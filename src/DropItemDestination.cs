/*
 * Makes every arriving NPC drop its item by calling motor.DropItem.
 */
using UnityEngine;

public class DropItemDestination : MonoBehaviour
{
    void OnArrive(NpcMotor motor)
    {
        motor.DropItem();
    }
}
