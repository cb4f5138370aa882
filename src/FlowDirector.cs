/*
 * Caches this object's position and its forward direction flattened onto the ground plane at
 * Awake, and draws that direction as a blue arrow scaled by speed.
 */
using UnityEngine;

public class FlowDirector : MonoBehaviour
{
	public float speed = 1;
	[System.NonSerialized]
	public Vector3 dir, pos;
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		var p = transform.rotation * Vector3.forward;
		p.y = 0;
		DrawArrow.ForGizmo(transform.position, p * speed, 0.5f, 20);
	}
	void Awake()
	{
		pos = transform.position;
		dir = transform.rotation * Vector3.forward;
		dir.y = 0;
	}
}
