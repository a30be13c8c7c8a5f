/*
 * Shows exactly one GameObject from an array, selected by setting objectIndex, or hides them all
 * through DisableAll.
 */
using UnityEngine;

public class ConditionalGameObject : MonoBehaviour
{
    public GameObject[] gameObjects;

    int objectIndexPrivate;

    public int objectIndex
    {
        get { return objectIndexPrivate; }
        set
        {
            objectIndexPrivate = value;
            UpdateObject();
        }
    }

    void UpdateObject()
    {
        // An index at or past the end is stored but changes nothing. A negative index matches no
        // entry, so all objects are hidden. With three objects and index 1, the result is off, on,
        // off.
        if (gameObjects.Length > objectIndex)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                if (i == objectIndex)
                {
                    gameObjects[i].SetActive(true);
                }
                else
                {
                    gameObjects[i].SetActive(false);
                }
            }
        }
    }

    public void DisableAll()
    {
        if (gameObjects.Length > 0)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(false);
            }
        }
    }

}
