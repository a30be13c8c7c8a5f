/*
 * Lets other code subscribe to UI selection of any GameObject. The static helpers attach one
 * SelectListener per object on demand and add or remove handlers on it, in a form that takes the
 * event data and a parameterless form. When the object is selected, OnSelect calls the event-data
 * handlers first and the parameterless ones after.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectListener : MonoBehaviour, ISelectHandler
{
    public delegate void SelectedAction(BaseEventData eventData);
    public delegate void SelectedActionSimple();
    event SelectedAction OnSelected;
    event SelectedActionSimple OnSelectedSimple;

    public void OnSelect(BaseEventData eventData)
    {
        if (OnSelected != null)
            OnSelected(eventData);
        if (OnSelectedSimple != null)
            OnSelectedSimple();
    }

    
    public static void ListenForSelect(GameObject listenTo, SelectedAction action)
    {
        SelectListener listener = listenTo.GetComponent<SelectListener>();
        if (!listener)
        {
            // An existing listener is reused, so repeated calls share one component, and adding
            // the same handler twice makes it run twice.
            listener = listenTo.AddComponent<SelectListener>();
        }
        listener.OnSelected += action;
    }
    public static void StopListeningForSelect(GameObject listenTo, SelectedAction action)
    {
        SelectListener listener = listenTo.GetComponent<SelectListener>();
        if (listener)
        {
            listener.OnSelected -= action;
        }
        else
        {
            // Removing from an object that never had a listener only logs a warning.
            Debug.LogWarning("NO LISTENER ON THIS OBJECT");
        }
    }

    public static void ListenForSelect(GameObject listenTo, SelectedActionSimple action)
    {
        SelectListener listener = listenTo.GetComponent<SelectListener>();
        if (!listener)
        {
            listener = listenTo.AddComponent<SelectListener>();
        }
        listener.OnSelectedSimple += action;
    }
    public static void StopListeningForSelect(GameObject listenTo, SelectedActionSimple action)
    {
        SelectListener listener = listenTo.GetComponent<SelectListener>();
        if (listener)
        {
            listener.OnSelectedSimple -= action;
        }
        else
        {
            Debug.LogWarning("NO LISTENER ON THIS OBJECT");
        }
    }
 
}
