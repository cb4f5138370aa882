/*
 * Registers a handler for the DrugQuest.OpenDoor event on Start.
 */
using UnityEngine;

public class DrugQuest : MonoBehaviour
{
    private void Start()
    {
        EsEvents.AddEvent("DrugQuest.OpenDoor", OpenDoor);
    }

    void OpenDoor() {
    }
}
