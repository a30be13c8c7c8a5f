// Stand-in for Unity's RenderTexture (UnityEngine): a blank render target.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
