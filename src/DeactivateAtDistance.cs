/*
 * Each frame, compares the player's distance from transform.position + Origin with Radius. Beyond
 * that range it turns off the direct children, or only the renderers when RenderersOnly is set,
 * and within range it turns them back on.
 */
using System.Collections.Generic;
using UnityEngine;

using Quarirex;

public class DeactivateAtDistance : MonoBehaviour 
{

	public bool RenderersOnly;
	public Vector3 Origin = Vector3.zero;
	public float Radius = 10f;

	Renderer[] renderers;
	List<GameObject> children = new List<GameObject>();
	/// <summary>
	/// Starts true, so the children are assumed active; it limits switching to transitions.
	/// </summary>
	bool activated = true;

	// Use this for initialization
	void Start () 
	{
		// Captures only the direct children that exist at Start.
		foreach(Transform t in transform) {
			children.Add(t.gameObject);
		}

		// GetComponentsInChildren includes a renderer on this object itself.
		renderers = GetComponentsInChildren<Renderer>();
	}

	void DeactivateChildren() 
	{
		if(!activated) {
			return;
		}
		if(RenderersOnly) {
			for(int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled = false;
			}
		} else {
			foreach(var child in children) {
				child.SetActive(false);
			}
		}

		activated = false;
	}

	void ActivateChildren() {
		if(activated) {
			return;
		}

		if(RenderersOnly) {
			for(int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled = true;
			}
		} else {
			foreach(var child in children) {
				child.SetActive(true);
			}
		}

		activated = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Vector3.Distance(transform.position + Origin, Player.position) > Radius) {
			DeactivateChildren();
		} else {
			ActivateChildren();
		}
	}

	void OnDrawGizmosSelected() {
		Color col = Color.red;
		col.a = .6f;
		Gizmos.color = col;
		Gizmos.DrawSphere(transform.position + Origin, Radius);
	}
}
