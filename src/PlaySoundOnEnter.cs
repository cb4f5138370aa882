/*
 * Plays the required AudioSource whenever a collider that carries a Player component enters this
 * trigger.
 */
using Quarirex;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySoundOnEnter : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<Player>() != null)
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
