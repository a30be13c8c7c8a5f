/*
 * Lets UI events select an object in whichever EventSystem is current, and does nothing when none
 * is current.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemFinder : MonoBehaviour
{
    public void SetSelectedGameObject(GameObject target)
    {
        if(EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(target);
        }
    }
}
