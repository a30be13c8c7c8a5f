// Stand-in for Unity's Texture (UnityEngine): a blank image asset known by its name.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
