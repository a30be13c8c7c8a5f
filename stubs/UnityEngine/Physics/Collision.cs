// Stand-in for Unity's Collision (UnityEngine): the other side of a contact, passed to OnCollisionEnter/Stay/Exit.
namespace UnityEngine
{
    public class Collision
    {
        readonly Collider m_Collider;

        internal Collision(Collider other)
        {
            m_Collider = other;
        }

        public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
    }
}
