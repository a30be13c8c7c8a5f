/*
 * Hides every child of this object by deactivating it, last child first, and destroys none.
 */
using UnityEngine;

public class RemoveArrows : MonoBehaviour {

	public void RemoveArrowsFromObject()
	{
		if (transform.childCount != 0)
		{
		    int counter = transform.childCount;
		    for (int k = counter - 1; k >= 0; k--)
		    {
		        transform.GetChild(k).gameObject.SetActive(false);
		    }   
		    
		}
	}
}
