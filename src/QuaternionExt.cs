/*
 * Rescales a quaternion to unit length by multiplying each of its four components by one over the
 * square root of their summed squares.
 */
using UnityEngine;

public static class QuaternionExt
{

    public static Quaternion Normalize( this Quaternion q ) {
        Quaternion nq;
        float sqrMag = q.x * q.x;
        sqrMag += q.y * q.y;
        sqrMag += q.z * q.z;
        sqrMag += q.w * q.w;
        float mag = 1.0f / Mathf.Sqrt( sqrMag );
        nq.x = q.x * mag;
        nq.y = q.y * mag;
        nq.z = q.z * mag;
        nq.w = q.w * mag;
        return nq;
    }

}
