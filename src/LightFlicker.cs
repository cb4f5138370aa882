/*
 * Drives the light's intensity with one-dimensional Perlin noise, passed through Remap from 0..1
 * onto the starting intensity ± FlickerRange. The random offset makes separate lights sample
 * different stretches of noise.
 */
using UnityEngine;

[RequireComponent (typeof (Light))]
public class LightFlicker : MonoBehaviour {
	private float initialIntensity;
	private Light myLight;
	private float randomOffset;
	public float FlickerRange = .4f;
	public float FlickerSpeed = 1f;

	void Awake () {
		myLight = GetComponent<Light> ();
		initialIntensity = myLight.intensity;
		randomOffset = Random.Range (0.0f, 30.0f);
	}

	void Update () {
		var noise = Mathf.PerlinNoise (randomOffset + Time.timeSinceLevelLoad * FlickerSpeed, 0.0f);

		noise = noise.Remap(0, 1, initialIntensity - FlickerRange, initialIntensity + FlickerRange);


		myLight.intensity = noise;
	}
}
