// Stand-in for UnityEngine.Physics, RaycastHit, Collision and QueryTriggerInteraction (Unity engine): ray/sphere/overlap queries against the live colliders' world bounds, and the fixed step (rigidbodies, trigger and collision messages).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.Body : null;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        const float Inf = float.PositiveInfinity;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // ---- queries ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, 0f, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(start, 0f, end - start, out _, (end - start).magnitude, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(start, 0f, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        /// <summary>
        /// The sphere is swept against each box grown by radius on every axis, so near edges and
        /// corners it hits sooner than Unity's true sphere would.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// Measures the distance to each collider's world box, not its shape as Unity does, so it
        /// can report a collider whose box, but not its surface, lies within radius.
        /// </summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            foreach (var c in LiveColliders())
            {
                if (n >= results.Length) break;
                if (!Accept(c, layerMask, queryTriggerInteraction)) continue;
                var b = c.WorldBounds();
                var p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                if ((p - position).sqrMagnitude <= radius * radius) results[n++] = c;
            }
            return n;
        }

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.Live) list.Add(c);
            return list;
        }

        internal static bool InHierarchy(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        // The highest collider (no trigger, none under self) under a box moved to its new place: one whose top the box's
        // bottom came down to from at most reach above, or one it has sunk into by less than it overlaps it sideways or
        // from below, so that the shortest way out is up (a body is pushed out of what it overlaps). No walls.
        internal static Collider Ground(Bounds b, float oldBottom, float reach, float skin, Transform self, out float top)
        {
            Collider ground = null; top = float.NegativeInfinity;
            foreach (var c in LiveColliders())
            {
                if (c.isTrigger || InHierarchy(c.transform, self)) continue;
                var cb = c.WorldBounds();
                float side = Mathf.Min(b.max.x - cb.min.x, cb.max.x - b.min.x, b.max.z - cb.min.z, cb.max.z - b.min.z);
                float sunk = cb.max.y - b.min.y;
                if (side <= 0f || cb.max.y <= top) continue;
                if (oldBottom >= cb.max.y - reach - skin && sunk >= -skin || sunk > 0f && sunk < side && sunk < b.max.y - cb.min.y) { top = cb.max.y; ground = c; }
            }
            return ground;
        }

        static bool Accept(Collider c, int mask, QueryTriggerInteraction q)
        {
            if ((mask & (1 << c.gameObject.layer)) == 0) return false;
            return !c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
        }

        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude == 0f) return false;
            var d = direction.normalized;
            bool found = false;
            foreach (var c in LiveColliders())
            {
                if (!Accept(c, mask, q)) continue;
                var h = default(RaycastHit);
                if (RayBox(origin, d, c.WorldBounds(), radius, maxDistance, c, ref h) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
            }
            return found;
        }

        // Ray (or a sphere of the radius swept along it) against an axis-aligned box. A start inside the box is no hit, as in Unity.
        internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, float radius, float maxDistance, Collider c, ref RaycastHit hit)
        {
            Vector3 min = b.min - Vector3.one * radius, max = b.max + Vector3.one * radius;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
            }
            if (axis < 0 || tNear > tFar || tNear < 0f || tNear > maxDistance) return false;
            // The normal always lies along one world axis, that of the box face the ray entered,
            // whereas Unity gives the real surface's normal, so slopes report flat faces here.
            var n = Vector3.zero; n[axis] = d[axis] > 0f ? -1f : 1f;
            hit.m_Collider = c; hit.distance = tNear; hit.normal = n; hit.point = o + d * tNear - n * radius;
            return true;
        }

        // ---- the fixed step ----
        sealed class Contact { public Collider a, b; public bool trigger; }
        static Dictionary<(int, int, bool), Contact> s_Contacts = new Dictionary<(int, int, bool), Contact>();
        static List<(int, int, bool)> s_Order = new List<(int, int, bool)>();

        sealed class Part
        {
            public Collider c; public Bounds b; public Rigidbody rb; public CharacterController cc; public Object body;
            public bool Mover => body != null;
            public Vector3 Velocity => rb != null ? rb.velocity : cc != null ? cc.velocity : Vector3.zero;
        }

        /// <summary>
        /// Bodies move only by their own velocity here, and overlapping solid colliders are not
        /// pushed apart as Unity's solver would; only the landing in Rigidbody.Step keeps a body
        /// out of the ground.
        /// </summary>
        internal static void StandInFixedStep(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(dt);

            var parts = new List<Part>();
            foreach (var c in LiveColliders())
            {
                var p = new Part { c = c, rb = c.Body, cc = c as CharacterController ?? c.GetComponentInParent<CharacterController>() };
                if (p.rb != null && !p.rb.detectCollisions || c is CharacterController self && !self.detectCollisions) continue;
                p.body = p.rb != null ? (Object)p.rb : p.cc;
                p.b = c.WorldBounds();
                parts.Add(p);
            }
            var now = new Dictionary<(int, int, bool), Contact>();
            var order = new List<(int, int, bool)>();
            for (int i = 0; i < parts.Count; i++)
            {
                var p = parts[i];
                if (!p.Mover) continue;
                for (int j = 0; j < parts.Count; j++)
                {
                    var q = parts[j];
                    if (j == i || q.Mover && j < i || ReferenceEquals(p.body, q.body)) continue;
                    bool trig = p.c.isTrigger || q.c.isTrigger;
                    if (!trig && !(p.rb != null && !p.rb.isKinematic || q.rb != null && !q.rb.isKinematic)) continue;
                    if (!Overlap(p.b, q.b)) continue;
                    int ia = p.c.GetInstanceID(), ib = q.c.GetInstanceID();
                    var key = ia < ib ? (ia, ib, trig) : (ib, ia, trig);
                    if (now.ContainsKey(key)) continue;
                    now[key] = s_Contacts.TryGetValue(key, out var old) ? old : new Contact { a = p.c, b = q.c, trigger = trig };
                    order.Add(key);
                    Notify(now[key], old == null ? "Enter" : "Stay", p.Velocity - q.Velocity);
                }
            }
            foreach (var key in s_Order)
                if (!now.ContainsKey(key)) Notify(s_Contacts[key], "Exit", Vector3.zero);
            s_Contacts = now; s_Order = order;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
        }

        static void Notify(Contact k, string phase, Vector3 relative)
        {
            // Collision Stay is never sent here, though Unity calls OnCollisionStay on every
            // physics step while the contact lasts; trigger Stay is sent.
            if (!k.trigger && phase == "Stay") return;
            Send(k.a, k.b, k.trigger, phase, relative);
            Send(k.b, k.a, k.trigger, phase, -relative);
        }

        static void Send(Collider self, Collider other, bool trigger, string phase, Vector3 relative)
        {
            if (self == null || self.gameObject == null) return;
            object arg = trigger ? (object)other : new Collision { collider = other, rigidbody = other != null ? other.Body : null, relativeVelocity = relative };
            string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
            var go = self.gameObject;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var rb = self.Body;
            if (rb != null && rb.gameObject != go && self != null) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
