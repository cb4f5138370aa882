// Stand-in for UnityEngine.Collider, BoxCollider, CapsuleCollider, MeshCollider and PhysicMaterial (Unity engine): world bounds (axis-aligned, from the transform), ClosestPoint and Raycast against them.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        // Local-space box of the shape (centre and size before the transform).
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

        internal bool Live => this != null && m_Enabled && gameObject.activeInHierarchy;

        // The Rigidbody this collider moves with (on its object or a parent).
        internal Rigidbody Body => GetComponentInParent<Rigidbody>();

        public Bounds bounds
        {
            get
            {
                if (!Live) return new Bounds(Vector3.zero, Vector3.zero);
                return WorldBounds();
            }
        }

        internal virtual Bounds WorldBounds()
        {
            LocalBox(out var c, out var s);
            var t = transform;
            var h = s * 0.5f;
            Vector3 min = Vector3.positiveInfinity, max = Vector3.negativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                var p = t.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                min = Vector3.Min(min, p); max = Vector3.Max(max, p);
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        /// <summary>
        /// Clamps into the axis-aligned world bounds, so a capsule or rotated box counts as its
        /// enclosing box, whereas Unity uses the collider's real shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            var b = bounds;
            var min = b.min; var max = b.max;
            if (position.x >= min.x && position.x <= max.x && position.y >= min.y && position.y <= max.y && position.z >= min.z && position.z <= max.z) return position;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }

        /// <summary>
        /// Tests the same axis-aligned world bounds rather than the real shape as Unity does, so a
        /// ray can hit the empty corners around a capsule or rotated box.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Live) return false;
            return Physics.RayBox(ray.origin, ray.direction, WorldBounds(), 0f, maxDistance, this, ref hitInfo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = 2f * radius, l = Mathf.Max(height, d);
            s = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            if (sharedMesh != null && sharedMesh.bounds.size != Vector3.zero) { c = sharedMesh.bounds.center; s = sharedMesh.bounds.size; }
            else { c = Vector3.zero; s = Vector3.one; }
        }
    }
}
