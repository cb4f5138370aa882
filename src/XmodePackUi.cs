/*
 * In Xmode, shows the button prompt images, disables the three buttons' own components and routes
 * the pad's Action1, Action2 and Action3 presses to the A, B and X buttons.
 */
using UnityEngine;
using InControl;
using Quarirex;

public class XmodePackUi : MonoBehaviour 
{
	public MultiPurposeButton AButton;
	public MultiPurposeButton BButton;
	public MultiPurposeButton XButton;
	public GameObject[] ButtonImages;
	void Start () 
	{
		if (EsInput.Xmode == false)
		{
			return;
		}

		ButtonImages.SetAllActive (true);

		AButton.enabled = false;
		XButton.enabled = false;
		BButton.enabled = false;
	}
	
	void Update () 
	{
		if (EsInput.Xmode == false)
		{
			return;
		}

		// Because of the else-if chain, at most one button is used per frame, with A first.
		if (InputManager.ActiveDevice.Action1.WasPressed) 
		{
			AButton.Use ();	
		}
		else if (InputManager.ActiveDevice.Action2.WasPressed) 
		{
			BButton.Use ();	
		}
		else if (InputManager.ActiveDevice.Action3.WasPressed) 
		{
			XButton.Use ();	
		}
	}
}
