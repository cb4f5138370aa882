/*
 * Runs callbacks later on coroutines hosted by the one scene instance that Awake registers: at end
 * of frame, after a real-time delay, or after a delay in game time that stops while timeScale is
 * 0.
 */
using UnityEngine;
using System.Collections;
using System;


public class EsInvoke : MonoBehaviour {

	public delegate void Func();

	static EsInvoke instance;

	void Awake () {
		instance = this;
	}

	public static void NextFrame (Func func) {
		instance.StartCoroutine(instance.NextFrameCo(func));
	}

	public static void Invoke (Func func, float duration) {
		if (instance != null) {
			instance.StartCoroutine (instance.DelayedInvoke (func, duration));
		}
	}

	public static void ScaledInvoke (Func func, float duration) {
		instance.StartCoroutine (instance.ScaledDelayedInvoke (func, duration));
	}

	IEnumerator NextFrameCo (Func func) {
		yield return new WaitForEndOfFrame();
		func.Invoke();
	}
	/// <summary>
	/// Unscaled time keeps counting while paused, so a 2-second delay fires after two real seconds
	/// even with timeScale 0.
	/// </summary>
	IEnumerator DelayedInvoke (Func func, float duration) {
		float timer = 0;
		while (timer < duration) {
			timer += Time.unscaledDeltaTime;
			yield return null;
		}

		func.Invoke();
	}

	IEnumerator ScaledDelayedInvoke (Func func, float duration) {
		float timer = 0;
		while (timer < duration) {
			timer += Time.deltaTime;
			yield return null;
		}

		func.Invoke();
	}
}
