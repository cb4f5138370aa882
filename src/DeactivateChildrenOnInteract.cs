/*
 * On interaction, hides every direct child and reactivates them after DelayReactivateTimer
 * seconds.
 */
using UnityEngine;

public class DeactivateChildrenOnInteract : MonoBehaviour 
{

	public float DelayReactivateTimer;

	void OnInteract() 
	{
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}

		Invoke("DelayedReactivate", DelayReactivateTimer);
	}

	void DelayedReactivate() 
	{
		foreach(Transform child in transform) {
			child.gameObject.SetActive(true);
		}
	}
}
