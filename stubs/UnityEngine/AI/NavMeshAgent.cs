// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): walks straight toward its destination at its speed each frame (StandInStep), turning toward its motion.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool pathPending => false;
        public bool hasPath => m_HasPath;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => m_HasPath ? Vector3.Distance(nextPosition, m_Destination) : 0f;
        bool m_HasPath, m_HasSim;
        Vector3 m_Destination, m_Sim;

        public Vector3 nextPosition
        {
            get { return m_HasSim ? m_Sim : transform.position; }
            set { m_Sim = value; m_HasSim = true; }
        }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : nextPosition; }
            set { SetDestination(value); }
        }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_HasPath) { p.m_Corners = new[] { nextPosition, m_Destination }; p.status = NavMeshPathStatus.PathComplete; }
                return p;
            }
        }

        /// <summary>
        /// The path here is a straight line to the target, ready at once, so pathPending is never
        /// true; Unity plans a route around the mesh and may take frames to do it.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            m_Destination = target; m_HasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition; m_Sim = newPosition; m_HasSim = true;
            m_HasPath = false; velocity = Vector3.zero;
            return true;
        }

        // Called by the engine loop each frame after coroutines.
        internal static void StandInStep(float dt)
        {
            foreach (var a in Object.FindObjectsOfType<NavMeshAgent>())
                if (a != null && a.isActiveAndEnabled) a.Step(dt);
        }

        void Step(float dt)
        {
            var t = transform;
            if (updatePosition || !m_HasSim) { m_Sim = t.position; m_HasSim = true; }
            velocity = Vector3.zero;
            if (!m_HasPath || isStopped || dt <= 0f) return;
            var to = m_Destination - m_Sim;
            // The agent moves at full speed from the first frame; Unity's agent speeds up and
            // slows down by its acceleration.
            float dist = to.magnitude, step = Mathf.Min(Mathf.Max(speed, 0f) * dt, dist - stoppingDistance);
            if (step <= 0f) return;
            var dir = to / dist;
            m_Sim += dir * step;
            velocity = dir * (step / dt);
            if (updatePosition) t.position = m_Sim;
            var flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
