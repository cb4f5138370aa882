/*
 * An instrument the player sits at and plays. Its InstrumentNote children play while isPlaying is
 * true and add each plucked note to NoteHistory, a sliding window of the last HistorySize notes,
 * which the notes compare with the song they recognise. Suppress silences every pluck, and
 * MimicSource (the instrument playing a tune by itself) stops when the player plucks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicalInstrument : MonoBehaviour
{
    public bool Suppress = false;

    /// <summary>
    /// At most 9: the song check indexes a nine-note song with it.
    /// </summary>
    [Range(1, 9)]
    public int HistorySize = 9;

    public AudioSource MimicSource;

    [System.NonSerialized]
    public List<int> NoteHistory = new List<int>();

    PlayerSitSpot sitSpot;

    /// <summary>
    /// True while the player is seated and playing: the instrument's own sit spot is occupied, or,
    /// for an instrument without one, while the player is playing an instrument at all.
    /// </summary>
    public bool isPlaying
    {
        get
        {
            if (sitSpot != null)
            {
                return sitSpot.isSitting && EsInput.isPlayingInstrument;
            }
            return EsInput.isPlayingInstrument;
        }
    }

    void Awake()
    {
        HistorySize = Mathf.Clamp(HistorySize, 1, 9);

        sitSpot = GetComponentInChildren<PlayerSitSpot>();
        if (sitSpot == null)
        {
            sitSpot = GetComponentInParent<PlayerSitSpot>();
        }

        // The notes stop the mimic on every pluck, so there is always a source to stop.
        if (MimicSource == null)
        {
            MimicSource = GetComponent<AudioSource>();
        }
        if (MimicSource == null)
        {
            MimicSource = gameObject.AddComponent<AudioSource>();
        }
    }
}
