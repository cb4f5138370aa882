/*
 * Starts the ExcavatorDream sequence when a collider with a Player component enters this trigger,
 * and ignores all other colliders.
 */
using UnityEngine;

public class ExcavatorDreamOnEnter : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        var player = other.GetComponent<Quarirex.Player>();
        if (player == null)
            return;

        DreamSequences.StartDream("ExcavatorDream", false);
    }
}
