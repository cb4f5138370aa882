/*
 * On OnInteract, plays Song through MusicManager using the fade-first transition.
 */
using UnityEngine;

public class PlayMusicOnInteract : MonoBehaviour
{
    public string Song;

    void OnInteract()
    {
        MusicManager.Play(Song, MusicManager.TransitionType.FadeFirst);
    }
}
