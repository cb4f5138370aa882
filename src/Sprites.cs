/*
 * Builds a name-to-sprite dictionary from the inspector array in Awake and serves it through a
 * static lookup on the instance set there. GetSprite logs an error and returns null for an unknown
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprites : MonoBehaviour
{
    public Sprite[] sprites;

    private static Sprites instance;
    
    private Dictionary<string, Sprite> spriteDictionary = new Dictionary<string, Sprite>();

    void Awake()
    {
        instance = this;
        foreach(var s in sprites)
        {
            // Dictionary.Add throws if two sprites share a name.
            spriteDictionary.Add(s.name, s);
        }
    }
    
    public static Sprite GetSprite(string name)
    {
        Sprite sprite;
        if(instance.spriteDictionary.TryGetValue(name, out sprite))
        {
            return sprite;
        }
        else
        {
            Debug.LogError("Couldn't find a sprite named " + name);
            return null;
        }
    }
}
