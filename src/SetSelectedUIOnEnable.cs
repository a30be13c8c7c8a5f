/*
 * Selects selectObject in the current event system whenever this object is enabled, if one exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetSelectedUIOnEnable : MonoBehaviour
{
    public GameObject selectObject;

    void OnEnable()
    {
        if (EventSystem.current)
        {
            EventSystem.current.SetSelectedGameObject(selectObject);
        }
        
    }
}
