// Stand-in for Unity's NavMeshHit (UnityEngine.AI): the answer of a navigation-mesh query.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        bool m_Hit;

        internal NavMeshHit(bool hit)
        {
            m_Hit = hit;
        }

        /// <summary>True when the query stopped at an edge of the mesh.</summary>
        public bool hit { get { return m_Hit; } set { m_Hit = value; } }
    }
}
