// Stand-in for Unity's AnimatorStateInfo (UnityEngine): what an Animator reports about its current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal const string LayerName = "Base Layer";

        string m_Name;
        string m_Tag;
        float m_Length;
        float m_NormalizedTime;

        internal AnimatorStateInfo(string name, string tag, float length, float normalizedTime)
        {
            m_Name = name;
            m_Tag = tag;
            m_Length = length;
            m_NormalizedTime = normalizedTime;
        }

        /// <summary>True for the state's name or its full path ("Base Layer.Name").</summary>
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == LayerName + "." + m_Name);
        }

        public bool IsTag(string tag) { return m_Name != null && tag == (m_Tag ?? ""); }

        /// <summary>Whole part: loops done; fractional part: progress of the current loop.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }

        public float length { get { return m_Length; } }
    }
}
