/*
 * Tags a collider volume as river or ocean water; it has no logic of its own.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class WaterVolume : MonoBehaviour
{
	public enum WaterType {River, Ocean}
	public WaterType WATERTYPE;
}
