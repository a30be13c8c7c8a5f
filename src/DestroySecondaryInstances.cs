/*
 * Keeps one instance alive: the first Awake claims primaryInstance, and any later instance
 * destroys its own GameObject on Awake and on every active scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DestroySecondaryInstances : MonoBehaviour
{
    public static DestroySecondaryInstances primaryInstance;

    void Awake()
    {
        SetPrimaryInstance();
        DestroyOtherInstances();
        // Removing first stops the handler from being added twice to the static event.
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
    }

    void OnDestroy()
    {
        // Unsubscribes so the static event no longer calls into a destroyed object.
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        DestroyOtherInstances();
    }

    private void SetPrimaryInstance()
    {
        // Unity's == treats a destroyed primary as null, so a new instance can then take its
        // place.
        if (primaryInstance == null)
        {
            primaryInstance = this;
        }
    }

    private void DestroyOtherInstances()
    {
        if (primaryInstance != null && primaryInstance != this)
        {
            Debug.LogError("Destroying " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
