// Stand-in for UnityEngine.CharacterController, CollisionFlags and ControllerColliderHit (Unity engine): Move moves the transform with a plain ground test (Physics.Ground: it lands on a top and is pushed up out of one it has sunk into; no walls, no solver).
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// Move in this stub never reads slopeLimit, so a slope of any steepness is climbed;
        /// Unity's controller refuses slopes steeper than this angle.
        /// </summary>
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        /// <summary>
        /// Nothing in this stub reads detectCollisions; in Unity, turning it off stops other bodies
        /// and controllers from colliding with this one.
        /// </summary>
        public bool detectCollisions { get; set; } = true;
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
        public Vector3 velocity { get; private set; }
        float m_FallSpeed;

        // Upright capsule: the box of radius and height scaled by the transform, around TransformPoint(center).
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float h = Mathf.Max(height * Mathf.Abs(s.y), 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live) return CollisionFlags.None;
            var t = transform;
            Vector3 from = t.position, to = from + motion;
            var b = WorldBounds();
            float bottom = b.min.y - from.y, oldBottom = b.min.y, newBottom = to.y + bottom;
            b.center += motion;
            var ground = Physics.Ground(b, oldBottom, stepOffset, skinWidth, t, out float top);
            // Only Below is ever set here; Unity's Move also reports Sides and Above when it meets
            // walls or ceilings.
            var flags = CollisionFlags.None;
            if (ground != null)
            {
                flags |= CollisionFlags.Below;
                if (newBottom < top) to.y = top - bottom;
            }
            t.position = to;
            collisionFlags = flags;
            velocity = Time.deltaTime > 0f ? (to - from) / Time.deltaTime : Vector3.zero;
            if (ground != null)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = ground, point = new Vector3(to.x, top, to.z), normal = Vector3.up, moveDirection = motion.normalized, moveLength = motion.magnitude }, SendMessageOptions.DontRequireReceiver);
            return flags;
        }

        public bool SimpleMove(Vector3 speed)
        {
            m_FallSpeed = isGrounded ? 0f : m_FallSpeed + Physics.gravity.y * Time.deltaTime;
            Move(new Vector3(speed.x, m_FallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }
}
