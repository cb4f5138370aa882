/*
 * Water spot that fishers use: on enable it registers with the game's fishing manager, finds a
 * SchoolController among its children and measures the water level, and on disable it unregisters.
 * Counting, attracting, adding and removing fish pass through to the school controller and fall
 * back to 0 or null without one. It also tracks which FishingComponents are fishing here and
 * raises start and stop delegates for them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FishingArea : MonoBehaviour
{
    public delegate void OnFishingDelegate(FishingComponent fisher);

    bool is_occupied = false;
    AFishingManager fishing_mgr = null;
    SchoolController school_controller = null;
    int water_mask;
    float water_level;

    public OnFishingDelegate DelegateStartFishing;
    public OnFishingDelegate DelegateStopFishing; 

    List<FishingComponent> occupied_by = new List<FishingComponent>();

    void OnEnable()
    {
        fishing_mgr = GameManager.instance.GetFishingManager();
        school_controller = GetComponentInChildren<SchoolController>();

        if (fishing_mgr != null)
        {
            fishing_mgr.Register(this);
        }

        water_mask = (1 << LayerMask.NameToLayer("Water"));

        // calc water level
        Vector3 origin = transform.position + Vector3.up * 10.0f;
        RaycastHit hit;
        if (Physics.Raycast(origin, Vector3.down, out hit, 20.0f, water_mask, QueryTriggerInteraction.Collide))
        {
            water_level = hit.point.y;
        }
    }

    void OnDisable()
    {
        if (fishing_mgr != null)
        {
            fishing_mgr.Unregister(this);
        }
    }

    public int FishInArea()
    {
        if (school_controller)
        {
            return school_controller._roamers.Count;
        }
        return 0;
    }

    public int AttractFish(string bait, Vector3 pos)
    {
        if(school_controller)
        {
            return school_controller.AttractFish(bait, pos);
        }
        return 0;
    }

    public SchoolChild AddFish(int child_prefab_index, Vector3 pos, Quaternion rotation, Vector3 scale)
    {
        if (school_controller)
        {
            return school_controller.AddFish(child_prefab_index, pos, rotation, scale);
        }
        return null;
    }
    public void RemoveFish(SchoolChild fish)
    {
        if(school_controller)
        {
            school_controller.RemoveFish(fish);
        }
    }

    public BoxCollider GetCollider()
    {
        return school_controller.GetArea();
    }

    public bool IsOccupied()
    {
        return is_occupied;
    }

    public float GetWaterLevel()
    {
        return water_level;
    }

    public void OnStartFishing(FishingComponent fisher)
    {
        if (!fisher)
            return;

        is_occupied = true;

        // A fisher is listed once, so repeated starts need no matching stops; the start delegate
        // still fires each time.
        if (occupied_by.Contains(fisher) == false)
            occupied_by.Add(fisher);

        if (DelegateStartFishing != null)
            DelegateStartFishing(fisher);
    }

    public void OnStopFishing(FishingComponent fisher)
    {
        if (!fisher)
            return;

        // The stop delegate fires only for a fisher that was listed.
        if(occupied_by.Remove(fisher))
        {
            if (DelegateStopFishing != null)
                DelegateStopFishing(fisher);
        }

        // The area stays occupied until the last fisher stops; e.g. two start and one stops, still
        // occupied.
        if (occupied_by.Count == 0)
        {
            is_occupied = false;
        }
    }

}
