/*
 * Designer asset describing one kind of fish: visuals, effect prefabs, AI state assets, movement
 * and stamina numbers, attraction rules and the timing ranges read by the fish states. CreateFish
 * turns it into a live fish by instantiating the visual prefab, attaching a Fish initialised with
 * this asset and the given area, and, when an initial AI state is set, adding an AIComponent that
 * starts from a copy of that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AttractionData
{
    public string attracted_to_bait = null;
    public float attraction_probability = 1.0f;
    public float attraction_radius = 10f;
}

[CreateAssetMenu(fileName = "FishData", menuName = "Fishing/FishData", order = 1)]
public class FishData : ScriptableObject
{
    public GameObject CatchUiPrefab;

    [Header("Visuals")]
    public GameObject fish_visual_prefab = null;

    [Header("Visuals")]
    public GameObject Ripple = null;
    public GameObject Splash = null;  

    [Header("Music")]
    public string music_on_reeling = null;
    
    [Header("AI States")]
    public AIState initial_ai_state = null;
    public AIState reel_state = null;
    public AIState caught_state = null;
    public AIState out_of_water_state = null;
    public AIState jump_state = null;
    public bool debug_ai = false;

    public string nameID = string.Empty;

    [Header("Fish Settings")]
    public float stamina = 1.0f;
    public float speed_min = 2.0f;
    public float speed = 2.0f;
    public float strength = 1.0f;
    public float rotation_speed = 2.0f;
    /// <summary>
    /// Per-second stamina loss per unit of line tension; stamina_regen is the per-second refill
    /// while tension is zero.
    /// </summary>
    public float stamina_decrease = 0.05f;
    public float stamina_regen = 0.05f;

    [Header("Attraction")]
    public List<AttractionData> attraction_list = new List<AttractionData>();
    public RandomUtility.RandomFloat attraction_speed = new RandomUtility.RandomFloat();
    public float max_attraction_time = 2.0f;

    [Header("Jump Settings")]
    public RandomUtility.RandomFloat random_jump_time = new RandomUtility.RandomFloat();
    public float jump_length = 1.0f;
    public float jump_height = 1.0f;
    public float jump_time = 0.5f;
    public float jump_post_time = 1.5f;
    public float jump_safty_radius = 1.5f;

    [Header("Position")]
	public LayerMask collision_layer = 0;
    public float random_location_radius = 5f;
    public RandomUtility.RandomFloat high_tension_time = new RandomUtility.RandomFloat();
    public RandomUtility.RandomFloat switch_target_time = new RandomUtility.RandomFloat();

    [Header("Gravity")]
    public float gravity = 9.82f;
    public Vector3 RippleOffset = Vector3.zero;
    public float time_between_ripples = 0.1f;

    public Fish CreateFish(FishingArea area)
    {
        GameObject fish_visual = GameObject.Instantiate(fish_visual_prefab);
        Fish fish = fish_visual.AddComponent<Fish>();
        fish.Initialize(this, area);

        if (initial_ai_state)
        {
            AIComponent ai = fish_visual.AddComponent<AIComponent>();
            // Instantiating a copy gives each fish its own state object, so per-state timers and
            // cached references are not shared through the asset.
            ai.PushState(Instantiate(initial_ai_state));
            ai.showDebugState = debug_ai;
        }
		return fish;
    }
}
