/*
 * Every tenth frame, tests whether the camera lies inside any of the box colliders and hides or
 * shows the listed mesh renderers. It hides them while the camera is inside when CullWhenInside is
 * set, and while it is outside otherwise.
 */
using UnityEngine;

using Quarirex;

public class CullTrigger : MonoBehaviour 
{

	public bool CullWhenInside;
	public bool GetChildRenderersOnAwake = false;
	public MeshRenderer[] Renderers;
	[HideInInspector]
	public Vector3[] cullPoints;
	/// <summary>
	/// Makes Cull and Uncull act only on transitions.
	/// </summary>
	bool culled = false;
	public bool GetChildBoxColsOnAwake = true;
	public BoxCollider[] boxCols;
	int boxColCount;

	bool isWithin = false;

	Color gizmoCol = new Color(.5f, .3f, .7f, .7f);


	// Use this for initialization
	void Awake()
	{
		if(GetChildRenderersOnAwake) {
			Renderers = GetComponentsInChildren<MeshRenderer>();
		}

		if(GetChildBoxColsOnAwake) {
			boxCols = GetComponentsInChildren<BoxCollider>();
		}

		// The count is cached once; boxCols must be assigned in the inspector when
		// GetChildBoxColsOnAwake is off.
		boxColCount = boxCols.Length;
	}

	// Update is called once per frame
	void Update() 
	{
		if(Time.frameCount % 10 != 0) {
			return;
		}
		isWithin = false;
		for(int i = 0; i < boxColCount; i++) {
			if(boxCols[i].IsPointInBox(Player.camTrans.position)) {
				isWithin = true;
			}
		}

		if(CullWhenInside) {
			if(isWithin) {
				Cull();
			} else {
				Uncull();
			}
		} else {
			if(isWithin) {
				Uncull();
			} else {
				Cull();
			}
		}
	}

	void Cull()
	{
		if (!culled)
		{
			for (int i = 0; i < Renderers.Length; i++)
			{
				Renderers [i].enabled = false;
			}
			culled = true;
		}
	}

	void Uncull()
	{
		if (culled)
		{
			for (int i = 0; i < Renderers.Length; i++)
			{
				Renderers [i].enabled = true;
			}
			culled = false;
		}
	}

	/// <summary>
	/// Restores the renderers, so disabling this component never leaves them hidden.
	/// </summary>
	void OnDisable()
	{
		Uncull ();
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = gizmoCol;
		// cullPoints are only drawn here, as spheres of radius 1.
		for (int i = 0; i < cullPoints.Length; i++)
		{
			Gizmos.DrawSphere (cullPoints [i], 1);
		}
	}


}
