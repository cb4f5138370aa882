/*
 * Sets the linked door's Locked flag to Lock when a collider carrying Player enters the trigger.
 */
using UnityEngine;
using Quarirex;

public class LockDoorOnEnter : MonoBehaviour {

	public DoorBehaviour door;
	public bool Lock = true;

	private void OnTriggerEnter(Collider other) 
	{
		if (other.GetComponent<Player>() != null)
		{
			door.Locked = Lock;
		}
	}
}
