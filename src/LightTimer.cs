/*
 * Switches the light by TimeCycler.DayTime. With Overnight, it is on above OnAt or below OffAt, so
 * the defaults give on after 0.7 and off after 0.35. Otherwise it is on only strictly between OnAt
 * and OffAt.
 */
using UnityEngine;

public class LightTimer : MonoBehaviour {
	Light _light;
	float dayTime;
	public bool Overnight = true;
	public float OnAt = 0.7f;
	public float OffAt = 0.35f; 

	void Awake () {
		_light = GetComponent<Light>();
	}

	void Update () {
		dayTime = TimeCycler.DayTime;
		bool on = false;
		if (Overnight) {
			if (dayTime > OnAt || dayTime < OffAt) {
				on = true;
			}
		} else {
			if (dayTime > OnAt && dayTime < OffAt) {
				on = true;
			}
		}
		_light.enabled = on;
	}

}
