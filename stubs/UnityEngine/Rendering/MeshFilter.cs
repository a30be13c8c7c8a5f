// Stand-in for Unity's MeshFilter (UnityEngine): the component that names a mesh; no member is used.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
    }
}
