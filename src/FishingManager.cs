/*
 * Keeps the fishing rod table and the list of registered fishing areas. Awake copies the
 * serialized RodData list into a dictionary keyed by inventory name, which GetRodData queries.
 * Register and Unregister maintain the area list that GetClosestArea searches. An execution order
 * of -4 runs this Awake before scripts at the default order of 0, so the table is filled before
 * theirs run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quarirex;

[DefaultExecutionOrder(-4)]
public class FishingManager : AFishingManager
{
	[Serializable]
	public class RodData
	{
		public FishingPoleData data;
		
		public string inventoryNameID = string.Empty;
	}
	
	
	[SerializeField]
	List<RodData> fishingRodDataLookup = new List<RodData>();
	
    Dictionary<string, FishingPoleData> rod_data_lookup = new Dictionary<string, FishingPoleData>();

    private List<FishingArea> fishing_areas = new List<FishingArea>();



    private void Awake( )
    {
		rod_data_lookup.Clear();
		// Dictionary.Add throws on a repeated inventoryNameID, so each ID must appear only once in
		// fishingRodDataLookup.
		for(int i = 0; i < fishingRodDataLookup.Count; i++)
		{
			rod_data_lookup.Add(fishingRodDataLookup[i].inventoryNameID, fishingRodDataLookup[i].data);
		}
    }



    public override bool GetRodData(string itemId, out FishingPoleData pole_data)
    {
        // Returns false, with pole_data left null, when the ID has no entry.
        return rod_data_lookup.TryGetValue(itemId, out pole_data);
    }



    public override bool Register(FishingArea area)
    {
        if (area == null) { return false; }
        // Returns true only when the area is newly added; null and repeat registrations return
        // false.
        if (!fishing_areas.Contains(area))
        {
            fishing_areas.Add(area);
            return true;
        }
        return false;
    }



    public override bool Unregister(FishingArea area)
    {
        if (area == null) { return false; }
        return fishing_areas.Remove(area);
    }



    /// <summary>
    /// The radius test uses area pivots, but the ranking uses the nearest collider point, so a
    /// large area can win over one whose pivot is closer. Distances are measured from `position`.
    /// </summary>
    public override FishingArea GetClosestArea(Vector3 position, float radius)
    {
        // Pivot distances are compared squared to skip a square root: radius 5 gives 25, so a
        // pivot 4 units away (16) passes.
        float r2 = radius * radius;

        FishingArea closest_area = null;
        float closest_distance = float.MaxValue;
        for (int i = 0; i < fishing_areas.Count; i++)
        {
            // Skips entries whose object has been destroyed while still registered, using Unity's
            // null check.
            if (fishing_areas[i] == null) { continue; }

            float dist = Vector3.SqrMagnitude(fishing_areas[i].transform.position - position);
            if (dist > r2) { continue; }

            Vector3 closest_point = fishing_areas[i].GetCollider().ClosestPoint(position);
            float point_dist = Vector3.SqrMagnitude(closest_point - position);
            if (point_dist < closest_distance)
            {
                closest_area = fishing_areas[i];
                closest_distance = point_dist;
            }
        }

        // Null when no area pivot lies within the radius.
        return closest_area;
    }

    
}
