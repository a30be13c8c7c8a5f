// Stand-in for Unity's ResourceRequest (UnityEngine): the answer of Resources.LoadAsync; loading is done
// at once, so the request is already complete.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal ResourceRequest(Object asset)
        {
            m_Asset = asset;
            Complete();
        }

        public Object asset { get { return m_Asset; } }
    }
}
