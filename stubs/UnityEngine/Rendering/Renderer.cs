// Stand-in for Unity's Renderer (UnityEngine): holds its enabled flag and materials; draws nothing. Reading
// `material` gives this renderer its own copy of the shared material, as Unity does.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];

        [NonSerialized] Material m_OwnMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        /// <summary>This renderer's own instance of the first material (made on first read; a blank one if none is set).</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared != null && ReferenceEquals(shared, m_OwnMaterial))
                    return shared;
                m_OwnMaterial = shared != null ? new Material(shared) : new Material(Shader.Find("Standard")) { name = "Default-Material" };
                m_OwnMaterial.name += " (Instance)";
                sharedMaterial = m_OwnMaterial;
                return m_OwnMaterial;
            }
            set { sharedMaterial = value; }
        }
    }
}
