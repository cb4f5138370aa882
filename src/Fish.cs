/*
 * Runtime side of a hooked fish: it holds the FishData asset and FishingArea it was created with,
 * tracks stamina, and once hooked to a FishingLine drains that stamina while the line is under
 * tension and refills it otherwise. Initialize must run before Update does anything, and Update
 * also needs the data, area and line all present, so an unhooked fish keeps its stamina unchanged.
 * While the fish is below the water surface and less than 5 units under it, Update spawns ripple
 * or splash effects on the surface, throttled per fish.
 */
using System;
using UnityEngine;

public class Fish : MonoBehaviour
{
    int layer_mask;
    FishData data;
    FishingArea area;
    FishingLine hooked_to_line;
    bool isInitialized = false;

    float last_time_ripple = 0.0f;
    float current_stamina = 0.0f;

    [Header("Collision")]
    public float sphere_size = 0.35f;
    public int max_collision_iterations = 5;
    public float skin_depth = 0.01f;

    public float GetCurrentStamina()
    {
        return current_stamina;
    }
    public void SetCurrentStamina(float new_value)
    {
        current_stamina = new_value;
    }
    public FishData GetData()
    {
        return data;
    }
    public FishingArea GetArea()
    {
        return area;
    }
    public FishingLine GetLine()
    {
        return hooked_to_line;
    }

    public float Speed
    {
        get { return data.speed; }
    }
    public float Strength
    {
        get { return data.strength; }
    }
    public float RotationSpeed
    {
        get { return data.rotation_speed; }
    }

    /// <summary>
    /// Starts stamina at the asset's maximum; FishData.CreateFish calls this right after adding the
    /// component.
    /// </summary>
    public void Initialize(FishData data, FishingArea area)
    {
        this.data = data;
        this.area = area;
        current_stamina = data.stamina;
        isInitialized = true;
    }

    public void HookFish(FishingPole pole)
    {
        if (!pole || !pole.GetLine())
            return;

        hooked_to_line = pole.GetLine();
        // Only after this does Update start changing stamina, since it returns early while no line
        // is set.
        hooked_to_line.end = gameObject;
    }

    private void Awake()
    {
        layer_mask = (1 << LayerMask.NameToLayer("Terrain"));
    }

    void Update()
    {
        if (!isInitialized)
            return;

        if (!data || !area || !hooked_to_line)
            return;

        float delta_time = Time.deltaTime;

        if (hooked_to_line.Tension > 0)
        {
            // Drain scales with tension and is clamped to 0..data.stamina; e.g. stamina_decrease
            // 0.05, tension 0.5 and a 0.02 s frame remove 0.0005.
            current_stamina = Mathf.Clamp(current_stamina - data.stamina_decrease * hooked_to_line.Tension * delta_time, 0, data.stamina);
        }
        else
        {
            current_stamina = Mathf.Clamp(current_stamina + data.stamina_regen * delta_time, 0, data.stamina);
        }

        // check height
        float water_level = area.GetWaterLevel();
        float distance = Mathf.Abs(water_level- transform.position.y);
        if (transform.position.y < water_level && distance < 5f)
        {
            Vector3 ripple_go_position = transform.position;
            ripple_go_position.y = water_level;

            SpawnRipple(ripple_go_position);
        }
    }

    public void SpawnRipple(Vector3 pos, bool splash = false)
    {
        if (!data)
            return;

        // With time_between_ripples 0.1, at most one effect spawns per 0.1 s, whichever caller
        // asks.
        if (Time.time - last_time_ripple < data.time_between_ripples)
            return;

        GameObject v = null;
        // The integer Range excludes 8, so its values 0..7 give a random splash one time in eight.
        bool randomSplash =  UnityEngine.Random.Range(0,8) == 2;
        if (splash || randomSplash)
        {
            
            v = Instantiate(data.Splash);
            AudioManager.Play("CritterWaterStep", pos);
        }
        else
        {
            v = Instantiate(data.Ripple);
        }
        v.transform.eulerAngles = fxStartEuler;
        v.transform.position = pos + data.RippleOffset;
        v.transform.localScale *= transform.lossyScale.x;
         last_time_ripple = Time.time;
    }

    Vector3 fxStartEuler = new Vector3(-90, 0, 0);

    private static Collider[] results = new Collider[1];
}
