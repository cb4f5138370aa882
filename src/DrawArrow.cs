/*
 * Draws an arrow with Gizmos (from OnDrawGizmos): a line from pos along direction with two head
 * lines bent back from its tip by arrowHeadAngle degrees, arrowHeadLength long, in the current
 * Gizmos colour.
 */
using UnityEngine;

public static class DrawArrow
{
    public static void ForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
    {
        if (direction == Vector3.zero)
        {
            return;
        }

        Vector3 tip = pos + direction;
        Gizmos.DrawLine(pos, tip);

        Quaternion look = Quaternion.LookRotation(direction);
        Vector3 right = look * Quaternion.Euler(0f, 180f + arrowHeadAngle, 0f) * Vector3.forward;
        Vector3 left = look * Quaternion.Euler(0f, 180f - arrowHeadAngle, 0f) * Vector3.forward;
        Gizmos.DrawLine(tip, tip + right * arrowHeadLength);
        Gizmos.DrawLine(tip, tip + left * arrowHeadLength);
    }
}
