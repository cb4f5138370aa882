/*
 * Floats a rigidbody on water by splitting its collider bounds into a grid of sample points and
 * pushing up at each point that dips below the surface. Start measures the collider with the
 * transform briefly cleared, builds the points, merges them down to voxelsLimit and splits the
 * Archimedes lift evenly among them. Each FixedUpdate finds water straight below, tests every
 * point against the water surface and applies lift plus damping there. While any point is
 * submerged it then adds flow forces and spawns ripples. The forces list is rebuilt each step and
 * read by OnDrawGizmos.
 */
using System.Collections.Generic;
using Quarirex;
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
	public float density = 500f;

	/// <summary>
	/// Points per bounds axis before welding, so 2 gives up to 8 sample points; it also divides
	/// voxelHalfHeight.
	/// </summary>
	public int slicesPerAxis = 2;

	public GameObject Ripple;

	public Vector3 RippleOffset = Vector3.zero;

	/// <summary>
	/// Upper bound on sample points once WeldPoints has merged the closest pairs.
	/// </summary>
	public int voxelsLimit = 16;

	public float FlowEffect = 1f;

	public bool isConcave;

	public bool FlowTowardPlayer;

	private Rigidbody _rigidBody;

	private Collider _collider;

	private MeshCollider _meshCollider;

	private Transform _transform;

	private const float DAMPFER = 0.06f;

	private const float WATER_DENSITY = 1000f;

	/// <summary>
	/// Half the height of one sample cell, taken from the smallest bounds axis so that cells stay
	/// cube-like; set in Start.
	/// </summary>
	private float voxelHalfHeight;

	/// <summary>
	/// Each point's share of the total upward force; dividing by the point count keeps total lift
	/// the same however many points there are.
	/// </summary>
	private Vector3 localArchimedesForce;

	private List<Vector3> voxels;

	private bool isMeshCollider;

	/// <summary>
	/// World point and applied force pairs from the last physics step, kept for gizmo drawing.
	/// </summary>
	private List<Vector3[]> forces;

	public LayerMask waterMask;

	public bool isSubmerged;

	private float minRippleDuration = 0.75f;

	private float rippleTimer;

	private Vector3 fxStartEuler = new Vector3(-90f, 0f, 0f);

	private GameObject rippleInstance;

	private void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
		_collider = GetComponent<Collider>();
		_meshCollider = GetComponent<MeshCollider>();
		_transform = transform;
	}

	public Collider NearbyWater
	{
		get
		{
			// Casting from 100 units above for 105 units finds water surfaces up to 5 units below
			// the object's origin, as well as any above it.
			Ray ray = new Ray(transform.position + Vector3.up * 100f, Vector3.down);
			RaycastHit hit;
			Collider col = null;

			if (Physics.Raycast(ray, out hit, 105f, waterMask))
			{
				col = hit.collider;
			}

			return col;
		}
	}

	private void Start()
	{
		forces = new List<Vector3[]>();
		// Rotation and position are cleared so that the world-space collider bounds line up with
		// the object's own axes; both are restored before the lift is worked out.
		Quaternion rotation = _transform.rotation;
		Vector3 position = _transform.position;
		_transform.rotation = Quaternion.identity;
		_transform.position = Vector3.zero;
		if (_collider == null)
		{
			_collider = gameObject.AddComponent<MeshCollider>();
			Debug.LogWarning(string.Format("[Buoyancy.cs] Object \"{0}\" had no collider. MeshCollider has been added.", name));
		}
		isMeshCollider = _meshCollider != null;
		Bounds bounds = _collider.bounds;
		// Smallest of the three bounds sizes; e.g. bounds 2×1×4 with slicesPerAxis 2 give 1 / (2 ×
		// 2) = 0.25.
		if (bounds.size.x < bounds.size.y)
		{
			voxelHalfHeight = bounds.size.x;
		}
		else
		{
			voxelHalfHeight = bounds.size.y;
		}
		if (bounds.size.z < voxelHalfHeight)
		{
			voxelHalfHeight = bounds.size.z;
		}
		voxelHalfHeight /= 2f * slicesPerAxis;
		if (_rigidBody == null)
		{
			_rigidBody = gameObject.AddComponent<Rigidbody>();
			Debug.LogWarning(string.Format("[Buoyancy.cs] Object \"{0}\" had no Rigidbody. Rigidbody has been added.", name));
		}
		_rigidBody.centerOfMass = new Vector3(0f, -bounds.extents.y * 0f, 0f) + _transform.InverseTransformPoint(bounds.center);
		voxels = SliceIntoVoxels(isMeshCollider && isConcave);
		_transform.rotation = rotation;
		_transform.position = position;
		// Volume comes from mass over the density field, not from the mesh; e.g. mass 500 at
		// density 500 gives volume 1 and lift 1000 × 9.81 = 9810, so 8 points get about 1226 each.
		float volume = _rigidBody.mass / density;
		WeldPoints(voxels, voxelsLimit);
		float lift = WATER_DENSITY * Mathf.Abs(Physics.gravity.y) * volume;
		localArchimedesForce = new Vector3(0f, lift, 0f) / voxels.Count;
	}

	/// <summary>
	/// Puts one point at the centre of each grid cell in the bounds and converts it to local space;
	/// the concave path keeps only points that pass PointIsInsideMeshCollider and falls back to the
	/// bounds centre if none pass.
	/// </summary>
	private List<Vector3> SliceIntoVoxels(bool concave)
	{
		List<Vector3> list = new List<Vector3>(slicesPerAxis * slicesPerAxis * slicesPerAxis);
		if (concave)
		{
			MeshCollider meshCollider = _meshCollider;
			bool convex = meshCollider.convex;
			// Convex is turned off for the inside test and put back afterwards.
			meshCollider.convex = false;
			Bounds bounds = _collider.bounds;
			for (int i = 0; i < slicesPerAxis; i++)
			{
				for (int j = 0; j < slicesPerAxis; j++)
				{
					for (int k = 0; k < slicesPerAxis; k++)
					{
						float x = bounds.min.x + bounds.size.x / slicesPerAxis * (0.5f + i);
						float y = bounds.min.y + bounds.size.y / slicesPerAxis * (0.5f + j);
						float z = bounds.min.z + bounds.size.z / slicesPerAxis * (0.5f + k);
						Vector3 point = _transform.InverseTransformPoint(new Vector3(x, y, z));
						if (PointIsInsideMeshCollider(meshCollider, point))
						{
							list.Add(point);
						}
					}
				}
			}
			if (list.Count == 0)
			{
				list.Add(_transform.InverseTransformPoint(bounds.center));
			}
			meshCollider.convex = convex;
		}
		else
		{
			Bounds bounds2 = _collider.bounds;
			for (int l = 0; l < slicesPerAxis; l++)
			{
				for (int m = 0; m < slicesPerAxis; m++)
				{
					for (int n = 0; n < slicesPerAxis; n++)
					{
						float x2 = bounds2.min.x + bounds2.size.x / slicesPerAxis * (0.5f + l);
						float y2 = bounds2.min.y + bounds2.size.y / slicesPerAxis * (0.5f + m);
						float z2 = bounds2.min.z + bounds2.size.z / slicesPerAxis * (0.5f + n);
						Vector3 item = _transform.InverseTransformPoint(new Vector3(x2, y2, z2));
						list.Add(item);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Casts from 1000 units above the point straight down against this collider alone and reports
	/// inside when that ray hits.
	/// </summary>
	private static bool PointIsInsideMeshCollider(Collider c, Vector3 p)
	{
		Vector3[] array = new Vector3[]
		{
			Vector3.down,
		};
		foreach (Vector3 direction in array)
		{
			RaycastHit raycastHit;
			if (!c.Raycast(new Ray(p - direction * 1000f, direction), out raycastHit, 1000f))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Checks every pair and returns the indices of the nearest one, with firstIndex always lower
	/// than secondIndex; with fewer than two points it returns 0 and 1.
	/// </summary>
	private static void FindClosestPoints(IList<Vector3> list, out int firstIndex, out int secondIndex)
	{
		float minDistance = float.MaxValue;
		float maxDistance = float.MinValue;
		firstIndex = 0;
		secondIndex = 1;
		for (int i = 0; i < list.Count - 1; i++)
		{
			for (int j = i + 1; j < list.Count; j++)
			{
				float distance = Vector3.Distance(list[i], list[j]);
				if (distance < minDistance)
				{
					minDistance = distance;
					firstIndex = i;
					secondIndex = j;
				}
				if (distance > maxDistance)
				{
					maxDistance = distance;
				}
			}
		}
	}

	/// <summary>
	/// Keeps replacing the nearest pair with their midpoint until no more than targetCount points
	/// remain; lists of two or fewer points, or a target under 2, are left as they are.
	/// </summary>
	private static void WeldPoints(IList<Vector3> list, int targetCount)
	{
		if (list.Count <= 2 || targetCount < 2)
		{
			return;
		}
		while (list.Count > targetCount)
		{
			int index;
			int index2;
			FindClosestPoints(list, out index, out index2);
			Vector3 item = (list[index] + list[index2]) * 0.5f;
			// The higher index is removed first so that the lower index still points at the same
			// element.
			list.RemoveAt(index2);
			list.RemoveAt(index);
			list.Add(item);
		}
	}

	/// <summary>
	/// Casts down against the given water collider only, starting 50 units above its transform; a
	/// miss reports -1000, so the point counts as dry unless it sits far below that.
	/// </summary>
	private float GetWaterLevel(float x, float z, Collider waterCol)
	{
		List<float> list = new List<float>();
		float castHeight = 50f;
		float originY = waterCol.transform.position.y + castHeight;
		Vector3 origin = new Vector3(x, originY, z);
		Ray ray = new Ray(origin, Vector3.down);
		RaycastHit raycastHit;
		if (waterCol.Raycast(ray, out raycastHit, Mathf.Infinity))
		{
			Debug.DrawLine(ray.origin, raycastHit.point);
			list.Add(raycastHit.point.y);
		}
		else
		{
			list.Add(-1000f);
		}
		if (list.Count > 1)
		{
			return Mathf.Max(list.ToArray());
		}
		return list[0];
	}

	private void Flow(Collider waterCol)
	{
		FlowDirectorContainer component = waterCol.GetComponent<FlowDirectorContainer>();
		FlowDirector closest;
		FlowDirector second;
		float t;
		// While the player is not mounted, a pull toward the player of 0.75 × mass is added before
		// any flow director is checked.
		if (FlowTowardPlayer && !EsInput.Mounted)
		{
			_rigidBody.AddForce((Player.position - transform.position).normalized * _rigidBody.mass * (0.75f));
		}
		if (component == null || component.dirs.Length == 0)
		{
			return;
		}
		closest = component.GetClosest(transform.position);
		second = component.GetSecond(transform.position, closest);
		float sqrMagnitude = (transform.position - closest.pos).sqrMagnitude;
		float sqrMagnitude2 = (transform.position - second.pos).sqrMagnitude;
		// Blend weight from squared distances: t is 0 on the closest director and 0.5 when both
		// are equally far; e.g. squared distances 1 and 3 give t = 0.25.
		t = sqrMagnitude / (sqrMagnitude + sqrMagnitude2);
		Vector3 dir = Vector3.Lerp(closest.dir, second.dir, t);
		float speed = Mathf.Lerp(closest.speed, second.speed, t);
		// The blended current is applied only when FlowTowardPlayer is set and the player is not
		// fishing.
		if (FlowTowardPlayer && !(Player.fishingComponent && Player.fishingComponent.IsFishing()))
		{
			_rigidBody.AddForce(dir * speed * FlowEffect * _rigidBody.mass);
		}
	}

	private void FixedUpdate()
	{
		Collider nearbyWater = NearbyWater;
		if (nearbyWater == null)
		{
			isSubmerged = false;
			return;
		}
		forces.Clear();
		foreach (Vector3 voxel in voxels)
		{
			Vector3 worldPoint = _transform.TransformPoint(voxel);
			float waterLevel = GetWaterLevel(worldPoint.x, worldPoint.z, nearbyWater);
			// A point counts once the bottom face of its cell is under the surface.
			if (worldPoint.y - voxelHalfHeight < waterLevel)
			{

				// Submerged fraction of the cell: 0.5 with the point at the surface, 1 at a
				// half-height below and 0 at a half-height above. The square root below boosts
				// shallow immersion, so 0.25 already yields half the lift.
				float submerged = (waterLevel - worldPoint.y) / (2f * voxelHalfHeight) + 0.5f;
				if (submerged > 1f)
				{
					submerged = 1f;
				}
				else if (submerged < 0f)
				{
					submerged = 0f;
				}
				Vector3 pointVelocity = _rigidBody.GetPointVelocity(worldPoint);
				// A damping force proportional to point velocity and mass, scaled by DAMPFER.
				Vector3 damping = -pointVelocity * DAMPFER * _rigidBody.mass;
				Vector3 force = damping + Mathf.Sqrt(submerged) * localArchimedesForce;
				_rigidBody.AddForceAtPosition(force, worldPoint);
				forces.Add(new Vector3[]
				{
					worldPoint,
					force
				});
			}
		}
		// OnBecameSubmerged fires only on the step that goes from no submerged points to some.
		if (!isSubmerged && forces.Count > 0)
		{
			SendMessage("OnBecameSubmerged", SendMessageOptions.DontRequireReceiver);
		}
		isSubmerged = (forces.Count > 0);
		if (isSubmerged)
		{
			Flow(nearbyWater);
			if (Ripple != null)
			{
				// Inside FixedUpdate, Time.deltaTime is the fixed step, so ripples come at most
				// every 0.75 s of physics time and only while the body moves or spins.
				rippleTimer += Time.deltaTime;
				if (rippleTimer > minRippleDuration && (_rigidBody.velocity.sqrMagnitude > 0.01f || _rigidBody.angularVelocity.sqrMagnitude > 0.01f))
				{
					SpawnRipple(nearbyWater);
				}
			}
		}
	}

	/// <summary>
	/// Places the ripple on the water surface under the object's origin, scales it by the object's
	/// x scale and restarts the ripple timer.
	/// </summary>
	private void SpawnRipple(Collider waterCol)
	{
		rippleInstance = Instantiate(Ripple);
		rippleInstance.transform.eulerAngles = fxStartEuler;
		Vector3 position = transform.position;
		position.y = GetWaterLevel(transform.position.x, transform.position.z, waterCol);
		rippleInstance.transform.position = position + RippleOffset;
		rippleInstance.transform.localScale = rippleInstance.transform.localScale * transform.lossyScale.x;
		rippleTimer = 0f;
	}

	private void OnDrawGizmos()
	{
		if (voxels == null || forces == null)
		{
			return;
		}
		Gizmos.color = Color.yellow;
		foreach (Vector3 voxel in voxels)
		{
			Gizmos.DrawCube(transform.TransformPoint(voxel), new Vector3(0.05f, 0.05f, 0.05f));
		}
		Gizmos.color = Color.cyan;
		foreach (Vector3[] array in forces)
		{
			Gizmos.DrawCube(array[0], new Vector3(0.05f, 0.05f, 0.05f));
			// Each force is divided by mass, so the line shows the acceleration it causes.
			Gizmos.DrawLine(array[0], array[0] + array[1] / _rigidBody.mass);
		}
	}
}
