/*
 * Records each clue's object name once on interaction, then has MysteryQuest recheck student
 * arrival.
 */
using System.Linq;

using UnityEngine;


public class MysteryClue : MonoBehaviour
{
    void OnInteract()
    {
        if (!MysteryQuest.FoundClues.Contains(gameObject.name))
        {
            MysteryQuest.FoundClues.Add(gameObject.name);
        }
        MysteryQuest.CheckStudentArrive();
    }
}
