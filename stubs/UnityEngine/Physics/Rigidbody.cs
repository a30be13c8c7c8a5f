// Stand-in for Unity's Rigidbody (UnityEngine): a body moved by its velocity each fixed step, with gravity,
// forces and torques (inertia taken as the mass), drag and constraints. No rotation from contacts.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float MaxAngularVelocity = 7f;   // Unity's default cap, radians per second

        float m_Mass = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        bool m_DetectCollisions = true;
        RigidbodyConstraints m_Constraints;

        // Motion is runtime state: a copy starts at rest.
        [NonSerialized] Vector3 m_Velocity;
        [NonSerialized] Vector3 m_AngularVelocity;
        [NonSerialized] Vector3 m_PendingVelocity;
        [NonSerialized] Vector3 m_PendingAngularVelocity;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Mathf.Max(value, 1e-7f); }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        /// <summary>When false, the body's colliders take no part in contacts (queries still see them).</summary>
        public bool detectCollisions
        {
            get { return m_DetectCollisions; }
            set { m_DetectCollisions = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        /// <summary>The body's position: the transform's world position; setting it teleports.</summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic)
                m_PendingVelocity += VelocityChange(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic)
                m_PendingAngularVelocity += VelocityChange(torque, mode);
        }

        /// <summary>Inertia is taken as the mass on every axis, so there is no tensor to recompute.</summary>
        public void ResetInertiaTensor()
        {
        }

        Vector3 VelocityChange(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return v / m_Mass;
                case ForceMode.VelocityChange: return v;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                default: return v / m_Mass * Time.fixedDeltaTime;
            }
        }

        /// <summary>One fixed step: pending forces, gravity and drag change the velocity, which then moves and turns the body.</summary>
        internal override void OnEngineFixedUpdate()
        {
            if (m_IsKinematic)
            {
                m_PendingVelocity = m_PendingAngularVelocity = Vector3.zero;
                return;
            }
            float dt = Time.fixedDeltaTime;
            Vector3 v = m_Velocity + m_PendingVelocity;
            Vector3 w = m_AngularVelocity + m_PendingAngularVelocity;
            m_PendingVelocity = m_PendingAngularVelocity = Vector3.zero;
            if (m_UseGravity)
                v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - m_Drag * dt);
            w *= Mathf.Clamp01(1f - m_AngularDrag * dt);
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > MaxAngularVelocity)
                w = w.normalized * MaxAngularVelocity;
            m_Velocity = v;
            m_AngularVelocity = w;

            Transform t = transform;
            if (v != Vector3.zero)
                t.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f)
                t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
        }

        /// <summary>Contact response: the velocity part going along -normal (into the surface) is removed.</summary>
        internal void StopAlong(Vector3 normal)
        {
            float into = Vector3.Dot(m_Velocity, normal);
            if (into < 0f)
                m_Velocity -= normal * into;
        }
    }
}
