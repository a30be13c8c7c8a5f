// Stand-in for Unity's BaseInputModule (UnityEngine.EventSystems): the base of the input module on the EventSystem's object.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : MonoBehaviour
    {
    }
}
