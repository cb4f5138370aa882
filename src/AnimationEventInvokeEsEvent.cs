/*
 * Lets an animation event fire the EsEvents event named by its string argument.
 */
using UnityEngine;

public class AnimationEventInvokeEsEvent : MonoBehaviour
{
	public void InvokeEsEvent(string eventId)
	{
		EsEvents.InvokeEvent(eventId);
	}
}
