/*
 * Moves the player to Location behind a fade. It fades to black over a second, switches the indoor
 * or outdoor audio if set, and waits two seconds. It then moves the player, turns them to the
 * target's yaw and fades back in. NotInteract leaves only the door-open message able to trigger
 * it.
 */
using System.Collections;
using UnityEngine;

public class TeleportOnInteract : MonoBehaviour
{
	public enum DESTSOUND {NoChange, Indoors, Outdoors}
	public bool NotInteract;
	public Transform Location;
	public DESTSOUND DestinationSound;

	void OnInteract ()
	{
		if(!NotInteract)
			StartCoroutine(Teleport());
	}

	void OnPlayerOpenDoor ()
	{
		StartCoroutine(Teleport());
	}

	IEnumerator Teleport ()
	{
		Quarirex.Player.hud.Fade(Color.clear, Color.black, 1f, true);
		if(DestinationSound == DESTSOUND.Indoors) AudioManager.EnterIndoors(); else if(DestinationSound == DESTSOUND.Outdoors) AudioManager.ExitIndoors();
		yield return new WaitForSeconds(2f);
		// Unused assets are unloaded while the screen is black, unless a scene load is in
		// progress.
		if(!EsSceneManager.isLoading)
			Resources.UnloadUnusedAssets();
		Quarirex.Player.position = Location.position;
		Quarirex.Player.mouseLook.SetFacing(15f, Location.eulerAngles.y, true);
		Quarirex.Player.hud.Fade(Color.black, Color.clear, 1f, true);
	}
}
