/*
 * Component for the pause menu canvas, holding a field for a previously selected object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseMenuCanvas : MonoBehaviour {

    GameObject previouslySelectedGameObject;

    void OnEnable () {
    }

    private void OnDisable () {
    }
}
