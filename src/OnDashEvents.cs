/*
 * Two serializable parameterless UnityEvent types, usable as inspector-assignable event fields.
 */
using UnityEngine.Events;

[System.Serializable]
public class OnDashStartEvent : UnityEvent { }

[System.Serializable]
public class OnDashEndEvent : UnityEvent { }
