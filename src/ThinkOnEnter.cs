/*
 * When the player enters the trigger, shows the localized thought after Delay seconds, and only
 * while it has not yet been shown.
 */
using UnityEngine;

public class ThinkOnEnter : MonoBehaviour
{
	public string Think;
	public float Delay;

	bool thunk = false;

	void ThinkThought()
	{
		DialogueInterpreter.ThinkLocalized(Think);
		thunk = true;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" && !thunk && !IsInvoking("ThinkThought"))
			Invoke("ThinkThought", Delay);
	}
}
