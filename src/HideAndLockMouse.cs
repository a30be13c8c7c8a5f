/*
 * Locks and hides the cursor at start, except when running inside the editor.
 */
using UnityEngine;

public class HideAndLockMouse : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        if (!Application.isEditor)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
	}	
}
