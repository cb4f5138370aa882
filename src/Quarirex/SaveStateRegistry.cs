/*
 * Tracks a named state and change time for objects keyed by a position hash, in a static
 * dictionary that SaveLoad copies into and back out of save files. Register stamps each entry with
 * the current game day, and GetSaveState gives "ripe" for any hash that was never registered.
 */
using System;
using System.Collections.Generic;

namespace Quarirex
{
    [Serializable]
    public class SaveStateEntry
    {
        public string PosHash;
        public string State = "ripe";
        /// <summary>
        /// Negative infinity makes an entry that never changed compare as older than any real game
        /// time.
        /// </summary>
        public float TimeOfLastChange = float.NegativeInfinity;

        public SaveStateEntry(string posHash, string _state, float _timeOfLastChange)
        {
            PosHash = posHash;
            State = _state;
            TimeOfLastChange = _timeOfLastChange;
        }

        public SaveStateEntry() { }
    }
}

public class SaveStateRegistry
{

    public static Dictionary<string, Quarirex.SaveStateEntry> Registry = new Dictionary<string, Quarirex.SaveStateEntry>();

    /// <summary>
    /// The entry's own time is overwritten with the current game day, and an existing entry under
    /// the same hash is replaced.
    /// </summary>
    public static void Register(Quarirex.SaveStateEntry entry) {

        entry.TimeOfLastChange = TimeCycler.GameDaysPlayed;

        if (Registry.ContainsKey(entry.PosHash))
                Registry[entry.PosHash] = entry;
        else
                Registry.Add(entry.PosHash, entry);
    }

    //returns the actual savestate of an object. if not found, returns a default savestate
    public static Quarirex.SaveStateEntry GetSaveState(string posHash) {
        Quarirex.SaveStateEntry result;

        // The default entry returned for an unknown hash is not added to the registry, so it is
        // not saved unless passed to Register.
        if (!Registry.TryGetValue(posHash, out result))
        {
            return new Quarirex.SaveStateEntry(posHash, "ripe", float.NegativeInfinity);
        }

        return result;
        
    }


}
