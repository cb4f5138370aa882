/*
 * Extension method that computes per-vertex tangents from a mesh's positions, UVs and normals and
 * writes them to mesh.tangents. Each triangle's UV-space s and t directions are summed onto its
 * three vertices. Each summed s direction is then made perpendicular to the vertex normal, and the
 * handedness is stored in w.
 */
using UnityEngine;

public static class TangentSolver
{
    public static void CalculateTangents(this Mesh mesh)
    {
        int triangleCount = mesh.triangles.Length;
        int vertexCount = mesh.vertices.Length;

        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        Vector4[] tangents = new Vector4[vertexCount];

        // The triangle array holds three vertex indices per triangle, so the loop steps by three.
        for(long i = 0; i<triangleCount; i+=3)
        {
            long i1 = mesh.triangles[i + 0];
            long i2 = mesh.triangles[i + 1];
            long i3 = mesh.triangles[i + 2];

            Vector3 v1 = mesh.vertices[i1];
            Vector3 v2 = mesh.vertices[i2];
            Vector3 v3 = mesh.vertices[i3];

            Vector2 w1 = mesh.uv[i1];
            Vector2 w2 = mesh.uv[i2];
            Vector2 w3 = mesh.uv[i3];

            float x1 = v2.x - v1.x;
            float x2 = v3.x - v1.x;
            float y1 = v2.y - v1.y;
            float y2 = v3.y - v1.y;
            float z1 = v2.z - v1.z;
            float z2 = v3.z - v1.z;

            float s1 = w2.x - w1.x;
            float s2 = w3.x - w1.x;
            float t1 = w2.y - w1.y;
            float t2 = w3.y - w1.y;

            // r is the determinant of the triangle's UV edges; when the UVs are degenerate it is
            // zero, and that triangle adds zero vectors instead of dividing by zero.
            float r = s1 * t2 - s2 * t1;

            if(r == 0)
                r = 0;
            else
                r = 1.0f / r;

            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }

        for(long i = 0; i<vertexCount; i++)
        {
            Vector3 n = mesh.normals[i];
            Vector3 t = tan1[i];

            // Removes the normal's component from the summed tangent before normalizing; a vertex
            // whose sum is zero gets a zero tangent.
            Vector3 tmp = (t - n * Vector3.Dot(n, t)).normalized;
            tangents[i] = new Vector4(tmp.x, tmp.y, tmp.z);
            // w is -1 when the summed t direction points against cross(n, t), as with mirrored
            // UVs, and 1 otherwise.
            tangents[i].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) < 0.0f) ? -1.0f : 1.0f;
        }

        mesh.tangents = tangents;
    }
}
