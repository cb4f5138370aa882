/*
 * Abstract contract: register or unregister fishing areas, find the closest area within a radius,
 * and fetch rod data by item id.
 */
using UnityEngine;

public abstract class AFishingManager : MonoBehaviour
{
    public abstract bool Register(FishingArea area);
    public abstract bool Unregister(FishingArea area);
    public abstract FishingArea GetClosestArea(Vector3 position, float radius);
    public abstract bool GetRodData(string itemId, out FishingPoleData pole_data);
}
