/*
 * Shakes the position for half a second, by up to intensity on each axis.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour {

	public void Shake(float intensity)
    {
        iTween.ShakePosition(gameObject, Vector3.one * intensity, .5f);
    }
}
