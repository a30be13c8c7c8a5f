// Stand-in for Unity's Camera (UnityEngine): draws nothing, but projects between world and screen with a
// perspective (field of view) or orthographic (orthographicSize) view over the whole Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_FieldOfView = 60f;
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        float m_NearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        static int pixelWidth { get { return Screen.width; } }
        static int pixelHeight { get { return Screen.height; } }
        static float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        /// <summary>Half extents of the view at distance 1 (perspective) or in world units (orthographic).</summary>
        Vector2 HalfView()
        {
            float h = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera in world units.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView();
            float depth = m_Orthographic ? 1f : local.z;
            if (depth == 0f)
                depth = 1e-6f;
            float nx = local.x / (depth * half.x), ny = local.y / (depth * half.y);
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The ray from the near plane through the screen point (pixels from the bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 half = HalfView();
            float nx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
            float ny = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
            Quaternion rot = transform.rotation;
            if (m_Orthographic)
                return new Ray(transform.position + rot * new Vector3(nx * half.x, ny * half.y, m_NearClipPlane), rot * Vector3.forward);
            Vector3 dir = new Vector3(nx * half.x, ny * half.y, 1f);
            return new Ray(transform.position + rot * (dir * m_NearClipPlane), rot * dir.normalized);
        }
    }
}
