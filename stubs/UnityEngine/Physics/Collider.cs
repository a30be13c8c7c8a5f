// Stand-in for Unity's Collider (UnityEngine): base of the collider kinds; a box in the object's space
// whose world axis-aligned bounds the physics queries and contact messages use.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>The body this collider moves with: a Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>World axis-aligned box around the collider's shape, from the transform's position, rotation and scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 center, size;
                GetLocalBox(out center, out size);
                Vector3 e = size * 0.5f;
                Transform t = transform;
                Vector3 first = t.TransformPoint(center - e);
                Bounds b = new Bounds(first, Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                    b.Encapsulate(t.TransformPoint(center + corner));
                }
                return b;
            }
        }

        /// <summary>Casts a ray against this collider only (layers do not matter). A ray starting inside does not hit.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!Physics.RayBox(bounds, ray.origin, ray.direction, maxDistance, 0f, out distance, out normal))
                return false;
            hitInfo = new RaycastHit(this, ray.origin + ray.direction.normalized * distance, normal);
            return true;
        }

        /// <summary>The shape's box in the object's own space.</summary>
        internal abstract void GetLocalBox(out Vector3 center, out Vector3 size);

        /// <summary>True while the collider takes part in queries and contacts: enabled, alive and active in a scene.</summary>
        internal bool IsLive
        {
            get { return this != null && m_Enabled && gameObject.activeInHierarchy; }
        }
    }
}
