using UnityEngine;

/// <summary>
/// A box where nothing can be built: Construction refuses placements inside boxCol. The zone is
/// listed in Construction.NoBuildZones only while enabled.
/// </summary>
public class NoBuildZone : MonoBehaviour
{
	public BoxCollider boxCol;

	/// <summary>
	/// Falls back to the BoxCollider on this object when none is set in the inspector.
	/// </summary>
	private void OnEnable()
	{
		if (this.boxCol == null)
		{
			this.boxCol = base.GetComponent<BoxCollider>();
		}
		// A zone without a box covers nothing, so it is not listed.
		if (this.boxCol != null && !Construction.NoBuildZones.Contains(this))
		{
			Construction.NoBuildZones.Add(this);
		}
	}

	private void OnDisable()
	{
		Construction.NoBuildZones.Remove(this);
	}
}
