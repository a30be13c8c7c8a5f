/*
 * Scrolls a ScrollRect toward a selected content child that lies outside the viewport. At start, a
 * select listener is attached to each direct content child that has a Selectable. Check stores the
 * selected object as targetObject only when it is out of view. Each Update then nudges the
 * normalized scroll positions toward it until it fits or the selection moves elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class KeepCurrentSelectedObjectInScrollRect : MonoBehaviour
{
#region Public Variables
    public ScrollRect scrollRect;
    public float elementPadding = 20;
#endregion Public Variables

#region Private Vars
    /// <summary>
    /// Null means there is nothing to scroll toward, and it is cleared once the object is seen in
    /// view.
    /// </summary>
    GameObject targetObject;
#endregion Private Vars

	void Start()
	{
        ListenForScrollingContentSelection();
	}
	
	void Update()
	{
        MoveToViewSelectedObject();
	}

    void Check(BaseEventData eventData)
    {
        if (!SelectedObjectInView(eventData.selectedObject))
        {
            targetObject = eventData.selectedObject;
        }
        else
        {
            targetObject = null;
        }
    }

    void ListenForScrollingContentSelection()
    {
        if (scrollRect.content.childCount == 0)
            return;
        // Only children present when Start runs are hooked, and only those carrying a Selectable.
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            Selectable sel = scrollRect.content.GetChild(i).GetComponent<Selectable>();
            if (sel)
            {
                SelectListener.ListenForSelect(sel.gameObject, Check);
            }
        }
    }

    void MoveToViewSelectedObject()
    {
        if (
            targetObject != null &&     //Do we even have a selected object we are not satisfied with?
            EventSystem.current &&      //Do we even use event systems in the scene?
            targetObject == EventSystem.current.currentSelectedGameObject     //Did we find out we actually want the object selected?
            )
        {


            if (!SelectedObjectInView(targetObject))        //Is The Object completely In View?
            {
                Vector3 direction = targetObject.transform.position - scrollRect.viewport.TransformPoint(scrollRect.viewport.rect.center);
                direction.Normalize();
                // Moves 256 units per second along the direction, turned into a normalized step by
                // dividing by content height. At 60 fps with content 1024 high and a straight-down
                // direction, the position drops by about 0.0042 per frame.
                scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition + ((direction.y * Time.deltaTime * 256) / scrollRect.content.rect.height));
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition + ((direction.x * Time.deltaTime * 256) / scrollRect.content.rect.height));
            }
            else
            {
                targetObject = null;
            }
        }
    }



    bool CurrentSelectedObjectInView()
    {
        return SelectedObjectInView(EventSystem.current.currentSelectedGameObject);
    }

    bool SelectedObjectInView(GameObject target)
    {
        // A target counts as in view only when the points elementPadding world units above and
        // below its pivot both fall inside the viewport rect, which also requires the pivot's x to
        // lie inside it.
        return
            scrollRect.viewport.rect.Contains(scrollRect.viewport.InverseTransformPoint(target.transform.position - (Vector3.up * elementPadding)))
                &&
            scrollRect.viewport.rect.Contains(scrollRect.viewport.InverseTransformPoint(target.transform.position + (Vector3.up * elementPadding)));

    }
}
