// Stand-in for Unity's Texture2D (UnityEngine): a blank 2D texture; keeps no pixels.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
