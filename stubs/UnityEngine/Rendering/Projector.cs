// Stand-in for Unity's Projector (UnityEngine): projects nothing; only its enabled flag is used.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
    }
}
