/*
 * Carries the player along a HangingWire. An interaction starts a coroutine that disables player
 * movement, parents the player to Slider and moves the slider along the wire over SlideTime
 * seconds, then restores control.
 */
using UnityEngine;
using System.Collections;
using Quarirex;

[RequireComponent(typeof(HangingWire))]
public class ZipLine : MonoBehaviour 
{
	/// <summary>
	/// Static, so other code can tell a ride is in progress; it stays true until the final
	/// half-second settle ends.
	/// </summary>
	public static bool Ziplining = false;
	public float SlideTime = 7;
	public Transform Slider;
	public AudioSource ZipSound;

	HangingWire wire;
	float timer;
	Vector3 MountPosition = new Vector3 (0, -2.2f, 0);
	Transform oldParent;

	void Awake()
	{
		wire = GetComponent<HangingWire>();
	}

	void OnInteract()
	{
		StartCoroutine (Slide ());
	}

	IEnumerator Slide()
	{
		Ziplining = true;
		EsInput.PlayerMenusLock = true;
		timer = 0;
		Player.footstepManager.enabled = false;
		Player.charController.detectCollisions = false;
		Player.motor.enabled = false;
		InteractHandler.instance.enabled = false;
		Slider.localPosition = Vector3.zero;
		oldParent = Player.t.parent;
		Player.t.parent = Slider;
		AudioManager.Play ("ZipLineAttach", Player.position);

		ZipSound.volume = 0;
		ZipSound.Play ();

		bool playedDetachSound = false;
		while (timer < SlideTime) {
			if (timer < 0.5f) {
				Player.mouseLook.Settle ();
			}
			// Both curves take the fraction of SlideTime elapsed: eased drives the slider's
			// position on the wire, and the hump curve between 0 and 0.85 drives the zip sound
			// volume.
			float eased = Mathfx.Hermite (0, 1, (timer) / SlideTime);
			float easedHump = Mathfx.HumpHermite (0, 0.85f, ((timer) / SlideTime));
			ZipSound.volume = easedHump;
			Slider.position = wire.GetPointSlide (eased);
			// The player eases toward the hang point below the slider at 1.3 times frame time per
			// frame rather than snapping there.
			Player.t.localPosition = Vector3.Lerp (Player.t.localPosition, MountPosition, Time.deltaTime * 1.3f);
			timer += Time.deltaTime;

			// The detach sound plays once, at the wire's end point, when less than 3 seconds of
			// the slide remain.
			if (SlideTime - timer < 3 && !playedDetachSound) {
				AudioManager.Play ("ZipLineDetach", wire.GetPointSlide (1));
				playedDetachSound = true;
			}
			yield return null;
		}
		ZipSound.Stop ();
		Player.t.parent = oldParent;
		Player.footstepManager.enabled = true;
		Player.charController.detectCollisions = true;
		Player.motor.enabled = true;
		InteractHandler.instance.enabled = true;
		timer = 0;
		// Mouse look keeps settling for half a second after control returns; only then do menus
		// unlock and Ziplining clear.
		while (timer < 0.5f) {
			Player.mouseLook.Settle ();
			timer += Time.deltaTime;
			yield return null;
		}
		EsInput.PlayerMenusLock = false;
		Ziplining = false;
	}
}
