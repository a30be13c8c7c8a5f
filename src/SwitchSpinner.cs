/*
 * Rotates its own object about the X euler axis by degreesToRotate over timeToCompleteRotation
 * seconds, flipping a sign between up and down states. A flip is ignored while a rotation is
 * running or when the sign already points the requested way. Both directions add the same
 * rotation.
 */
using UnityEngine;
using System.Collections;

public class SwitchSpinner : MonoBehaviour {

	GameObject objectToFlip;
	Vector3 curEuler;

	Vector3 degreesToRotateVector;
	public float degreesToRotate;
	public float timeToCompleteRotation;

	bool isRunning;
	bool currentDirectionPointing;  //True = UP

	// Use this for initialization
	void Start () {
		objectToFlip = gameObject;

		degreesToRotateVector = new Vector3 (degreesToRotate, 0f, 0f);
		curEuler = objectToFlip.transform.eulerAngles;
	}

	public void FlipSignUp () {
		// The direction flag changes as the coroutine starts, not when it finishes.
		if(!isRunning && !currentDirectionPointing) {
			StartCoroutine (RotateObject (degreesToRotateVector, timeToCompleteRotation));
			currentDirectionPointing = true;
		}
	}

	public void FlipSignDown() {
		if(!isRunning && currentDirectionPointing) {
			StartCoroutine (RotateObject (degreesToRotateVector, timeToCompleteRotation));
			currentDirectionPointing = false;
		}
	}

	/// <summary>
	/// t advances by the frame's share of the total time, so the rotation's length follows
	/// timeToRotate regardless of frame rate.
	/// </summary>
	IEnumerator RotateObject (Vector3 amountToRotate, float timeToRotate) {
		isRunning = true;

		Quaternion fromAngle = objectToFlip.transform.rotation;
		Quaternion toAngle = Quaternion.Euler(objectToFlip.transform.eulerAngles + amountToRotate);
		// The loop stops with t just under 1, so toAngle is set exactly once it ends.
		for(var t = 0f; t < 1; t += Time.deltaTime / timeToRotate) {
			objectToFlip.transform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
			yield return null;
		}
		objectToFlip.transform.rotation = toAngle;

		isRunning = false;
	}
}
