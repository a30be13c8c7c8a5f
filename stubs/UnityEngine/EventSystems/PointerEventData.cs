// Stand-in for Unity's PointerEventData (UnityEngine.EventSystems): the data of a pointer click.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
