// Stand-in for Unity's BoxCollider (UnityEngine): a box of `size` around `center` in the object's space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = m_Center;
            size = m_Size;
        }
    }
}
