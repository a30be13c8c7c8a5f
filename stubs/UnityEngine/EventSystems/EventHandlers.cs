// Stand-in for Unity's event handler interfaces (UnityEngine.EventSystems): what a component implements to hear selection, submit and clicks.
namespace UnityEngine.EventSystems
{
    /// <summary>Called on the components of an object when the EventSystem selects it.</summary>
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    /// <summary>Called on the components of the selected object when submit is pressed.</summary>
    public interface ISubmitHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    /// <summary>Called on the components of the object pressed and released by the pointer.</summary>
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
