/*
 * Runs the credits screen: EngageName lights the engaged art of one name, turns it off on all
 * others and shows that name's description, while a coroutine started in Start closes the screen
 * on a close input.
 */
using System;
using System.Collections;
using InControl;
using TMPro;
using UnityEngine;

public class CreditsUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static EngageName reads it, so it works only after an instance has woken.
	/// </summary>
	private static CreditsUI instance;

	public Transform Names;

	public TextMeshProUGUI logsBody;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		this.logsBody.text = string.Empty;
		base.StartCoroutine(this.WaitForCloseInput());
	}

	public static void EngageName(CreditsNameButton nameButton)
	{
		CreditsNameButton[] componentsInChildren = instance.Names.GetComponentsInChildren<CreditsNameButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i] == nameButton)
			{
				componentsInChildren[i].EngagedArt.SetActive(true);
			}
			else
			{
				componentsInChildren[i].EngagedArt.SetActive(false);
			}
		}
		instance.logsBody.text = nameButton.Description;
	}

	private IEnumerator WaitForCloseInput()
	{
		// Input during the first 0.2 seconds is not checked.
		yield return new WaitForSeconds(0.2f);
		
		// Polls once per frame; J, Escape, the active device's Action2 or its command button ends
		// the wait.
		while (!Input.GetKeyDown(KeyCode.J) && !Input.GetKeyDown(KeyCode.Escape) && !InputManager.ActiveDevice.Action2.WasPressed && !InputManager.ActiveDevice.CommandWasPressed)
		{
			yield return null;
		}
		UnityEngine.Object.Destroy(base.gameObject);
		DialogueInterpreter.CloseModalWindow();
		yield break;
	}
}
