/*
 * Handles new-game name entry on the main menu. ConfirmName accepts a non-empty name only when
 * Return or the active device's Action1 was pressed in this frame. It then stores the name in
 * GameManager.SaveName, hides the field and loads a new game. Any other call refocuses the field
 * and moves the caret to the end one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tweener;
using Quarirex;
using InControl;

public class MainMenuContainer : MonoBehaviour
{
	[HideInInspector]
	public MultiPurposeButton[] Buttons;
    public GameObject MenuBox;
    public GameObject NameInputField;


	void Awake()
	{
		Buttons = GetComponentsInChildren<MultiPurposeButton>(); 
	}

    IEnumerator MoveTextEnd_NextFrame(InputField inputField)
    {
        // Yielding 0 resumes on the next frame, so the caret moves after the field's activation
        // has run.
        yield return 0;
        inputField.MoveTextEnd(false);
    }

    public void ConfirmName(InputField inputField)
    {
        if(string.IsNullOrEmpty(inputField.text))
        {
            inputField.ActivateInputField();
            StartCoroutine(MoveTextEnd_NextFrame(inputField));
            return; 
        }

        // Rejects calls made on a frame without either key, such as submits caused by focus loss.
        if(!Input.GetKeyDown(KeyCode.Return) && !InputManager.ActiveDevice.Action1.WasPressed)
        {
            inputField.ActivateInputField();
            StartCoroutine(MoveTextEnd_NextFrame(inputField));
            return; 
        }

        GameManager.SaveName = inputField.text;

        NameInputField.SetActive(false);

        SaveLoad.LoadNewGame();
    }
}
