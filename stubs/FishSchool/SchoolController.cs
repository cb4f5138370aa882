// Stand-in for the fish-school asset's SchoolController with the game's bait additions (global namespace): holds the school's fish and sends one that likes a bait to it.
using System.Collections.Generic;
using UnityEngine;

public class SchoolController : MonoBehaviour
{
    // Fish prefabs; a fish's child index is its prefab's index here.
    public SchoolChild[] _childPrefab = new SchoolChild[0];
    // Fish spawned inside the area at Start.
    public int _childAmount;
    public List<SchoolChild> _roamers = new List<SchoolChild>();

    void Start()
    {
        for (int i = 0; i < _childAmount && _childPrefab.Length > 0; i++)
        {
            int index = Random.Range(0, _childPrefab.Length);
            if (_childPrefab[index] == null) continue;
            AddFish(index, RandomPointInArea(), Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), _childPrefab[index].transform.localScale);
        }
    }

    public BoxCollider GetArea()
    {
        return GetComponent<BoxCollider>();
    }

    internal Vector3 RandomPointInArea()
    {
        BoxCollider area = GetArea();
        if (area == null) return transform.position;
        Bounds b = area.bounds;
        return new Vector3(Random.Range(b.min.x, b.max.x), Random.Range(b.min.y, b.max.y), Random.Range(b.min.z, b.max.z));
    }

    public SchoolChild AddFish(int index, Vector3 pos, Quaternion rot, Vector3 scale)
    {
        SchoolChild fish = Instantiate(_childPrefab[index]);
        fish.transform.parent = transform;
        fish.transform.position = pos;
        fish.transform.rotation = rot;
        Vector3 ps = transform.lossyScale;
        fish.transform.localScale = new Vector3(ps.x != 0f ? scale.x / ps.x : scale.x, ps.y != 0f ? scale.y / ps.y : scale.y, ps.z != 0f ? scale.z / ps.z : scale.z);
        fish.Init(this, index);
        _roamers.Add(fish);
        return fish;
    }

    public void RemoveFish(SchoolChild fish)
    {
        _roamers.Remove(fish);
        if (fish != null) Destroy(fish.gameObject);
    }

    // Picks the nearest fish whose FishData lists the bait, within that entry's radius and passing its
    // probability, and sends it to the position. Returns the number of fish attracted (0 or 1).
    public int AttractFish(string bait, Vector3 position)
    {
        SchoolChild best = null;
        float bestDist = float.MaxValue;
        foreach (SchoolChild fish in _roamers)
        {
            if (fish == null || fish.IsAttracted) continue;
            FishData data = fish.GetFishData();
            if (data == null || data.attraction_list == null) continue;
            float dist = Vector3.Distance(fish.transform.position, position);
            foreach (AttractionData a in data.attraction_list)
            {
                if (a == null || a.attracted_to_bait != bait || dist > a.attraction_radius) continue;
                if (a.attraction_probability <= 0f || Random.value > a.attraction_probability) continue;
                if (dist < bestDist) { best = fish; bestDist = dist; }
                break;
            }
        }
        if (best == null) return 0;
        best.Attract(position);
        return 1;
    }
}
