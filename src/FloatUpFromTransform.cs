using UnityEngine;

/// <summary>Simple script that moves an object up a certain distance, available to call from other scripts.</summary>
public class FloatUpFromTransform : MonoBehaviour 
{
	/// <summary>The transform where the object will start from.</summary>
	public Transform targetTransform;
	/// <summary>The distance the object will move.</summary>
	public float distance;
	/// <summary>The time it takes the object get to his final position.</summary>
	public float time;

	/// <summary>
	/// Method that activates the object and sets it transform to the objective transform
	/// then it makes him float up a certaint distance and deactivates it after a certain time.
	/// </summary>
	/// <param name="timeToDeactivate">Float var that is the time the object will stay active.</param>
	public void StartFloat(float timeToDeactivate)
	{
		this.gameObject.SetActive(true);
		this.transform.position 		= targetTransform.position;
		this.transform.rotation			= Quaternion.identity;
		this.transform.SetParent(null);

		// The target is read after the move, so the object rises from targetTransform: start y 2
		// with distance 3 ends at y 5. The elastic ease overshoots before settling.
		iTween.MoveTo(gameObject, iTween.Hash ("position", transform.position + Vector3.up * (distance), "time", time, "easetype", iTween.EaseType.easeOutElastic));
		// Called by name, so renaming Deactivate breaks it. Repeat calls do not cancel an earlier
		// pending one.
		this.Invoke("Deactivate", timeToDeactivate);
	}
    
	/// <summary>
	/// Method that deactivates the object.
	/// </summary>
	public void Deactivate()
	{
		this.gameObject.SetActive(false);
	}
}
