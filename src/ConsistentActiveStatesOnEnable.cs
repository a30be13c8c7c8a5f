/*
 * On Awake it walks the whole child hierarchy once and records each descendant's own active flag;
 * on every enable it puts those flags back, so children toggled while this object was off come
 * back as they were recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsistentActiveStatesOnEnable : MonoBehaviour
{
    private List<bool> activeStatesOnAwake;
    private List<GameObject> gameObjects;

    void Awake()
    {
        activeStatesOnAwake = new List<bool>();
        gameObjects = new List<GameObject>();
        GetActiveStates(transform);
    }

    void OnEnable()
    {
        SetActiveStates();
    }

    private void GetActiveStates(Transform currentTarget)
    {
        // The root is skipped, so only descendants are stored, and the two lists stay parallel by
        // index.
        if(currentTarget != transform)
        {
            activeStatesOnAwake.Add(currentTarget.gameObject.activeSelf);
            gameObjects.Add(currentTarget.gameObject);
        }
        
        if(currentTarget.childCount > 0)
        {
            for(int i = 0; i < currentTarget.childCount; i++)
            {
                GetActiveStates(currentTarget.GetChild(i));
            }
        }
    }

    private void SetActiveStates()
    {
        for(int i = 0; i < activeStatesOnAwake.Count; i++)
        {
            // Children destroyed since Awake compare equal to null in Unity and are passed over.
            if(gameObjects[i] != null)
            {
                gameObjects[i].SetActive(activeStatesOnAwake[i]);
            }
        }
    }
}
