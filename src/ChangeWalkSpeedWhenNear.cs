/*
 * Slows the player's walk while they are within Distance of this object.
 */
using Quarirex;
using UnityEngine;

public class ChangeWalkSpeedWhenNear : MonoBehaviour
{
	public float Distance;

	public float WalkSpeedMultiplier = 0.5f;


	private void Update()
	{
		float distance = Vector3.Distance(Player.position, base.transform.position);
		if (distance > Distance)
		{
			return;
		}
		// 1 at the edge, WalkSpeedMultiplier at the centre; halfway in with a multiplier of 0.5
		// gives 0.75.
		Player.motor.SpeedMultiplier = Mathf.Lerp(1f, WalkSpeedMultiplier, 1f - distance / Distance);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(base.transform.position, Distance);
	}
}
