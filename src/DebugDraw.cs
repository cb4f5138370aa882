/*
 * Debug line helpers: a marker is three crossing lines, one along each axis, size long and
 * centred on the position, shown for duration seconds.
 */
using UnityEngine;

public static class DebugDraw
{
    public static void DrawMarker(Vector3 position, float size, Color color, float duration, bool depthTest = true)
    {
        float half = size * 0.5f;
        Debug.DrawLine(position - Vector3.right * half, position + Vector3.right * half, color, duration, depthTest);
        Debug.DrawLine(position - Vector3.up * half, position + Vector3.up * half, color, duration, depthTest);
        Debug.DrawLine(position - Vector3.forward * half, position + Vector3.forward * half, color, duration, depthTest);
    }
}
