/*
 * While an NPC is here, its transform is parented to the raft registered under NameOfRaftObject,
 * so it moves with the raft. On departure the previous parent is restored; when there was none,
 * the NpcMotor component is destroyed.
 */
using UnityEngine;

public class RaftDestination : MonoBehaviour
{
    NpcMotor motor;
    public string NameOfRaftObject;
    Transform oldParent;

    void OnArrive(NpcMotor motor)
    {
        this.motor = motor;
        oldParent = motor.transform.parent;
        // Raft.Rafts is indexed directly, so NameOfRaftObject must already be registered.
        motor.transform.parent = Raft.Rafts[NameOfRaftObject].transform;
    }
    
    void OnDepart(NpcMotor motor)
    {
        if (oldParent == null)
        {
            Destroy(motor);
        }
        else
        {
            motor.transform.parent = oldParent;
        }

        this.motor = null;
    }

    void Update()
    {
        
    }
}
