/*
 * Checks once every ten frames and hides all child renderers when every local-space cull point is
 * blocked from the camera by OcclusionMask geometry.
 */
using UnityEngine;
using UnityEngine.Rendering;

using Quarirex;

public class CullWhenOccluded : MonoBehaviour 
{

	public LayerMask OcclusionMask;
	public Vector3[] CullPoints = new Vector3[] { Vector3.up * 3 };
	const int updateInterval = 10;
	int startFrame;
	bool m_culled = false;
	Renderer[] childRenderers;

	bool culled
	{
		get { return m_culled; }
		// Toggles renderers only when the value changes.
		set
		{
			if(m_culled == value) {
				return;
			}
			for(int i = 0; i < childRenderers.Length; i++) {
				childRenderers[i].enabled = !value;
			}

			m_culled = value;
		}
	}

	void Awake () 
	{
		// Staggers checks by sibling index. For example, index 13 gives 3, so checks run on frames
		// 7, 17, 27 and so on.
		startFrame = transform.GetSiblingIndex() % updateInterval;
		childRenderers = GetComponentsInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if((Time.frameCount + startFrame) % updateInterval != 0) {
			return;
		}
		for(int i = 0; i < CullPoints.Length; i++) {
			// A single clear line of sight is enough to show the object, so the loop stops there.
			if(!Physics.Linecast(transform.TransformPoint(CullPoints[i]), Player.camTrans.position, OcclusionMask)) {
				culled = false;
				return;
			}
		}

		culled = true;
	}


	void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.red;

		for(int i = 0; i < CullPoints.Length; i++) {
			Gizmos.DrawSphere(transform.TransformPoint(CullPoints[i]), .1f);
		}
	}
}
