/*
 * Animates the camera's post-processing depth of field. Select stops any running focus coroutine
 * and starts one that blends aperture and focus distance over 0.7 s, or 0.05 s when instant. With
 * a target, it keeps tracking the target's distance every frame until the next Select. With null,
 * it blends the aperture to 16 and then turns depth of field off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DofSelect : MonoBehaviour {

	Camera cam;
	UnityEngine.PostProcessing.PostProcessingBehaviour postStack;

	/// <summary>
	/// Subtracted from the target distance during tracking.
	/// </summary>
	float headBoneToEyesDist = 0.16f;

	void Awake() {
		cam = GetComponent<Camera>();
		postStack = GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
	}

	public void Select(Transform focus, bool instant = false) {
		// Stops every coroutine on this component, ending any tracking loop.
		StopAllCoroutines();
		float duration = instant ? .05f : .7f;
		StartCoroutine(focusCo(focus, duration));
	}

	IEnumerator focusCo(Transform to, float duration) {

		float timer = 0;

		postStack.profile.depthOfField.enabled = true;
		// The settings struct is a copy, so each change is written back to the profile.
		var dofSettings = postStack.profile.depthOfField.settings;

		float fromAperture = dofSettings.aperture;
		float fromDist = dofSettings.focusDistance;
		// Inverse to distance: a target 2 units away gives 7 / 2 = 3.5.
		float toAperture = to == null ? 16 : 7 * (1/Vector3.Distance(to.position, cam.transform.position));
		
		while(timer < duration) {
			float t = timer/duration;

			dofSettings.aperture = Mathf.Lerp(fromAperture, toAperture, t);
			if(to != null) {
				var toDist = Vector3.Distance(to.position, cam.transform.position) - headBoneToEyesDist;
				dofSettings.focusDistance = Mathf.Lerp(fromDist, toDist, t);
			}

			postStack.profile.depthOfField.settings = dofSettings;

			timer += Time.deltaTime;
			yield return null;
		}

		// Never exits while a target is set; the code after it runs only for null.
		while(to != null) {
			dofSettings.aperture = toAperture;

			var dist = Vector3.Distance(to.position, cam.transform.position) - headBoneToEyesDist;
			dofSettings.focusDistance = dist;
			postStack.profile.depthOfField.settings = dofSettings;
			yield return null;
		}

		dofSettings.aperture = toAperture;
		if(to != null) {
			var toDist = Vector3.Distance(to.position, cam.transform.position);
			dofSettings.focusDistance = toDist;
		}

		postStack.profile.depthOfField.settings = dofSettings;

		if(to == null) {
			postStack.profile.depthOfField.enabled = false;
		}
	}
}
