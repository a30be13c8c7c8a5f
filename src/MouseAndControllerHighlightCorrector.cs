using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using InControl;

/// <summary>
/// Keeps menu highlighting consistent when switching between mouse and gamepad. It remembers the
/// last non-exempt selection and restores it once the cursor hides.
/// </summary>
public class MouseAndControllerHighlightCorrector : MonoBehaviour
{
	private InControlInputModule inputModule;
	private GameObject lastSelectedGameObject;
	/// <summary>
	/// Selecting an object that carries any of these components never replaces the remembered
	/// selection.
	/// </summary>
	private List<System.Type> exemptedTypes = new List<System.Type>() { typeof(UI_PlayOnlineButton) };
	private bool wasCursorShowing;

	private void Awake()
	{
		inputModule = GetComponent<InControlInputModule>();

		if(!inputModule)
		{
			Debug.LogError("No InControl Input Module on " + gameObject.name);
		}
	}

	private void Update()
	{
		if(EventSystem.current && EventSystem.current.currentSelectedGameObject != lastSelectedGameObject && EventSystem.current.currentSelectedGameObject != null)
		{
			//Check to see if the current game object in EventSystem's object is exempted
			if(!IsExemptedType(EventSystem.current.currentSelectedGameObject))
			{
				//if it's not exempted, then store it.
				lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
			}
		}

		if(PlayerCursorManager.showCursor == false)
		{
			if(EventSystem.current)
			{
				// On the frame the cursor hides, the selection is cleared first. The stored
				// selection is restored only on a later frame, once the current selection is null.
				if(wasCursorShowing == true)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
				//Use this to unhighlight anything that was highlighted by the mouse.
				else if(EventSystem.current && EventSystem.current.currentSelectedGameObject == null)
				{
					//Set the selection back to the last stored gameObject.
					EventSystem.current.SetSelectedGameObject(lastSelectedGameObject);
				}
			}

			// While the cursor is hidden, the mouse can neither click nor steal focus by hovering.
			inputModule.allowMouseInput = false;
			inputModule.focusOnMouseHover = false;
		}
		else
		{
			inputModule.allowMouseInput = true;
			inputModule.focusOnMouseHover = true;
		}

		// Stored last so the next frame can detect the change from showing to hidden.
		wasCursorShowing = PlayerCursorManager.showCursor;
	}

	private bool IsExemptedType(GameObject checkThis)
	{
		for(int i = 0; i < exemptedTypes.Count; i++)
		{
			if(checkThis.GetComponent(exemptedTypes[i]))
			{
				return true;
			}
		}

		//if we go through the list and don't find it. return false.
		return false;
	}
}
