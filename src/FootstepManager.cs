/*
 * Plays surface-dependent footstep and landing sounds for the player and spawns particle prefabs
 * at the ground. Awake builds a lookup from physic material to footstep settings. GetFootstep
 * casts a ray down, picks the matching entry or DefaultFootstep, and stores the hit point in
 * groundPos. Update times steps from Player.motor.Speed, and outside code calls PlayLandingSound.
 * Both paths share latestStep and groundPos, so particles spawn at the ground point found by the
 * most recent raycast.
 */
using Quarirex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FootstepManager : MonoBehaviour
{
	private void Awake()
	{
		// Dictionary.Add throws on a repeated or null key, so each entry needs its own non-null
		// Material.
		foreach (FootstepManager.FootstepType footstepType in this.Footsteps)
		{
			this.footstepDictionary.Add(footstepType.Material, footstepType);
		}
	}

	private FootstepManager.FootstepType GetFootstep()
	{
		Ray ray = new Ray(base.transform.position, Vector3.down);
		RaycastHit hit;
		PhysicMaterial physicMaterial = null;
		// When the ray misses, groundPos stays at this object's position, so particles spawn there.
		this.groundPos = base.transform.position;
		// The ray reaches only 2 units and only the layers in CastMask.
		if (Physics.Raycast(ray, out hit, 2f, this.CastMask))
		{
			physicMaterial = hit.collider.sharedMaterial;
			this.groundPos = hit.point;
		}
		// A miss, or ground with no shared material, falls back to the default entry.
		if (physicMaterial == null)
		{
			return this.DefaultFootstep;
		}
		FootstepManager.FootstepType result;
		if (this.footstepDictionary.TryGetValue(physicMaterial, out result))
		{
			return result;
		}
		return this.DefaultFootstep;
	}

	private void PlayFootstepSound(FootstepManager.FootstepType step)
	{
		// The timer resets even when step is null, so the step cadence keeps running.
		this._timeSinceLastPlay = 0f;
		if (step != null)
		{
			AudioManager.Play(step.StepSound);
		}
	}

	public void PlayLandingSound()
	{
		this.latestStep = this.GetFootstep();
		this.PlayLandingSound(this.latestStep);
	}

	private void PlayLandingSound(FootstepManager.FootstepType step)
	{
		if (step != null)
		{
			AudioManager.Play(step.LandingSound);
			this.SpawnParticle(step.LandParticle, ref this.groundPos, false);
		}
	}

	private void SpawnParticle(GameObject particle, ref Vector3 pos, bool predictiveVel = false)
	{
		if (particle == null)
		{
			return;
		}
		Vector3 spawnPos = pos;
		if (predictiveVel)
		{
			// This offsets the spawn by 0.35 s of movement. For example, at 4 m/s forward the
			// effect appears 1.4 m ahead, where the player is about to be.
			spawnPos += Player.charController.velocity * 0.35f;
		}
		this._timeSinceLastParticle = 0f;
		GameObject effect = UnityEngine.Object.Instantiate<GameObject>(particle);
		effect.transform.eulerAngles = this.fxStartEuler;
		effect.transform.position = spawnPos + Vector3.up * 0.1f;
	}

	private void Update()
	{
		// While the game is paused, the timers freeze and nothing plays.
		if (Time.timeScale == 0f)
		{
			return;
		}
		this._timeSinceLastPlay += Time.deltaTime;
		this._timeSinceLastParticle += Time.deltaTime;
		// Below 0.1 the step intervals would become very long, and at zero they would divide by
		// zero.
		if (Player.motor.Speed < 0.1f)
		{
			return;
		}
		// The interval shrinks as speed grows: at speed 2 it is 1.4 / 2 = 0.7 s, and at speed 7 it
		// is 0.2 s.
		if (this._timeSinceLastPlay > this.stepSpeed / Player.motor.Speed)
		{
			this.latestStep = this.GetFootstep();
			this.PlayFootstepSound(this.latestStep);
		}
		// Particles keep their own 1.1 / speed timer and reuse the surface from the last sound
		// step.
		if (this._timeSinceLastParticle > this.particleSpeed / Player.motor.Speed && this.latestStep != null)
		{
			this.SpawnParticle(this.latestStep.StepParticle, ref this.groundPos, true);
		}
	}

	public LayerMask CastMask;

	public FootstepManager.FootstepType DefaultFootstep;

	public FootstepManager.FootstepType[] Footsteps;

	private Dictionary<PhysicMaterial, FootstepManager.FootstepType> footstepDictionary = new Dictionary<PhysicMaterial, FootstepManager.FootstepType>();

	private float _timeSinceLastPlay;

	private float _timeSinceLastParticle;

	private float stepSpeed = 1.4f;

	private float particleSpeed = 1.1f;

	private FootstepManager.FootstepType latestStep;

	private Vector3 groundPos = Vector3.zero;

	private Vector3 fxStartEuler = new Vector3(-90f, 0f, 0f);

	[Serializable]
	public class FootstepType
	{
		public PhysicMaterial Material;

		public string StepSound;

		public string LandingSound;

		public GameObject StepParticle;

		public GameObject LandParticle;
	}
}
