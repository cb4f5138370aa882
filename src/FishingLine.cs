/*
 * Simulates a stretchy line between the start and end objects. FixedUpdate derives tension from
 * how far the endpoints sit past the rest length and pulls the end back toward the start. Update
 * drains or regains durability depending on input and tension. The values are pushed into a
 * visuals instance that is created in Start and destroyed with this component.
 */
using UnityEngine;

[DefaultExecutionOrder(900)]
public class FishingLine : MonoBehaviour
{
	[Header("Settings")]
	public GameObject start;
	public GameObject end;
	public FishingLineVisuals line_visual_prefab;
	FishingLineVisuals line_visual;
	[SerializeField]
	float length = 20f;
	float durability, durability_max;
	float gravity;
	float tension;
	Vector3 line_dir = Vector3.zero;
	public float flex = 1.2f; //line max stretch = length * flex -> //make forced lenght on start as slight slack, this will look like weight on line

	float max_length = 20f;

	[Header("Rendering")]
	public bool display_line = true;

	public void SetDurability(float value) { durability = value; }
	public float GetDurability() { return durability; }

	public void SetMaxDurability(float value) { durability_max = value; }
	public float GetMaxDurability() { return durability_max; }

	public float Length
	{
		get { return length; }
		// Clamps to 0–max_length, so a reel-in that overshoots stops at zero.
		set { length = Mathf.Clamp(value, 0f, max_length); }
	}

	public float MaxLength
	{
		get { return max_length; }
		set
		{
			max_length = value;
			// Re-assigning through the property re-clamps the current length to the new maximum.
			Length = length;
		}
	}

	public float Tension { get { return tension; } }
	public Vector3 GetLineDir() { return line_dir; }

	void Start()
	{
		if (line_visual_prefab)
		{
			line_visual = Instantiate<FishingLineVisuals>(line_visual_prefab);
			UpdateVisuals();
		}
	}

	void OnDestroy()
	{
		if (line_visual)
		{
			Destroy(line_visual.gameObject);
			line_visual = null;
		}
	}

	void Update()
	{
		float delta_time = Time.deltaTime;

		if (Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed)
		{
			// Holding the action input at tension above 0.25 drains 0.2 durability per second;
			// otherwise it regains 0.35 per second, clamped to 0–durability_max.
			if (Tension > 0.25f)
			{
				durability = Mathf.Clamp(durability - 0.2f * delta_time, 0f, durability_max);
			}
			else
			{
				durability = Mathf.Clamp(durability + 0.35f * delta_time, 0f, durability_max);
			}
		}
		else
		{
			durability = Mathf.Clamp(durability + 0.35f * delta_time, 0f, durability_max);
		}
	}

	void FixedUpdate()
	{
		float delta_time = Time.fixedDeltaTime;
		
		if (!start || !end)
		{
			tension = 0f;
			return;
		}

		//find dir and distance to end
		var end_to_start = (end.transform.position - start.transform.position);
		line_dir = end_to_start.normalized;
		var dist = end_to_start.magnitude;

		//A = start, B = end
		float line_back_force_thresh = length * flex - length;
		// Tension is 0 at length and 1 at length*flex; with a length of zero any distance is full tension.
		tension = length > 0f ? Mathf.Clamp01((dist - length) / line_back_force_thresh) : (dist > length ? 1f : 0f);

		if (dist > length)
		{
			//pull end closer to start as elastic'ly as possible
			float delta = dist - length;
			// Moves the end back by a fraction of the overshoot: with length 10, flex 1.2 and dist
			// 11, the end is pulled about 0.083 toward the start this step.
			float elasticity_factor = length > 0f ? 1f / (length * flex) * delta : delta;
			var line_backtrack_force = end_to_start.normalized * elasticity_factor;
			end.transform.position -= line_backtrack_force;
		}

		UpdateVisuals();
	}

	public float Gravity
	{
		get { return gravity; }
		set
		{
			gravity = value;

			if (line_visual)
			{
				line_visual.gravity = value;
			}
		}
	}

	void UpdateVisuals()
	{
		if (line_visual)
		{
			line_visual.enabled = display_line;

			// The drawn line is shortened by up to 5 units as tension rises, which pulls the
			// rendered curve tight.
			line_visual.length = Mathf.Clamp(length - tension * 5f, 0f, length);
			line_visual.tension = tension;
			line_visual.start = start;
			line_visual.end = end;
			line_visual.gravity = gravity;
			line_visual.boyancy = gravity + 1f;
			line_visual.durability = Mathf.Clamp01(durability / durability_max);
		}
	}
}
