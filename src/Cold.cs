/*
 * Tracks how cold the player is and kills them by freezing once it passes 1. Update raises
 * Coldness over FreezeDuration seconds, or lowers it at the same rate while any warming condition
 * holds. The Coldness setter drives the overlay, the breath effect and the shiver volume.
 * ColdDeath fades out and tweens Coldness back to zero, and FinishDeath, 5 seconds later, moves
 * the player to the nearest unlocked inn, autosaves and reloads that save.
 */
using System.Collections.Generic;
using Quarirex;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Cold : MonoBehaviour
{
	public ScreenOverlay FreezeOverlay;

	public AudioSource ShiverSource;

	public GameObject Breath;

	public Transform Inglenook;

	public Transform Cartographer;

	public Transform NavaInn;

	private float m_Coldness;

	public float FreezeDuration = 10f;

	public float FreezeEffectIntensity = 1.4f;

	public float ShiverVolume = 1f;

	private bool respawning;

	public static List<HeatSource> NearbyHeatSources = new List<HeatSource>();


	public float Coldness
	{
		get
		{
			return m_Coldness;
		}
		set
		{
			// Clamped at 0, and an unchanged value returns early so the effects aren't set again
			// every frame.
			value = Mathf.Max(value, 0f);
			if (value == m_Coldness)
			{
				return;
			}
			FreezeOverlay.enabled = (value > 0f);
			Breath.SetActive((value > 0f));
			FreezeOverlay.intensity = value * FreezeEffectIntensity;
			ShiverSource.volume = value * ShiverVolume;
			m_Coldness = value;
		}
	}

	private void Awake()
	{
		NearbyHeatSources = new List<HeatSource>();
	}

	private void Update()
	{
		// Coldness holds still during conversations and modal windows and while the screen is
		// faded.
		if (EsInput.ConvoMode || EsInput.ModalToggle || Player.hud.fader.color.a > 0.1f)
		{
			return;
		}
		// With FreezeDuration 10, going from 0 to 1 takes 10 seconds.
		float rate = Time.deltaTime / FreezeDuration;
		if (TimeCycler.DayTime.Between(0.2f, 0.8f) || AudioManager.isIndoors || Inventory.GetItem("Coat").amount > 0 || TeaController.ActiveTea == "MeadowspiceMead" || NearbyHeatSources.Count > 0)
		{
			rate = -rate;
		}
		Coldness += rate;
		if (Coldness > 1f && !respawning)
		{
			ColdDeath();
		}
	}

	private void ColdDeath()
	{
		// respawning stops Update from starting a second death before FinishDeath runs.
		respawning = true;
		Invoke("FinishDeath", 5f);
		DialogueInterpreter.ThinkLocalized("cold_death");
		Player.hud.Fade(Color.clear, Color.black, 4.9f);
		TweenManager.Tween("cold respawn", this, delegate (float f)
		{
			Coldness = f;
		}, Coldness, 0f, 7f);
		AudioManager.EnterIndoors();
	}

	private void FinishDeath()
	{
		Transform transform = FindRespawnLocation();
		Player.position = transform.position;
		Player.mouseLook.SetFacing(15f, transform.eulerAngles.y);
		Player.mouseLook.Settle();
		string path = SaveLoad.Autosave();
		SaveLoad.LoadFromDisk(path + ".BIN");
		Player.hud.Fade(Color.black, Color.clear, 1f);
		respawning = false;
	}

	private Transform FindRespawnLocation()
	{
		List<Transform> list = new List<Transform>();
		list.Add(Inglenook);
		if (Tokens.GetBool("been_to_inn_2"))
		{
			list.Add(Cartographer);
		}
		if (Tokens.GetBool("been_to_nava_inn"))
		{
			list.Add(NavaInn);
		}
		return Player.position.GetClosest(list);
	}
}
