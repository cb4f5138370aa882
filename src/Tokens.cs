/*
 * Holds global game state: static string-keyed bool flags and a static list of discovered topics.
 * SetBool notifies TokenActivation after every write; AddTopic records a topic once and, through
 * the scene instance set in Awake, shows a localized notification after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tokens : MonoBehaviour
{
    public class BoolToken
    {
        public readonly string Key;
        public bool Value;

        public BoolToken(string key, bool value)
        {
            Key = key;
            Value = value;
        }
    }

    public static Tokens instance;

    public static Dictionary<string, bool> Bools = new Dictionary<string, bool>();
    public static List<string> Topics = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public static void ClearBoolTokens()
    {
        Bools.Clear();
    }

    public static void SetBool(string key, bool value)
    {
        if (Bools.ContainsKey(key))
        {
            Bools[key] = value;
        }
        else
        {
            Bools.Add(key, value);
        }

        // Runs on every write, even when the value is unchanged.
        TokenActivation.RefreshAll();
    }

    // If a bool token has ! at the start, it checks if the token is not true.
    public static bool GetBool(string key)
    {
        bool invert = false;
        // key must be non-empty. Unknown keys read as false, so "!x" is true for an x that was
        // never set.
        if (key[0] == '!')
        {
            invert = true;
            key = key.Substring(1);
        }
        bool value;
        bool found = Bools.TryGetValue(key, out value);
        if (!found)
        {
            value = false;
        }
        if (invert)
        {
            value = !value;
        }
        return value;
    }

    public static void AddTopic(string topic, float delay = 1f)
    {
        // Duplicates are ignored and not announced; after RemoveTopic the topic can be added and
        // announced again.
        if (Topics.Contains(topic))
            return;

        Topics.Add(topic);
        instance.StartCoroutine(instance.DelayedNotify(topic, delay));
    }

    public static void RemoveTopic(string topic)
    {
        Topics.Remove(topic);
    }

    IEnumerator DelayedNotify(string topic, float duration)
    {
        // WaitForSeconds uses scaled time, so the notification waits while the game is paused.
        yield return new WaitForSeconds(duration);
        DialogueInterpreter.Notify(Localization.GetTranslation(topic + "_t"), "speech_icon", "Topic");
    }
}
