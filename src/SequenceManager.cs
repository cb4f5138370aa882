using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of every sequence in the scene and the ids of the armed ones, which are saved
/// and restored.
/// </summary>
public static class SequenceManager
{
    /// <summary>
    /// Must run before scenes register, as static lists outlive scene loads.
    /// </summary>
    public static void Awake()
    {
        sequences.Clear();
        ArmedSequences.Clear();
    }

    static Dictionary<string, ISequence> sequences = new Dictionary<string, ISequence>();

    /// <summary>
    /// The first sequence with an id wins; later duplicates are ignored.
    /// </summary>
    public static void Register(ISequence sequence)
    {
        if (sequences.ContainsKey(sequence.SequenceId))
            return;

        sequences.Add(sequence.SequenceId, sequence);
    }

    public static List<string> ArmedSequences = new List<string>();

    public static void RegisterArmed(ISequence sequence)
    {
        if (ArmedSequences.Contains(sequence.SequenceId))
            return;

        ArmedSequences.Add(sequence.SequenceId);
    }

    public static void UnregisterArmed(ISequence sequence)
    {
        if (!ArmedSequences.Contains(sequence.SequenceId))
            return;

        ArmedSequences.Remove(sequence.SequenceId);
    }

    /// <summary>
    /// Returns null for an unknown id, so the caller must handle that.
    /// </summary>
    public static ISequence GetSequence(string sequenceId)
    {
        ISequence retVal;
        if(sequences.TryGetValue(sequenceId, out retVal))
        {
            return retVal;
        }
        else
        {
            Debug.LogError("Couldn't find a sequence with the Id " + sequenceId);
            return null;
        }
    }

    public static void LoadArmedSequences(List<string> savedArmed)
    {
        //must do this in this order because for example the saved armed list may contain a different sequence for armed than what is currently armed by default
        foreach (ISequence sequence in sequences.Values)
        {
            sequence.Unarm();
        }

        foreach (string a in savedArmed)
        {
            // An id in the save that no sequence registered gets null here, and is then
            // skipped.
            ISequence sequence = GetSequence(a);
            if (sequence != null)
                sequence.Arm();
        }

    }
}
