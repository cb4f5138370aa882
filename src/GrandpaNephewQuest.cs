/*
 * Registers one event that makes the "Nephew Deer" NPC queue the "saysrainstime" bark.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GrandpaNephewQuest : MonoBehaviour
{
    void Awake()
    {
        EsEvents.AddEvent("GrandpaNephewQuest" + ".NephewBark", new System.Action(NephewBark));
    }

    void NephewBark()
    {
        NpcMotor.GetNpc("Nephew Deer").canBark.SimpleAddBark("saysrainstime");
    }
}
