/*
 * Interacting removes this survivor and raises a count shared by all instances; the fourth find
 * raises the found-survivors event.
 */
using UnityEngine;
using Quarirex;

public class Survivor : MonoBehaviour
{
	static int survivorCount = 0;

	void OnInteract()
	{
		AudioManager.Play("TinySplash", Player.position + Player.t.forward*15);
		survivorCount++;
		if(survivorCount == 4)
			EsEvents.InvokeEvent ("LeavingLyndow.FoundSurvivors");
		Destroy(gameObject);
		SurvivorUI.Refresh(survivorCount);
	}
}
