/*
 * Holds tint settings and draws Radius as a yellow wire sphere when selected.
 */
using UnityEngine;

public class LightProbeTinter : MonoBehaviour {

	public Color Color;
	public float Radius;
	public float Brightness = 1;

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, Radius);
	}
}
