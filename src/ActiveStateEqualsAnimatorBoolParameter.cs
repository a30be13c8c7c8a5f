/*
 * Mirrors a GameFlow animator bool into this object's active state, inverted when equalsOpposite
 * is set.
 */
using UnityEngine;

public class ActiveStateEqualsAnimatorBoolParameter : MonoBehaviour {

	public string animatorBoolParameter;
	public bool equalsOpposite;

	private void Update() {
		if (equalsOpposite) {
			gameObject.SetActive(!GameFlow.animator.GetBool(animatorBoolParameter));
		} else {
			gameObject.SetActive(GameFlow.animator.GetBool(animatorBoolParameter));
		}
	}

	private void Awake() {
		// Keeps the check running while the object is inactive, when Update stops, so the object
		// can turn itself back on.
		Application.onBeforeRender += Update;
	}

	private void OnDestroy() {
		Application.onBeforeRender -= Update;
	}





}
