/*
 * On arrival the NPC carries Item, with CustomParentBone and ArmsAnimOverride passed to CarryItem;
 * on departure it drops the item only when DropOnDepart is set.
 */
using UnityEngine;

public class PickUpItemDestination : MonoBehaviour
{
    public GameObject Item;
    public string CustomParentBone;
    public AnimatorOverrideController ArmsAnimOverride;
    public bool DropOnDepart;

    void OnArrive(NpcMotor motor)
    {
        motor.CarryItem( Item, CustomParentBone, ArmsAnimOverride );
    }

    void OnDepart(NpcMotor motor)
    {
        if (DropOnDepart)
        {
            motor.DropItem();
        }
    }
}
