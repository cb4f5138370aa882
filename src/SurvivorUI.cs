/*
 * Refresh gives the first survivorCount icons a near-white opaque colour and clears their
 * material; icons past that count are left as they are.
 */
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class SurvivorUI : MonoBehaviour
{
    public Image[] SurvivorIcons;

    static SurvivorUI instance;

    void Awake()
    {
        instance = this;
    }

    public static void Refresh(int survivorCount)
    {
        for(int i = 0; i < survivorCount; i++)
        {
            instance.SurvivorIcons[i].color = new Color(0.9f, 0.9f, 0.9f, 1);
            instance.SurvivorIcons[i].material = null;
        }
    }
}
