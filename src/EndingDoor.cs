/*
 * On interaction, offers the player a localized choice to leave or stay. Leaving locks input,
 * fades to black over 4.5 seconds and loads the "Main" scene at 5 seconds, after the fade has
 * ended. Staying closes the DoorBehaviour on this same object.
 */
using System;
using System.Collections.Generic;
using Quarirex;
using UnityEngine;

public class EndingDoor : MonoBehaviour
{
    private void OnInteract()
    {
        List<string> options = new List<string>();
        List<Action> actions = new List<Action>();
        
        options.Add(Localization.GetTranslation("leavetut"));
        options.Add(Localization.GetTranslation("stay"));

        actions.Add(() => EsInvoke.Invoke(Leave, 0.1f));
        actions.Add(Stay);
        
        DialogueInterpreter.instance.genericCoiceList.Open(options.ToArray(), actions.ToArray(), true, false);
    }

    private void Leave()
    {
        EsInput.PlayerLock = true;
        Player.hud.Fade(Color.clear, Color.black, 4.5f, true);
        EsInvoke.Invoke(() => UnityEngine.SceneManagement.SceneManager.LoadScene("Main"), 5f);
    }

    private void Stay()
    {
        GetComponent<DoorBehaviour>().TryCloseDoor();
    }
}
