/*
 * Plays queued music sections one after another. Every looper's AudioSource is listed in
 * AllMusicLooperSources while the looper is enabled. Sections waiting to play are in
 * MusicLooperQueue: whenever a looper's source falls silent it takes the next one. MusicManager
 * clears both on load and the queue when a new song starts, and overworld music waits while the
 * queue holds sections (DiscoveryZone).
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicLooper : MonoBehaviour
{
    public static List<AudioSource> AllMusicLooperSources = new List<AudioSource>();
    public static Queue<AudioClip> MusicLooperQueue = new Queue<AudioClip>();

    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        if (source != null && !AllMusicLooperSources.Contains(source))
        {
            AllMusicLooperSources.Add(source);
        }
    }

    void OnDisable()
    {
        AllMusicLooperSources.Remove(source);
    }

    void Update()
    {
        if (source == null || source.isPlaying || MusicLooperQueue.Count == 0)
        {
            return;
        }

        AudioClip next = MusicLooperQueue.Dequeue();
        if (next != null)
        {
            source.clip = next;
            source.Play();
        }
    }
}
