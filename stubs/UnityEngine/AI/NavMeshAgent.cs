// Stand-in for Unity's NavMeshAgent (UnityEngine.AI). There is no navigation mesh: the walkable ground is
// taken as one open flat plane, so each frame the agent goes straight toward its destination on the
// horizontal plane at its speed, and moves (and turns) its transform when updatePosition/updateRotation say so.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        float m_Speed = 3.5f;
        float m_Radius = 0.5f;
        float m_StoppingDistance;     // no caller sets it; a prefab description may
        bool m_UpdatePosition = true;
        bool m_UpdateRotation = true;

        [NonSerialized] bool m_HasPosition;
        [NonSerialized] Vector3 m_Position;
        [NonSerialized] bool m_HasPath;
        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] Vector3 m_Velocity;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        /// <summary>Whether the agent moves its transform; when false only nextPosition moves.</summary>
        public bool updatePosition
        {
            get { return m_UpdatePosition; }
            set
            {
                if (value && !m_UpdatePosition)
                    transform.position = SimPosition;
                m_UpdatePosition = value;
            }
        }

        public bool updateRotation
        {
            get { return m_UpdateRotation; }
            set { m_UpdateRotation = value; }
        }

        /// <summary>The whole plane is walkable, so an enabled agent is always on it.</summary>
        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        /// <summary>No off-mesh links exist without a mesh.</summary>
        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        /// <summary>The agent's simulated position.</summary>
        public Vector3 nextPosition
        {
            get { return SimPosition; }
            set
            {
                m_Position = value;
                m_HasPosition = true;
                if (m_UpdatePosition)
                    transform.position = value;
            }
        }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : SimPosition; }
            set
            {
                m_Destination = value;
                m_HasPath = true;
            }
        }

        /// <summary>Straight-line distance left to the destination on the plane; 0 without one.</summary>
        public float remainingDistance
        {
            get { return m_HasPath ? Flat(m_Destination - SimPosition).magnitude : 0f; }
        }

        /// <summary>The velocity the agent wants: toward the destination at full speed, zero once within stoppingDistance.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath)
                    return Vector3.zero;
                Vector3 toward = Flat(m_Destination - SimPosition);
                float distance = toward.magnitude;
                if (distance <= m_StoppingDistance || distance < 1e-5f)
                    return Vector3.zero;
                return toward / distance * m_Speed;
            }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>Moves the agent (and its transform) to the position at once.</summary>
        public bool Warp(Vector3 newPosition)
        {
            m_Position = newPosition;
            m_HasPosition = true;
            m_Velocity = Vector3.zero;
            transform.position = newPosition;
            return true;
        }

        /// <summary>Traces the straight path to the target over the mesh. The open plane has no edge to stop
        /// it, so it never hits: the answer is false.</summary>
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit(false);
            return false;
        }

        Vector3 SimPosition
        {
            get
            {
                if (!m_HasPosition)
                {
                    m_Position = transform.position;
                    m_HasPosition = true;
                }
                return m_Position;
            }
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        /// <summary>Each frame: steps toward the destination, never past it.</summary>
        internal override void OnEngineUpdate()
        {
            if (m_UpdatePosition)
            {
                m_Position = transform.position;
                m_HasPosition = true;
            }
            Vector3 pos = SimPosition;
            Vector3 desired = desiredVelocity;
            float dt = Time.deltaTime;
            if (desired == Vector3.zero || dt <= 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            float distance = Flat(m_Destination - pos).magnitude - m_StoppingDistance;
            float step = Mathf.Min(m_Speed * dt, distance);
            Vector3 dir = desired.normalized;
            m_Velocity = dir * (step / dt);
            m_Position = pos + dir * step;
            if (m_UpdatePosition)
                transform.position = m_Position;
            if (m_UpdateRotation)
                transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
