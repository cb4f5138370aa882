// Stand-in for the fish-school asset's SchoolChild with the game's bait additions (global namespace): a fish roaming its school's box; an attracted one swims to the bait and strikes the bobber there.
using UnityEngine;

public class SchoolChild : MonoBehaviour
{
    public FishData fishData;

    SchoolController _spawner;
    int childIndex;
    Vector3 waypoint;
    bool hasWaypoint;

    bool attracted, arrived, struck;
    Vector3 baitPosition;
    float attractSpeed, waitTime;
    FishingBobber bobber;

    const float BobberSearchRadius = 1.5f;

    internal bool IsAttracted { get { return attracted; } }

    public int GetChildIndex() { return childIndex; }

    public FishData GetFishData() { return fishData; }

    internal void Init(SchoolController spawner, int index)
    {
        _spawner = spawner;
        childIndex = index;
    }

    // Swims to the bait at the data's attraction speed, faster when needed to arrive within
    // max_attraction_time.
    internal void Attract(Vector3 position)
    {
        attracted = true;
        arrived = struck = false;
        bobber = null;
        waitTime = 0f;
        baitPosition = position;
        float dist = Vector3.Distance(transform.position, position);
        float speed = fishData != null ? fishData.attraction_speed.GetNewRandom() : 0f;
        float maxTime = fishData != null ? fishData.max_attraction_time : 0f;
        attractSpeed = Mathf.Max(speed, maxTime > 0f ? dist / maxTime : float.PositiveInfinity);
    }

    void Update()
    {
        if (fishData == null) return;
        float dt = Time.deltaTime;
        if (attracted)
        {
            if (!arrived)
            {
                arrived = SwimTo(baitPosition, attractSpeed * dt);
                return;
            }
            UpdateStrike(dt);
            return;
        }
        if (!hasWaypoint && _spawner != null) { waypoint = _spawner.RandomPointInArea(); hasWaypoint = true; }
        if (hasWaypoint && SwimTo(waypoint, fishData.speed_min * dt)) hasWaypoint = false;
    }

    // At the bait: strikes the bobber found there; waits up to max_attraction_time for one.
    void UpdateStrike(float dt)
    {
        if (struck)
        {
            if (bobber == null || bobber.GetStrikingFish() != this) StopAttraction();
            return;
        }
        if (bobber == null) bobber = FindBobber();
        if (bobber != null)
        {
            bobber.Strike(this);
            struck = bobber.GetStrikingFish() == this;
            if (struck) return;
        }
        waitTime += dt;
        if (waitTime > fishData.max_attraction_time) StopAttraction();
    }

    void StopAttraction()
    {
        attracted = arrived = struck = false;
        bobber = null;
        hasWaypoint = false;
    }

    FishingBobber FindBobber()
    {
        FishingBobber found = null;
        float best = BobberSearchRadius;
        foreach (FishingBobber b in FindObjectsOfType<FishingBobber>())
        {
            float d = Vector3.Distance(b.transform.position, baitPosition);
            if (d <= best) { best = d; found = b; }
        }
        return found;
    }

    bool SwimTo(Vector3 target, float step)
    {
        Vector3 pos = transform.position;
        Vector3 dir = target - pos;
        if (dir.sqrMagnitude > 0.000001f) transform.rotation = Quaternion.LookRotation(dir);
        transform.position = Vector3.MoveTowards(pos, target, step);
        return (transform.position - target).sqrMagnitude < 0.0001f;
    }
}
