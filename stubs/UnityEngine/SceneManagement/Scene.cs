// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal int handle { get { return m_Handle; } }

        public string name { get { return SceneManager.NameOf(m_Handle); } }

        public int buildIndex { get { return SceneManager.BuildIndexOf(m_Handle); } }

        public bool isLoaded { get { return SceneManager.IsLoaded(m_Handle); } }

        public bool IsValid() { return m_Handle != 0; }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }
}
