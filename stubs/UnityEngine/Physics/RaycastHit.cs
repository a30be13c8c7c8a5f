// Stand-in for Unity's RaycastHit (UnityEngine): what a physics query hit, where, and facing which way.
namespace UnityEngine
{
    public struct RaycastHit
    {
        Vector3 m_Point;
        Vector3 m_Normal;
        Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
        }

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }
}
