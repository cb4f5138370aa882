using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs after FishingLine (900) so it draws the already-constrained end.
/// </summary>
[DefaultExecutionOrder(1000)]
public class FishingLineVisuals : MonoBehaviour
{
	[Header("Settings")]
	//per frame
	public GameObject start;
	public GameObject end;
	public int num_segments = 10; //number of interpolated points
	List<Vector3> points = new List<Vector3>();
	public float length = 10f;
	public float gravity = 1f;
	public int iterations = 5;
	public float boyancy = 2f;
	public float percentage_start_tighten_line = 0.7f;
	public float tension;
	public float durability;

	private void OnValidate()
	{
		// At least one segment and iteration avoid a division by zero and an empty simulation.
		num_segments = Mathf.Clamp(num_segments, 1, 100);
		iterations = Mathf.Clamp(iterations, 1, 100);
	}

	//collision
    [Header("Collision")]
	public float radius = 0.1f;
	public float skin_depth = 0.01f;

	//visuals
	[Header("Rendering")]
	public Material lineMaterial;
	public float width = 0.02f;
	private LineRenderer line_renderer;
	Material material_inst;
	int num_points;
	float length_per_segment;
	bool isInitalized;

	private void Start()
	{
		//instantiate lineRenderer
		line_renderer = gameObject.AddComponent<LineRenderer>();

		material_inst = lineMaterial ? Instantiate<Material>(lineMaterial) : null;
		line_renderer.material = material_inst;

		// N segments need N+1 points; start and end must be assigned before Start.
		num_points = num_segments + 1;

		//lerp initial points from start pos to end pos
		for (int i = 0; i < num_points; i++)
		{
			Vector3 p = Vector3.Lerp(start.transform.position, end.transform.position, (1f / num_segments) * i);
			points.Add(p);
		}

		isInitalized = true;
	}

	static RaycastHit hit_info;

	private void LateUpdate()
	{
		//check null
		if (!isInitalized)
			return;

		//check delta time
		float delta_time = Time.deltaTime;
		if (delta_time == 0)
			return;

		//check start/end
		if (!start || !end)
			return;

		//set line width
		line_renderer.widthMultiplier = width;

		//pass through edits per frame as variables by branch
		length_per_segment = length / num_segments;

		//percentage of length the line starts applying adjustments to line position
		float percentage_start_tingthen_length = Mathf.Clamp01(percentage_start_tighten_line) * length;
		float dist = end ? (end.transform.position - start.transform.position).magnitude : 0;
		// 1 while the ends are closer than the tighten fraction, falling to 0 at full length,
		// which weakens gravity and buoyancy as the line pulls tight. Example length 10, 0.7: dist
		// 8.5 gives 0.5.
		float elasticity = end ? Mathf.Clamp01(1f - ((dist - percentage_start_tingthen_length) / (length - percentage_start_tingthen_length))) : 1;
		//apply physics
		for (int i = 0; i < iterations; i++)
		{
			//Verlet integration - line is updated seperate of framerate/deltatime so step the line through as
			// we would normally update each frame
			//i.e. if framerate is 30fps but fixedDeltaTime is 50fps untouched visuals for line would be 30fps thus jilter
			//instead visually we can step through the physics to increase quality of line steps by separting visuals from framerate

			ApplyGravity(points, gravity, elasticity, delta_time / iterations);

			//keep line start and end on points
			points[0] = start.transform.position;
			points[points.Count - 1] = end.transform.position;

			// Endpoints are pinned before and after so constraint and collision can never move
			// them off start and end.
			ConstrainSegments(points, length_per_segment, delta_time / iterations);

			Collision(points, radius, skin_depth, boyancy, elasticity, delta_time / iterations);

			points[0] = start.transform.position;
			points[points.Count - 1] = end.transform.position;
		}

		//apply to material
		if (material_inst)
			material_inst.SetFloat("_LineTension", Mathf.Clamp01(1f - durability));

		//update line visuals
		line_renderer.positionCount = points.Count;
		line_renderer.SetPositions(points.ToArray());
	}
		
	static void ApplyGravity(List<Vector3> points, float gravity, float str, float delta_time)
	{
		for (int i = 0; i < points.Count; i++)
		{
			//gravity
			points[i] += Vector3.down * (delta_time * gravity) * str;
		}
	}
		
