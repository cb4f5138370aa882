/*
 * Reports the world position of the GameObject it is attached to.
 */
using UnityEngine;

public class FishingLinePosition : MonoBehaviour
{
	public Vector3 GetPosition()
	{
		return transform.position;
	}
}
