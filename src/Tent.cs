/*
 * Records the last tent the player interacted with in a field shared by all tents.
 */
using UnityEngine;

public class Tent : MonoBehaviour
{
	public static GameObject LastTentInteractedWith = null;

	void OnInteract ()
	{
		LastTentInteractedWith = gameObject;
	}
}
