/*
 * Moves a small animal over a NavMesh toward Destination and makes it flee when the player comes
 * within FrightDistance. Each Update first sets Frightened, which, unless Trapped, switches
 * Behaviour to Running and picks a waypoint away from the player. It then either idles on arrival
 * or calls WalkToward and AlignToGround. WalkToward maps Behaviour to agent speed and animator
 * state and spawns splashes, using the water state that AlignToGround records.
 */
using UnityEngine;

public class CritterMotor : MonoBehaviour 
{
	public enum BehaviourType
	{
		Sneaking,
		Walking,
		Trotting,
		Running
	}

	public Transform Destination;
	public BehaviourType Behaviour = BehaviourType.Walking;
	
    float speed;

	private MovementType m_Movement;
	public Transform[] Waypoints;

	bool m_Frightened;

	Animator anim;

	public enum MovementType
	{
		Idle,
		Sneak,
		Walk,
		Trot,
		Run
	}

	private float FrightDistance = 7;

	#region Movement Parameters

	private int movementHash = Animator.StringToHash ("Movement");

	#endregion

	public float NodeArrivalDist = 0.6f;
	/// <summary>
	/// 0.6 gives 0.36; arrival compares squared distances, so no square root is taken.
	/// </summary>
	public float sqrNodeArrivalDist { get { return NodeArrivalDist * NodeArrivalDist; } }

	MovementType Movement
	{
		get 
		{
			return m_Movement;
		}
		// Writes the animator parameter only when the value changes.
		set 
		{
			if(value == m_Movement)
			{
				return;
			}

			anim.SetInteger(movementHash, (int)value);
			m_Movement = value;
		}
	}

	bool Frightened
	{
		get 
		{
			return m_Frightened;
		}
		set 
		{
			// An unchanged false returns early, but true runs again every frame, so a frightened
			// critter re-picks its destination each frame.
			if(value == m_Frightened && !value)
			{
				return;
			}

			if(Trapped)
			{
				return;
			}

			if(value)
			{
				Behaviour = BehaviourType.Running;
				// The last waypoint in array order that lies more than 7 units from the player
				// wins; if none does, Destination stays as it was.
				foreach(Transform t in Waypoints)
				{
					if(Vector3.SqrMagnitude(t.position - Quarirex.Player.position) > FrightDistance * FrightDistance)
					{
						Destination = t;
					}
				}
			}
			else 
			{
				Behaviour = BehaviourType.Walking;
			}
			m_Frightened = value;
		}
	}

	public bool Trapped;

	UnityEngine.AI.NavMeshAgent agent;

	void Awake()
	{
		anim = GetComponentInChildren<Animator>();
		agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
	}

	// Update is called once per frame
	void Update () 
	{	
		Frightened = Vector3.SqrMagnitude(transform.position - Quarirex.Player.position) < FrightDistance * FrightDistance;
		if(Destination == null || Vector3.SqrMagnitude(transform.position - Destination.position) < sqrNodeArrivalDist)
		{
			// The idle path skips AlignToGround, so a stopped critter keeps its last position and
			// tilt.
			speed = 0;
			Movement = MovementType.Idle;
			return;
	    }

		WalkToward(Destination.position);
        AlignToGround();
    }

	public GameObject SplashPrefab;
	public LayerMask GroundCastMask;
	public LayerMask WaterCastMask;
	bool isInWater;
	Vector3 WaterSurfacePos = Vector3.zero;
	float isInWaterTimer;

    public void WalkToward (Vector3 dest)
	{
        agent.SetDestination(dest);

		if (Behaviour == BehaviourType.Sneaking)
		{
			speed = 0.2f;
			Movement = MovementType.Sneak;
		}
		else if(Behaviour == BehaviourType.Walking)
		{
			speed = 0.2f;
			Movement = MovementType.Walk;
		}
		else if(Behaviour == BehaviourType.Trotting)
		{
			speed = 0.5f;
			Movement = MovementType.Trot;
		}
		else if(Behaviour == BehaviourType.Running)
		{
			speed = 1f;
			if(Frightened)
			{
				speed = 1.6f;
			}
			Movement = MovementType.Run;
		}

		// Agent speed is four times speed; a frightened run is 1.6 × 4 = 6.4.
		agent.speed = speed * 4;

		if (isInWater)
		{
			isInWaterTimer += Time.deltaTime;
			// One splash every 0.8 / agent.speed seconds: walking at 0.8 splashes once a second,
			// the frightened run at 6.4 every 0.125 s. isInWater comes from the previous frame's
			// AlignToGround.
			if (isInWaterTimer > 0.8f * (1 / agent.speed))
			{
				isInWaterTimer = 0;
				AudioManager.Play("CritterWaterStep", transform.position);
				Instantiate(SplashPrefab, WaterSurfacePos, Quaternion.Euler(90, 0, 0), null);
			}
		}
	}

	private void AlignToGround()
    {
        RaycastHit hit;
        // Casts from 0.5 units above, down at most 5 units on ground layers, ignoring triggers,
        // and snaps the critter onto the hit point.
        if (Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit, 5, GroundCastMask, QueryTriggerInteraction.Ignore))
		{
			transform.position = hit.point;

			// Two cross products project the current forward onto the ground plane, so the critter
			// tilts with the slope and keeps its heading; Slerp at 2 × deltaTime smooths the turn.
			Vector3 xDir = Vector3.Cross(transform.forward, hit.normal);
			Vector3 trueForward = Vector3.Cross(hit.normal, xDir);
			Quaternion rot = Quaternion.LookRotation(trueForward, hit.normal);
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 2);
		}

        {
			Ray ray = new Ray(transform.position + Vector3.up, Vector3.down);
            // Water is detected with triggers included, casting from 1 unit above down 1.5 units.
            if (Physics.Raycast(ray, out hit, 1.5f, WaterCastMask, QueryTriggerInteraction.Collide))
            {
                isInWater = true;
				WaterSurfacePos = hit.point;
			}
			else
			{
				isInWater = false;
			}
		}
    }
}
