/*
 * Static math helpers for clamping values and angles, measuring rotation angles and flat
 * distances, and finding the nearest GameObject.
 */
using UnityEngine;

class PelmeTor
{
    public static float ClampOutDir(float f, float a, float b, out int dir)
    {
        // The bounds count as outside, so `f` equal to `a` reports -1.
        if (f <= a)
        {
            f = a;
            dir = -1;
        }
        else if (f >= b)
        {
            f = b;
            dir = 1;
        }
        else
        {
            dir = 0;
        }

        return f;
    }
    public static float AngleBetween(Quaternion a, Quaternion b)
    {
        float noseDot = Quaternion.Dot(a, b);
        // The dot product of two unit quaternions is the cosine of half the angle between them.
        // Taking the absolute value treats q and -q as the same rotation, and Min keeps Acos from
        // seeing rounding above 1. A dot of 0.7071 gives 45°, doubled to 90°.
        return Mathf.Acos(Mathf.Min(Mathf.Abs(noseDot), 1.0f)) * 2.0f * Mathf.Rad2Deg;
    }

    public static GameObject GetClosest(Vector3 pos, GameObject[] gos)
    {
        float closestDist = Mathf.Infinity;
        GameObject retVal = null;
        for (var i = 0; i < gos.Length; i++)
        {
            float newDist = (gos[i].transform.position - pos).sqrMagnitude;
            if (newDist < closestDist)
            {
                closestDist = newDist;
                retVal = gos[i];
            }
        }

        return retVal;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Only angles near 0 (below 90 or above 270) are shifted, together with the limits, into
        // the -180..180 range. For example, 350 with limits 330 and 30 becomes -10 within -30..30.
        if (angle < 90 || angle > 270)
        {
            if (angle > 180) angle -= 360;
            if (max > 180) max -= 360;
            if (min > 180) min -= 360;
        }
        angle = Mathf.Clamp(angle, min, max);
        return angle;
    }

    public static float FlatDistance(Vector3 a, Vector3 b)
    {
        // Y is zeroed so that only the horizontal distance counts.
        Vector3 flatA = new Vector3(a.x, 0, a.z);
        Vector3 flatB = new Vector3(b.x, 0, b.z);
        return Vector3.Distance(flatA, flatB);
    }
}
