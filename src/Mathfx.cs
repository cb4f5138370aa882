/*
 * Interpolation curves used for easing: each takes a start, an end and a progress t from 0 to 1.
 * Hermite eases in and out, Sinerp eases out, Coserp eases in, EarlyLerp rises early and LateLerp
 * rises late. The hump curves go from the start to the peak at t = 0.5 and back to the start at 1.
 * The Perlin helpers give smooth noise vectors for camera sway and shake.
 */
using UnityEngine;

public static class Mathfx
{
    /// <summary>
    /// Smoothstep weight: 3t² - 2t³, with t clamped to 0..1. 0.25 gives 0.15625, 0.5 gives 0.5.
    /// </summary>
    static float HermiteWeight(float t)
    {
        t = Mathf.Clamp01(t);
        return t * t * (3f - 2f * t);
    }

    public static float Hermite(float start, float end, float t)
    {
        return Mathf.LerpUnclamped(start, end, HermiteWeight(t));
    }

    public static Vector3 Hermite(Vector3 start, Vector3 end, float t)
    {
        return Vector3.LerpUnclamped(start, end, HermiteWeight(t));
    }

    /// <summary>
    /// Quarter sine: fast at the start, slowing towards the end.
    /// </summary>
    public static float Sinerp(float start, float end, float t)
    {
        return Mathf.LerpUnclamped(start, end, Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
    }

    public static Color Sinerp(Color start, Color end, float t)
    {
        return Color.LerpUnclamped(start, end, Sinerp(0f, 1f, t));
    }

    /// <summary>
    /// Quarter cosine: slow at the start, speeding up towards the end.
    /// </summary>
    public static float Coserp(float start, float end, float t)
    {
        return Mathf.LerpUnclamped(start, end, 1f - Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
    }

    public static Color Coserp(Color start, Color end, float t)
    {
        return Color.LerpUnclamped(start, end, Coserp(0f, 1f, t));
    }

    /// <summary>
    /// Half sine arch: start at both ends, peak at t = 0.5. With start 0 and peak 1, t = 0.25
    /// gives about 0.71.
    /// </summary>
    public static float Hump(float start, float peak, float t)
    {
        return Mathf.LerpUnclamped(start, peak, Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI));
    }

    /// <summary>
    /// Hermite up over the first half and Hermite back down over the second half.
    /// </summary>
    public static float HumpHermite(float start, float peak, float t)
    {
        return Mathf.LerpUnclamped(start, peak, HumpHermiteWeight(t));
    }

    static float HumpHermiteWeight(float t)
    {
        t = Mathf.Clamp01(t);
        return HermiteWeight(t < 0.5f ? t * 2f : (1f - t) * 2f);
    }

    /// <summary>
    /// Share of the run spent rising, and again falling, in the plateau hump; the middle half holds
    /// the peak.
    /// </summary>
    const float PlateauEdge = 0.25f;

    static float HumpHermitePlateauWeight(float t)
    {
        t = Mathf.Clamp01(t);
        if (t < PlateauEdge)
        {
            return HermiteWeight(t / PlateauEdge);
        }
        if (t > 1f - PlateauEdge)
        {
            return HermiteWeight((1f - t) / PlateauEdge);
        }
        return 1f;
    }

    /// <summary>
    /// Hermite up over the first quarter, holds the peak, and Hermite back down over the last
    /// quarter.
    /// </summary>
    public static float HumpHermitePlateau(float start, float peak, float t)
    {
        return Mathf.LerpUnclamped(start, peak, HumpHermitePlateauWeight(t));
    }

    public static Color HumpHermitePlateau(Color start, Color peak, float t)
    {
        return Color.LerpUnclamped(start, peak, HumpHermitePlateauWeight(t));
    }

    /// <summary>
    /// Rises early: 1 - (1 - t)². Halfway through it has covered three quarters.
    /// </summary>
    public static float EarlyLerp(float start, float end, float t)
    {
        t = 1f - Mathf.Clamp01(t);
        return Mathf.LerpUnclamped(start, end, 1f - t * t);
    }

    /// <summary>
    /// Rises late: t². Halfway through it has covered one quarter.
    /// </summary>
    public static float LateLerp(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        return Mathf.LerpUnclamped(start, end, t * t);
    }

    /// <summary>
    /// Noise in -1..1 on each axis, read along the time line t. Each axis samples its own row of
    /// the noise plane so the axes move independently.
    /// </summary>
    static Vector3 PerlinVector(float t, float row)
    {
        return new Vector3(
            Mathf.PerlinNoise(t, row) * 2f - 1f,
            Mathf.PerlinNoise(t, row + 17.3f) * 2f - 1f,
            Mathf.PerlinNoise(t, row + 41.9f) * 2f - 1f);
    }

    /// <summary>
    /// Euler angles in degrees, -1..1 per axis, for a multiplier to scale.
    /// </summary>
    public static Vector3 PerlinEulerRot(float t)
    {
        return PerlinVector(t, 3.7f);
    }

    /// <summary>
    /// A position offset, -1..1 per axis, on rows apart from PerlinEulerRot's.
    /// </summary>
    public static Vector3 PerlinVectorPos(float t)
    {
        return PerlinVector(t, 71.1f);
    }
}
