/*
 * Plays a bard's music and vocal clips after a delay, fades other music, and grants inspiration
 * near the song's end. StartSong checks a per-object token, then runs PlaySongCo, which sets and
 * clears the static isAnyBardPlaying flag. OnDisable stops the audio and coroutines and clears the
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using Quarirex;
using UnityEngine;

public class BardSong : MonoBehaviour
{
    public enum TRIGGERTYPE
    {
        OnStart,
        OnTriggerEnter
    }

    public TRIGGERTYPE TriggerType;
    public AudioClip MusicClip;
    public AudioClip VocalsClip;
    public AudioSource MusicSource;
    public AudioSource VocalsSource;
    public bool TriggerOnce;
    private int stageIndex;
    public static bool isAnyBardPlaying = false;

    private void StartSong()
    {
        // The key joins object and clip names and is written on every start, so it blocks replays
        // only when TriggerOnce is set.
        if (TriggerOnce && Tokens.GetBool(gameObject.name + MusicClip.name))
            return;

        stageIndex = 0;
        StartCoroutine(PlaySongCo());
        Tokens.SetBool(gameObject.name + MusicClip.name, true);
    }

    private void OnEnable()
    {
        if (TriggerType == TRIGGERTYPE.OnStart)
        {
            StartSong();
        }
    }

    private void OnDisable()
    {
        VocalsSource.Stop();
        MusicSource.Stop();
        StopAllCoroutines();
        isAnyBardPlaying = false;
    }

    IEnumerator PlaySongCo()
    {
        isAnyBardPlaying = true;
        yield return new WaitForSeconds(4.0f);
        MusicManager.FadeOut(5.0f);

        MusicSource.clip = MusicClip;
        VocalsSource.clip = VocalsClip;
        MusicSource.Play();
        VocalsSource.Play();
        if (MusicSource.clip != null)
        {
            // Loops until under 5 seconds remain, so a 120-second clip exits near 115; a null
            // music clip goes straight to the reward.
            while (MusicSource.clip.length - MusicSource.time > 5.0f)
            {
                // Moving more than 20 units away stops both sources and ends with no inspiration.
                if (Vector3.Distance(Quarirex.Player.position, MusicSource.transform.position) > 20.0f)
                {
                    VocalsSource.Stop();
                    MusicSource.Stop();
                    isAnyBardPlaying = false;
                    yield break;
                }

                yield return null;
            }
        }

        // The position-hash token makes the first completion here worth 0.45 and later ones 0.15.
        if (Tokens.GetBool(transform.position.ToPosHash() + "bardsong") == false)
            Inspiration.AddInspiration(0.45f);
        else
            Inspiration.AddInspiration(0.15f);
        Tokens.SetBool(transform.position.ToPosHash() + "bardsong", true);
        yield return new WaitForSeconds(5.0f);
        isAnyBardPlaying = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders without a Player component are ignored.
        if (other.GetComponent<Quarirex.Player>() == null) return;
        if (TriggerType == TRIGGERTYPE.OnTriggerEnter)
        {
            StartSong();
        }
    }
}
