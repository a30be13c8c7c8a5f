/*
 * Raises the shared static mapSliderButtonSelected event with this object's RectTransform whenever
 * the event system selects it, provided any handler is subscribed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapSliderButton : MonoBehaviour, ISelectHandler
{
    public static event UnityAction<RectTransform> mapSliderButtonSelected;

    public void OnSelect ( BaseEventData eventData )
    {
        if (mapSliderButtonSelected != null)
        {
            mapSliderButtonSelected( gameObject.GetComponent<RectTransform>() );
        }
    }
}
