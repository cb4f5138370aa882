// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, LineRenderer, LODGroup and UnityEngine.Rendering's renderer enums (Unity engine): state only, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _mats = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always true in this stub; in Unity it tells whether any camera currently sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return true; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public GameObject lightProbeProxyVolumeOverride { get; set; }

        public Material sharedMaterial
        {
            get { return _mats.Length > 0 ? _mats[0] : null; }
            set { var m = _mats.Length > 0 ? (Material[])_mats.Clone() : new Material[1]; m[0] = value; _mats = m; }
        }

        public Material[] sharedMaterials { get { return (Material[])_mats.Clone(); } set { _mats = value == null ? new Material[0] : (Material[])value.Clone(); } }

        // As in Unity, the first read makes a copy that belongs to this renderer alone.
        public Material material
        {
            get
            {
                if (_mats.Length == 0) _mats = new Material[1];
                if (_mats[0] == null || _mats[0].StandInOwner != this) { var m = (Material[])_mats.Clone(); m[0] = Own(_mats[0]); _mats = m; }
                return _mats[0];
            }
            set { sharedMaterial = value; if (value != null) value.StandInOwner = this; }
        }

        public Material[] materials
        {
            get
            {
                var m = (Material[])_mats.Clone();
                for (int i = 0; i < m.Length; i++) if (m[i] == null || m[i].StandInOwner != this) m[i] = Own(m[i]);
                _mats = m;
                return (Material[])m.Clone();
            }
            set { _mats = value == null ? new Material[0] : (Material[])value.Clone(); foreach (var m in _mats) if (m != null) m.StandInOwner = this; }
        }

        Material Own(Material shared)
        {
            var m = shared == null ? new Material(Shader.Find("Standard")) { name = "Default-Material" } : new Material(shared);
            m.name = (shared == null ? m.name : shared.name) + " (Instance)";
            m.StandInOwner = this;
            return m;
        }

        // World bounds of the mesh in the MeshFilter, or a unit box around the transform when there is none.
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var mf = GetComponent<MeshFilter>();
                var mesh = mf != null ? mf.sharedMesh : null;
                if (this is SkinnedMeshRenderer) mesh = ((SkinnedMeshRenderer)this).sharedMesh;
                Bounds local = mesh != null && mesh.vertexCount > 0 ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                var mat = t.localToWorldMatrix;
                Vector3 c = local.center, e = local.extents;
                var b = new Bounds(mat.MultiplyPoint3x4(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(mat.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public float GetBlendShapeWeight(int index) { float w; return _weights.TryGetValue(index, out w) ? w : 0f; }
        public void SetBlendShapeWeight(int index, float value) { _weights[index] = value; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public float widthMultiplier { get; set; } = 1f;
        public int positionCount
        {
            get { return _positions.Length; }
            set { var p = new Vector3[Mathf.Max(0, value)]; System.Array.Copy(_positions, p, Mathf.Min(p.Length, _positions.Length)); _positions = p; }
        }
        public void SetPositions(Vector3[] positions) { var p = (Vector3[])_positions.Clone(); System.Array.Copy(positions, p, Mathf.Min(p.Length, positions.Length)); _positions = p; }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
    }

    public class LODGroup : Component
    {
        LOD[] _lods = new LOD[0];
        public void SetLODs(LOD[] lods) { _lods = (LOD[])lods.Clone(); }
        /// <summary>
        /// Empty in this stub; Unity recomputes the group's local center and size from its
        /// renderers.
        /// </summary>
        public void RecalculateBounds() { }
    }
}
