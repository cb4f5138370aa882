/*
 * Caches the child NpcMotors once in Awake. On each enable it waits 0.1 seconds, then toggles each
 * NPC's GameObject off and on and initializes it from its schedule.
 */
using UnityEngine;

public class InitializeChildNpcsOnEnable : MonoBehaviour
{
    NpcMotor[] childNpcs;

    void Awake()
    {
        childNpcs = GetComponentsInChildren<NpcMotor>();
    }

    void OnEnable()
    {
        Invoke("DelayedInit", 0.1f);
    }

    void DelayedInit()
    {
        foreach (var npc in childNpcs)
        {
            npc.gameObject.SetActive(false);
            npc.gameObject.SetActive(true);
            npc.InitializeFromSchedule();
        }
        
    }
}
