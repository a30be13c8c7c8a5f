// Stand-in for Unity's AnimatorStateInfo (UnityEngine): what an Animator reports about its current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal const string LayerName = "Base Layer";

        string m_Name;

        internal AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        /// <summary>True for the state's name or its full path ("Base Layer.Name").</summary>
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == LayerName + "." + m_Name);
        }
    }
}
