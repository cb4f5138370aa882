/*
 * Extension methods on Unity colliders that test whether a point is inside a collider and pick
 * random points within one.
 */
using UnityEngine;

public static class ColliderExt
{
    public static bool ContainsPoint (this Collider area, Vector3 point)
    {
        // Collider.ClosestPoint returns the input point unchanged when it lies inside the
        // collider, so equality means the point is contained. Vector3 == in Unity compares
        // approximately.
        Vector3 pointInCollider = area.ClosestPoint(point);
        return pointInCollider == point;
    }

    /// <summary>
    /// Rejection sampling: it draws uniform points in the world-space bounding box until one falls
    /// inside the collider. The loop runs ceil(tries) times, for example 3 attempts when tries is
    /// 2.5. If every attempt misses, it returns the collider's transform position.
    /// </summary>
    public static Vector3 GetRandomPoint (this Collider area, float tries)
    {
        Bounds bounds = area.bounds;

        var halfSizeX = bounds.size.x/2f;
        var halfSizeY = bounds.size.y/2f;
        var halfSizeZ = bounds.size.z/2f;

        Vector3 point = Vector3.zero;
        bool found = false;
        for (int i =0; i < tries; i++)
        {
            float xPos = bounds.center.x + UnityEngine.Random.Range(-halfSizeX, halfSizeX);
            float yPos = bounds.center.y + UnityEngine.Random.Range(-halfSizeY, halfSizeY);
            float zPos = bounds.center.z + UnityEngine.Random.Range(-halfSizeZ, halfSizeZ);

            Vector3 testPoint = new Vector3(xPos, yPos, zPos);
            if (area.ContainsPoint(testPoint))
            {
                point = testPoint;
                found = true;
                break;
            }
        }
        if (!found)
        {
            point = area.transform.position;
        }

        return point;
    }

    /// <summary>
    /// Samples in the box's local space from center and size, then transforms the point to world
    /// space. This handles rotation and scale, and the result is always inside on the first draw.
    /// </summary>
    public static Vector3 GetRandomPoint (this BoxCollider area)
    {
        var halfSizeX = area.size.x/2f;
        var halfSizeY = area.size.y/2f;
        var halfSizeZ = area.size.z/2f;

        float xPos = area.center.x + UnityEngine.Random.Range(-halfSizeX, halfSizeX);
        float yPos = area.center.y + UnityEngine.Random.Range(-halfSizeY, halfSizeY);
        float zPos = area.center.z + UnityEngine.Random.Range(-halfSizeZ, halfSizeZ);

        Vector3 point = new Vector3(xPos, yPos, zPos);
        point = area.transform.TransformPoint(point);
        return point;
    }
}
