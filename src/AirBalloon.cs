/*
 * Moves the player into and out of a balloon ride. ArmForPlayer shows the interaction point and
 * lets OnInteract call Mount, which parents the player to MountPoint, disables the motor,
 * footsteps, collisions and interaction, and lowers look sensitivity; Update then eases the player
 * onto the mount point each frame. Dismount or OnLandOrTakeoff starts DismountCo, which eases the
 * player to DismountPoint, unparents them and restores every setting Mount changed. For ten
 * seconds after mounting, both dismount paths do nothing.
 */
using System.Collections;
using UnityEngine;

public class AirBalloon : MonoBehaviour
{
	public Animator anim;

	public GameObject InteractivePoint;

	public Transform MountPoint;

	public Transform DismountPoint;

	private bool mounted;

	private bool justMounted;

	private bool armed;

	public void ArmForPlayer()
	{
		InteractivePoint.SetActive(value: true);
		armed = true;
	}

	private void OnInteract()
	{
		if (armed)
		{
			Mount();
		}
	}

	public void Mount()
	{
		mounted = true;
		justMounted = true;
		EsInput.InvLock = true;
		Quarirex.Player.footstepManager.enabled = false;
		Quarirex.Player.charController.detectCollisions = false;
		Quarirex.Player.motor.enabled = false;
		InteractHandler.instance.enabled = false;
		TimeCycler.OnlyUpdateWhileHeadTurns = false;
		Quarirex.Player.t.parent = MountPoint;
		Quarirex.Player.mouseLook.Settle();
		AudioManager.Play("ZipLineAttach", Quarirex.Player.position);
		InteractivePoint.SetActive(value: false);
		anim.SetTrigger("Joy");
		// Smoothing is multiplied by 4 here and by 0.25 on dismount, so it returns to its
		// start value. Sensitivity is halved, then doubled.
		Quarirex.Player.mouseLook.smoothing *= 4f;
		Quarirex.Player.mouseLook.xSensitivity *= 0.5f;
		Quarirex.Player.mouseLook.ySensitivity *= 0.5f;
		EsInput.Mounted = true;
		// Clears justMounted after 10 seconds; until then any landing, takeoff or dismount call is
		// dropped.
		Invoke("HoldJustMounted", 10f);
	}

	private void HoldJustMounted()
	{
		justMounted = false;
	}

	private IEnumerator DismountCo()
	{
		mounted = false;
		armed = false;
		Quarirex.Player.t.parent = DismountPoint;
		Quarirex.Player.mouseLook.Settle();
		// Each frame covers Time.deltaTime * 1.3 of the remaining distance, about 2% at 60 fps, so
		// the approach slows near the end; the loop ends once within 0.1 units.
		while (Vector3.Distance(Quarirex.Player.t.localPosition, Vector3.zero) > 0.1f)
		{
			Quarirex.Player.t.localPosition = Vector3.Lerp(Quarirex.Player.t.localPosition, Vector3.zero, Time.deltaTime * 1.3f);
			yield return null;
		}
		Quarirex.Player.t.parent = null;
		Quarirex.Player.mouseLook.Settle();
		Quarirex.Player.footstepManager.enabled = true;
		Quarirex.Player.charController.detectCollisions = true;
		Quarirex.Player.motor.enabled = true;
		InteractHandler.instance.enabled = true;
		TimeCycler.OnlyUpdateWhileHeadTurns = true;
		Quarirex.Player.mouseLook.smoothing *= 0.25f;
		Quarirex.Player.mouseLook.xSensitivity *= 2f;
		Quarirex.Player.mouseLook.ySensitivity *= 2f;
		EsEvents.InvokeEvent("PilotQuest.LandWithPlayer");
		EsInput.Mounted = false;
		EsInput.InvLock = false;
	}

	public void OnLandOrTakeoff()
	{
		if (!justMounted)
		{
			StartCoroutine(DismountCo());
		}
	}

	public void Dismount()
	{
		if (!justMounted)
		{
			EsInput.InvLock = false;
			// Unlike OnLandOrTakeoff, this clears the inventory lock at once instead of waiting
			// for the coroutine to finish.
			StartCoroutine(DismountCo());
		}
	}

	private void Update()
	{
		if (mounted)
		{
			// Same easing as DismountCo, pulling the player toward MountPoint's origin for as long
			// as mounted is true.
			Quarirex.Player.t.localPosition = Vector3.Lerp(Quarirex.Player.t.localPosition, Vector3.zero, Time.deltaTime * 1.3f);
		}
	}
}
