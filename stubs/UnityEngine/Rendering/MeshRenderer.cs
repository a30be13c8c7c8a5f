// Stand-in for Unity's MeshRenderer (UnityEngine): a Renderer of a mesh; holds values only.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
