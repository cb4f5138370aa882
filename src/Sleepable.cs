/*
 * Opens the game manager's sleep UI as a custom dialogue window on interaction.
 */
using Quarirex;
using UnityEngine;
using IxviVel;

public class Sleepable : MonoBehaviour {

    void OnInteract()
    {
        DialogueInterpreter.OpenCustomWindow(GameManager.instance.SleepUi);
    }
}
