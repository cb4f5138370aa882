/*
 * Ramps a light's intensity from 0 to targetIntensity over lerpLength seconds after EaseOn.
 * Outside play mode, or in the first five frames, EaseOn does nothing.
 */
using UnityEngine;

public class LightEnableEaser : MonoBehaviour {

	Light m_Light;
	/// <summary>
	/// Starting at infinity keeps LateUpdate idle until EaseOn resets it to zero.
	/// </summary>
	float timeSinceEnable = Mathf.Infinity;
	public float targetIntensity = 2;
	float lerpLength = 10;

	Light myLight {
		get { 
			if (m_Light == null) {
				m_Light = GetComponent<Light>();
			}
			return m_Light;
		}
	}

	public void EaseOn () {
		if (!Application.isPlaying || Time.frameCount < 5) {
			return;
		}
			
		myLight.intensity = 0;
		timeSinceEnable = 0; 
		myLight.enabled = true;

	}

	void LateUpdate () {
		timeSinceEnable += Time.deltaTime;
		if (timeSinceEnable > lerpLength) {
			return;
		}
		Debug.Log("setting to " + timeSinceEnable/lerpLength);
		myLight.intensity = Mathf.Lerp(0f, targetIntensity, timeSinceEnable/lerpLength);

	}

}
