/*
 * Applies sortOrder to this object's Canvas at start, and changes nothing without a Canvas.
 */
using UnityEngine;

public class SetCanvasSortOrderOnStart : MonoBehaviour {
    public int sortOrder = 1;
	// Use this for initialization
	void Start () 
    {
        Canvas myCanvas = GetComponent<Canvas>();
        if (myCanvas)
        {
            myCanvas.sortingOrder = sortOrder;
        }
	
	}
	
}