	static void ConstrainSegments(List<Vector3> points, float length_per_segment, float delta_time)
	{
		int num_points = points.Count;
		//adhere to length
		for (int i = 1; i < num_points; i++) //start from 1 to skip first vert
		{
			var segment = (points[i] - points[i - 1]);
			var dir = segment;
			var dist = dir.magnitude;
			dir = dir.normalized;
			if (dist > length_per_segment)
			{

				//split the delta
				float length_over = dist - length_per_segment;
				// Each over-long segment is shortened by moving both points half the excess; one
				// pass so a long chain settles over several iterations.
				Vector3 length_vect = dir * length_over * 0.5f;
				points[i] -= length_vect;
				points[i - 1] += length_vect;
			}
		}
	}

	static void Collision(List<Vector3> points, float radius, float skin_depth, float boyancy, float str, float delta_time)
	{
		int water_mask = 1 << LayerMask.NameToLayer("Water");
		int terrain_mask = 1 << LayerMask.NameToLayer("Terrain");

		Vector3 water_flow = Vector3.zero;

		//skip start/end points, add terrain height for water surface
		for (int i = 1; i < points.Count - 1; i++)
		{
			bool do_terrain_method = true;

			// Casting from 20 above over 40 covers points down to 20 below the surface.
			if (Physics.SphereCast(points[i] + Vector3.up * 20f, radius, Vector3.down, out hit_info, 40f, water_mask, QueryTriggerInteraction.Ignore))
			{
				//check water
				var delta = hit_info.point - points[i];
				var above = Vector3.Dot(Vector3.up, delta);
				// Water surface at or above the point lifts it, at most up to the surface, and
				// skips terrain for that point.
				if (above >= 0) //cast from under up to "bounce" off water surface
				{
					points[i] += Vector3.ClampMagnitude(Vector3.up * boyancy * str * delta_time, delta.magnitude);
					do_terrain_method = false;
					if (GetWaterFlow(hit_info.collider, points[i], ref water_flow))
					{
						points[i] += water_flow * str * 0.25f * delta_time;
					}
				}
			}

			if (do_terrain_method && Physics.SphereCast(points[i] + Vector3.up * 20f, radius, Vector3.down, out hit_info, 40f, terrain_mask, QueryTriggerInteraction.Ignore))
			{
				//easier terrain method
				var delta = hit_info.point - points[i];
				var dist = delta.magnitude; //higher raycast
				var above = Vector3.Dot(Vector3.up, delta); //are we raycasting upwards or downards

				// Within radius of the terrain, the point is pushed out to radius plus skin depth.
				if (dist <= radius) //if we hit terrain
				{
					//cast hit is above radius indicating we are colliding with terrain
					//above delta is colliding with the verticies
					float pen_depth = radius + skin_depth - dist;
					points[i] -= delta.normalized * pen_depth;
				}
				else if (above > 0) //if raycast is above and we didn't hit - cast downwards to find y height readiness
				{
					//nothing found in lower cast [meaning we are underground]
					if (Physics.Raycast(points[i] + Vector3.up * 20f, Vector3.down, out hit_info, 40f, terrain_mask, QueryTriggerInteraction.Ignore))
					{
						//move to top of radius
						delta = points[i] - hit_info.point;
						dist = delta.magnitude;

						//move up point up the distance to surface + radius - max skin 
						float move_dist = dist + radius + skin_depth;
						// A terrain hit above the point means it is underground; it is lifted the
						// full gap plus radius and skin.
						points[i] += Vector3.up * move_dist;
					}
				}
			}
		}
	}

	static bool GetWaterFlow(Collider waterCol, Vector3 position, ref Vector3 flow_vector)
	{
		var container = waterCol.GetComponent<FlowDirectorContainer>();
		// Water without flow directors adds no drift.
		if (container == null || container.dirs.Length == 0)
			return false;

		FlowDirector closest_director = container.GetClosest(position);
		FlowDirector second_closest = container.GetSecond(position, closest_director);

		float closest_dist = (position - closest_director.pos).sqrMagnitude;
		float second_dist = (position - second_closest.pos).sqrMagnitude;

		// Weight is the nearer director's share of squared distance, so near the closest director
		// the weight is about 0 and its direction dominates.
		float product = closest_dist / (closest_dist + second_dist);
		Vector3 blended_dir = Vector3.Lerp(closest_director.dir, second_closest.dir, product);
		float blended_speed = Mathf.Lerp(closest_director.speed, second_closest.speed, product);
		flow_vector = blended_dir * blended_speed;

		return true;
	}

	static Collider[] results = new Collider[1];
}
