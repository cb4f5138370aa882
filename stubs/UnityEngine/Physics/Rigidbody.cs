// Stand-in for UnityEngine.Rigidbody, RigidbodyConstraints and ForceMode (Unity engine): forces and gravity integrated into velocity and the transform on the fixed step, coming to rest on colliders below; no solver.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }
        Vector3 m_Accel, m_AngularAccel;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));

        float InvMass => mass > 0f ? 1f / mass : 0f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force * InvMass; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: velocity += force * InvMass; break;
                default: velocity += force; break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // Torque is divided by mass, not by the inertia tensor as in Unity, so a body's
                // shape and size do not change how fast it turns.
                case ForceMode.Force: m_AngularAccel += torque * InvMass; break;
                case ForceMode.Acceleration: m_AngularAccel += torque; break;
                case ForceMode.Impulse: angularVelocity += torque * InvMass; break;
                default: angularVelocity += torque; break;
            }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
        }

        // One fixed step: accumulated forces and gravity into velocity, drag, constraints, then the transform.
        internal void Step(float dt)
        {
            if (isKinematic) { m_Accel = m_AngularAccel = Vector3.zero; return; }
            var v = velocity + (m_Accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            var w = angularVelocity + m_AngularAccel * dt;
            m_Accel = m_AngularAccel = Vector3.zero;
            v *= Mathf.Clamp01(1f - drag * dt);
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            velocity = v; angularVelocity = w;
            var t = transform;
            if (v.sqrMagnitude > 0f) t.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
            // It comes to rest on a collider below it (Physics.Ground), and friction takes up to 0.6 of the stopped fall
            // speed off its sliding.
            if (v.y >= 0f || !Box(out var b) || Physics.Ground(b, b.min.y - v.y * dt, 0f, 0.01f, t, out float top) == null) return;
            if (b.min.y < top) t.position += Vector3.up * (top - b.min.y);
            // Friction here is a fixed factor of 0.6, whereas Unity takes friction from the
            // colliders' physic materials, which this step never reads.
            velocity = Vector3.MoveTowards(new Vector3(v.x, 0f, v.z), Vector3.zero, -v.y * 0.6f);
        }

        // The box of its own colliders (not triggers, not a character's controller parented to it).
        bool Box(out Bounds box)
        {
            box = default(Bounds);
            bool any = false;
            foreach (var c in GetComponentsInChildren<Collider>())
            {
                if (!c.Live || c.isTrigger || c is CharacterController || c.Body != this) continue;
                if (any) box.Encapsulate(c.WorldBounds()); else box = c.WorldBounds();
                any = true;
            }
            return any;
        }
    }
}
