/*
 * Maps string ids to callbacks. AddEvent replaces any callback already stored under an id, and
 * InvokeEvent runs the stored callback or, for an id never added, only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EsEvents
{
    private static Dictionary<string, Action> Events = new Dictionary<string, Action>();

    public static void InvokeEvent(string id)
    {
        Action value;

        if (!Events.TryGetValue(id, out value))
        {
            Debug.Log("No event with id " + id);
            return;
        }
        
        value();
    }

    public static void AddEvent(string id, Action func)
    {
        if (Events.ContainsKey(id))
        {
            Events[id] = func;
        }
        else
        {
            Events.Add(id, func);
        }
    }
    
}
