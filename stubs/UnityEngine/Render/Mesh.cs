// Stand-in for UnityEngine.Mesh, CombineInstance and UnityEngine.Rendering.IndexFormat (Unity engine): real vertex/index data, bounds, normals and CombineMeshes.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
}

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        Vector4[] _tangents = new Vector4[0];
        Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
        Color[] _colors = new Color[0];
        List<int[]> _subMeshes = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }
        public IndexFormat indexFormat { get; set; }
        public int vertexCount { get { return _vertices.Length; } }
        /// <summary>
        /// This stub keeps no blend shapes, so the count is always 0; Unity reports how many the
        /// mesh holds.
        /// </summary>
        public int blendShapeCount { get { return 0; } }

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])_tangents.Clone(); } set { _tangents = value == null ? new Vector4[0] : (Vector4[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])_uv2.Clone(); } set { _uv2 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); } }
        public Color32[] colors32
        {
            get { var r = new Color32[_colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = _colors[i]; return r; }
            set { _colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < _colors.Length; i++) _colors[i] = value[i]; }
        }

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
            set { while (_subMeshes.Count < value) _subMeshes.Add(new int[0]); if (value >= 1 && _subMeshes.Count > value) _subMeshes.RemoveRange(value, _subMeshes.Count - value); }
        }

        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in _subMeshes) all.AddRange(s); return all.ToArray(); }
            // The indices are stored without checking them against vertexCount; Unity rejects
            // triangles that point past the last vertex and reports an error.
            set { _subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
        }

        public int[] GetTriangles(int submesh) { return (int[])_subMeshes[submesh].Clone(); }
        /// <summary>
        /// Unlike Unity, which reports an error for a submesh index at or beyond subMeshCount, this
        /// stub grows subMeshCount to fit the index. It also stores the indices without checking
        /// them against vertexCount.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = Mathf.Max(subMeshCount, submesh + 1); _subMeshes[submesh] = (int[])triangles.Clone(); }

        public void Clear()
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _tangents = new Vector4[0];
            _uv = new Vector2[0]; _uv2 = new Vector2[0]; _colors = new Color[0];
            _subMeshes = new List<int[]> { new int[0] }; bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            foreach (var s in _subMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 a = _vertices[s[i]], b = _vertices[s[i + 1]], c = _vertices[s[i + 2]];
                    var f = Vector3.Cross(b - a, c - a);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var tans = new List<Vector4>();
            var uvs = new List<Vector2>(); var uv2s = new List<Vector2>(); var cols = new List<Color>();
            bool hasN = false, hasT = false, hasUv = false, hasUv2 = false, hasC = false;
            foreach (var ci in combine)
                if (ci.mesh != null)
                {
                    hasN |= ci.mesh._normals.Length > 0; hasT |= ci.mesh._tangents.Length > 0; hasUv |= ci.mesh._uv.Length > 0;
                    hasUv2 |= ci.mesh._uv2.Length > 0; hasC |= ci.mesh._colors.Length > 0;
                }
            var subs = new List<int[]>(); var merged = new List<int>();
            foreach (var ci in combine)
            {
                var m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count, count = m._vertices.Length;
                var mat = useMatrices ? ci.transform : Matrix4x4.identity;
                for (int i = 0; i < count; i++)
                {
                    verts.Add(mat.MultiplyPoint3x4(m._vertices[i]));
                    if (hasN) norms.Add(i < m._normals.Length ? mat.MultiplyVector(m._normals[i]).normalized : Vector3.zero);
                    if (hasT)
                    {
                        var t = i < m._tangents.Length ? m._tangents[i] : Vector4.zero;
                        var d = mat.MultiplyVector(new Vector3(t.x, t.y, t.z)).normalized;
                        tans.Add(new Vector4(d.x, d.y, d.z, t.w));
                    }
                    if (hasUv) uvs.Add(i < m._uv.Length ? m._uv[i] : Vector2.zero);
                    if (hasUv2) uv2s.Add(i < m._uv2.Length ? m._uv2[i] : Vector2.zero);
                    if (hasC) cols.Add(i < m._colors.Length ? m._colors[i] : Color.white);
                }
                var src = ci.subMeshIndex < m._subMeshes.Count ? m._subMeshes[ci.subMeshIndex] : new int[0];
                var tris = new int[src.Length];
                for (int i = 0; i < src.Length; i++) tris[i] = src[i] + offset;
                if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
            }
            if (mergeSubMeshes) subs.Add(merged.ToArray());
            if (subs.Count == 0) subs.Add(new int[0]);
            _vertices = verts.ToArray(); _normals = norms.ToArray(); _tangents = tans.ToArray();
            _uv = uvs.ToArray(); _uv2 = uv2s.ToArray(); _colors = cols.ToArray(); _subMeshes = subs;
            RecalculateBounds();
        }
    }
}
