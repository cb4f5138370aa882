/*
 * On arrival, queues PatrolDestinations followed by this destination and walks the NPC through
 * them in order, pausing while it is speaking. Once the others are reached, the NPC walks to this
 * destination and stays there.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatrolDestination : MonoBehaviour
{
    public List<NpcDestination> PatrolDestinations = new List<NpcDestination>();
    Queue<NpcDestination> destinationQueue;
    NpcMotor motor;

    NpcDestination thisDestination;

    void Awake()
    {
        thisDestination = GetComponent<NpcDestination>();
    }

    void OnArrive(NpcMotor motor)
    {
        this.motor = motor;
        destinationQueue = new Queue<NpcDestination>(PatrolDestinations);
        destinationQueue.Enqueue(GetComponent<NpcDestination>());
    }

    void OnDepart(NpcMotor motor)
    {
        this.motor = null;
        destinationQueue = null;
    }

    void Update()
    {
        if (motor == null)
        {
            return;
        }

        if (motor == DialogueInterpreter.speakingMotor)
        {
            return;
        }

        var dest = destinationQueue.Peek();
        
        // A point is dequeued only when within sqrNodeArrivalDist, a squared distance, and only if
        // it is not this destination. The final entry is therefore never removed, and Peek below
        // always finds an item.
        if (Vector3.SqrMagnitude(motor.transform.position - dest.position) < motor.sqrNodeArrivalDist && dest != thisDestination)
        {
            destinationQueue.Dequeue();
        }

        motor.WalkTo(destinationQueue.Peek().position);
    }
}
