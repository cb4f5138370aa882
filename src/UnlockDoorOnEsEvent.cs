/*
 * Unlocks the DoorBehaviour on this object when the named event is raised.
 */
using UnityEngine;

public class UnlockDoorOnEsEvent : MonoBehaviour
{
  public string EventId;

  void Start()
	{
		EsEvents.AddEvent(EventId, Unlock);
  }

	void Unlock()
	{
    GetComponent<DoorBehaviour>().Locked = false;
	}
}
