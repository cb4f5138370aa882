/*
 * Plays the AudioSource at random intervals of minTime to maxTime seconds, rescheduling after
 * every attempt; a disabled source skips that play but keeps the schedule.
 */
using UnityEngine;

public class RandomlyFireSound : MonoBehaviour
{
    AudioSource source;

    public float minTime = 5;
    public float maxTime = 15;

    void Start()
    {
        source = GetComponent<AudioSource>();

        Invoke("FireSound", Random.Range(minTime, maxTime));
    }

    void FireSound()
    {
        if (source.enabled)
        {
            source.Play();
        }

        Invoke("FireSound", Random.Range(minTime, maxTime));
    }
}
