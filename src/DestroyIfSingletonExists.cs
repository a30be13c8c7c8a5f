/*
 * On enable, destroys its own GameObject if GameObject.Find returns a different object named
 * ObjectName, so the object that already exists is kept.
 */
using UnityEngine;

public class DestroyIfSingletonExists : MonoBehaviour
{

    public string ObjectName = "_TimeKeeper";
    private void OnEnable()
    {
        CheckForObjectAndDestoryIfFound();

    }

    private void CheckForObjectAndDestoryIfFound()
    {
        GameObject objectSearch = GameObject.Find(ObjectName);
        if (objectSearch && objectSearch != this.gameObject)
        {
            Destroy(this.gameObject);
        }
    }
	
}
