// Stand-in for Unity's NavMeshHit (UnityEngine.AI): the answer of a navigation-mesh query.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        bool m_Hit;
        Vector3 m_Position;
        float m_Distance;

        internal NavMeshHit(bool hit, Vector3 position, float distance)
        {
            m_Hit = hit;
            m_Position = position;
            m_Distance = distance;
        }

        /// <summary>True when the query stopped at an edge of the mesh.</summary>
        public bool hit { get { return m_Hit; } set { m_Hit = value; } }
        public Vector3 position { get { return m_Position; } set { m_Position = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }
}
