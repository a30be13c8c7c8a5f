/*
 * Exposes events, assignable in the inspector, that are raised when a collider tagged Player
 * enters or leaves this trigger. It also has a method to raise the enter event directly.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TriggerEnter : UnityEvent {}

[System.Serializable]
public class TriggerExit : UnityEvent {}

public class TriggerEvent : MonoBehaviour {

	public TriggerEnter onTriggerEnter;
	public TriggerExit onTriggerExit;

	void OnTriggerEnter(Collider target) {
		if(target.tag == "Player" && onTriggerEnter != null) {
			onTriggerEnter.Invoke();
		}
	}

	void OnTriggerExit(Collider target) {
		if(target.tag == "Player" && onTriggerExit != null) {
			onTriggerExit.Invoke();
		}
	}

	/// <summary>
	/// Unlike the trigger callback, this does no tag or null check.
	/// </summary>
	public void CallEventTriggerEnter() {
		onTriggerEnter.Invoke();
	}
}
