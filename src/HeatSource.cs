/*
 * Registers itself in Cold.NearbyHeatSources while the player is closer than Distance and removes
 * itself when the player leaves or the component is disabled; the gizmo shows the range.
 */
using UnityEngine;

public class HeatSource : MonoBehaviour
{
	public float Distance = 4f;

	private bool m_isNear;

	private bool isNear
	{
		get
		{
			return this.m_isNear;
		}
		set
		{
			// The list is only touched when the flag flips, not each frame; OnDisable clears the
			// flag so re-enabling can add it again.
			if (value == this.m_isNear)
			{
				return;
			}
			if (value)
			{
				Cold.NearbyHeatSources.Add(this);
			}
			else if (Cold.NearbyHeatSources.Contains(this))
			{
				Cold.NearbyHeatSources.Remove(this);
			}
			this.m_isNear = value;
		}
	}

	private void Update()
	{
		this.isNear = (Vector3.Distance(Quarirex.Player.position, base.transform.position) < this.Distance);
	}

	private void OnDisable()
	{
		if (Cold.NearbyHeatSources.Contains(this))
		{
			Cold.NearbyHeatSources.Remove(this);
		}
		this.m_isNear = false;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(base.transform.position, this.Distance);
	}
}
