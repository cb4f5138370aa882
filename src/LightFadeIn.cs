/*
 * Each time the component is enabled, a coroutine raises the light's intensity linearly from 0
 * toward Intensity over Duration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightFadeIn : MonoBehaviour {
	public float Intensity = 1;
	public float Duration = 2f;
	
	void OnEnable () {
		StartCoroutine(lerpLight()); 
	}

	IEnumerator lerpLight () {
		float timer = 0;
		Light light = GetComponent<Light>();
		

		while (timer < Duration) {
			light.intensity = Mathf.Lerp(0, Intensity, timer / Duration); 
			timer += Time.deltaTime;
			yield return null;
		}
	}

}
