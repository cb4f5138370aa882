/*
 * Builds a square tube mesh along a sagging curve between the Start and End transforms, extended
 * by extra rope at each end, and assigns it to this object's MeshFilter. GetPointMesh gives points
 * on that curve in local space for the mesh. GetPointSlide gives world-space points between the
 * two ends without the extra rope. OnValidate keeps resolution at least 1 and rebuilds outside
 * play mode, and each rebuild destroys the previous mesh.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(MeshFilter))]
public class HangingWire : MonoBehaviour {

    public Transform Start, End;
    public float StartExtraRope, EndExtraRope, Sag = 1;
    public int resolution = 10;

    public float thickness = 0.07f;

    private Mesh wireMesh;

    public Vector3 GetPointSlide(float t)
    {
        // LerpUnclamped lets t outside 0 to 1 extend the straight line past either end.
        var pos = Vector3.LerpUnclamped(Start.position, End.position, t);
        pos += Vector3.down * Mathfx.Hump(0, Sag, t);
        return pos;
    }
    public Vector3 GetPointMesh(float t)
    {

        // Uses local positions, so the curve matches Start and End only when their parent is this
        // object. Each end is pushed outward along the wire: Start (0,0,0), End (10,0,0),
        // StartExtraRope 1 and EndExtraRope 2 give ends at (-1,0,0) and (12,0,0).
        var startpos = Start.localPosition + (Start.localPosition - End.localPosition).normalized * StartExtraRope;
        var endpos = End.localPosition + (End.localPosition - Start.localPosition).normalized * EndExtraRope;
        var pos = Vector3.LerpUnclamped(startpos, endpos, t);
        pos += Vector3.down * Mathfx.Hump(0, Sag, t);
        return pos;
    }

    public void GenerateMesh()
    {
        //prepare lists
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var uv = new List<Vector2>();


        //loop over the computed points and add vertices and triangles
        for (int i = 0; i <= resolution; i++)
        {
            //get direction between the points
            var s = GetPointMesh((float)i / resolution);
            // Rings run for i from 0 to resolution, so resolution 10 gives 11 rings of 4 vertices;
            // the last ring's direction uses t = 1.1, which the unclamped lerp allows.
            var e = GetPointMesh((i + 1f) / resolution);
            var dir = (e - s).normalized;
            var up = Vector3.Cross(dir, Vector3.up).normalized;
            var right = Vector3.Cross(dir, -up);

            // right and up are unit length and at right angles to the wire, so the corners sit at
            // plus or minus thickness on each axis: a square of side 0.14 for thickness 0.07.
            var ul = (-right + -up) * thickness;
            var ur = (-right + up) * thickness;
            var dl = (+right + -up) * thickness;
            var dr = (+right + up) * thickness;

            //add vertices - 4 per segment
            vertices.Add(s + ul);
            vertices.Add(s + ur);
            vertices.Add(s + dl);
            vertices.Add(s + dr);

            // u numbers the four corners and v the ring, so one texture unit in v spans one
            // segment.
            uv.Add(new Vector2(0, i));
            uv.Add(new Vector2(1, i));
            uv.Add(new Vector2(2, i));
            uv.Add(new Vector2(3, i));

            //add quads between the vertices
            if (i == 0) continue;

            //indexes to our current 8 vertices
            int v1 = vertices.Count - 8;
            // v1 to v4 are the previous ring and v5 to v8 this one; each pair of triangles below
            // closes one side, giving 8 triangles per segment and no end caps.
            int v2 = vertices.Count - 8 + 1;
            int v3 = vertices.Count - 8 + 2;
            int v4 = vertices.Count - 8 + 3;
            int v5 = vertices.Count - 8 + 4;
            int v6 = vertices.Count - 8 + 5;
            int v7 = vertices.Count - 8 + 6;
            int v8 = vertices.Count - 8 + 7;

            triangles.AddRange(v4, v2, v6);
            triangles.AddRange(v8, v4, v6);

            triangles.AddRange(v7, v3, v4);
            triangles.AddRange(v8, v7, v4);

            triangles.AddRange(v3, v5, v1);
            triangles.AddRange(v7, v5, v3);

            triangles.AddRange(v6, v2, v1);
            triangles.AddRange(v5, v6, v1);

        }

        //create mesh
        var mesh = new Mesh();

        mesh.name = "wire mesh";
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uv.ToArray();
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        TangentSolver.CalculateTangents(mesh);

        GetComponent<MeshFilter>().sharedMesh = null;
        GetComponent<MeshFilter>().sharedMesh = mesh;
        if (wireMesh != null)
        {
            // Destroy is used in play mode and DestroyImmediate in the editor, where deferred
            // destruction is not available.
            if (Application.isPlaying) Destroy(wireMesh);
            else DestroyImmediate(wireMesh);
        }
        wireMesh = mesh;
    }

    void OnValidate()
    {
        if (resolution < 1)
        {
            resolution = 1;
        }
        if (!Application.isPlaying)
        {
            GenerateMesh();
        }
    }
}
