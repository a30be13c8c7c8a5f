// Stand-in for InControl's InControlInputModule: the EventSystem's input module that drives UI
// selection from a pad: its direction (d-pad, else left stick) moves the selection to the nearest
// usable Selectable that way, repeating while held, and the submit button submits the selected
// object. It reads Device when set, else the active device. Mouse clicks reach the UI through the
// engine stand-in's pointer; allowMouseInput and focusOnMouseHover are kept for it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InControl
{
	public class InControlInputModule : BaseInputModule
	{
		public InputControlType submitButton = InputControlType.Action1;
		public float analogMoveThreshold = 0.5f;
		public float moveRepeatFirstDuration = 0.8f;
		public float moveRepeatDelayDuration = 0.1f;
		public bool allowMouseInput = true;
		public bool focusOnMouseHover = false;

		[NonSerialized] InputDevice m_Device;
		[NonSerialized] Vector2 m_HeldDirection;
		[NonSerialized] float m_NextRepeatTime;

		/// <summary>The device the UI follows; null follows InputManager.ActiveDevice.</summary>
		public InputDevice Device
		{
			get { return m_Device; }
			set { m_Device = value; }
		}

		InputDevice ReadDevice
		{
			get { return m_Device != null ? m_Device : InputManager.ActiveDevice; }
		}

		internal override void OnEngineUpdate()
		{
			EventSystem eventSystem = GetComponent<EventSystem>();
			if (eventSystem == null || !eventSystem.isActiveAndEnabled || eventSystem.currentInputModule != this)
				return;
			InputDevice device = ReadDevice;
			Move(eventSystem, device);
			if (device.GetControl(submitButton).WasPressed && eventSystem.currentSelectedGameObject != null)
			{
				BaseEventData data = new BaseEventData(eventSystem);
				ExecuteEvents.Execute<ISubmitHandler>(eventSystem.currentSelectedGameObject, h => h.OnSubmit(data));
			}
		}

		void Move(EventSystem eventSystem, InputDevice device)
		{
			Vector2 raw = device.Direction.Value;
			Vector2 direction = Vector2.zero;
			if (Mathf.Abs(raw.x) >= analogMoveThreshold || Mathf.Abs(raw.y) >= analogMoveThreshold)
			{
				// The stronger axis decides, as on a grid of buttons.
				direction = Mathf.Abs(raw.x) > Mathf.Abs(raw.y)
					? new Vector2(Mathf.Sign(raw.x), 0f)
					: new Vector2(0f, Mathf.Sign(raw.y));
			}
			if (direction == Vector2.zero)
			{
				m_HeldDirection = Vector2.zero;
				return;
			}
			float now = Time.unscaledTime;
			if (direction == m_HeldDirection && now < m_NextRepeatTime)
				return;
			m_NextRepeatTime = now + (direction == m_HeldDirection ? moveRepeatDelayDuration : moveRepeatFirstDuration);
			m_HeldDirection = direction;

			GameObject selected = eventSystem.currentSelectedGameObject;
			if (selected == null)
				return;
			Selectable next = FindSelectable(selected, new Vector3(direction.x, direction.y, 0f));
			if (next != null)
				eventSystem.SetSelectedGameObject(next.gameObject);
		}

		/// <summary>
		/// The usable Selectable that lies most nearly in the direction from the selected object,
		/// nearer ones first: the greatest (distance along the direction) / (distance squared).
		/// </summary>
		static Selectable FindSelectable(GameObject from, Vector3 direction)
		{
			Vector3 origin = from.transform.position;
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable candidate in FindObjectsOfType<Selectable>())
			{
				if (candidate.gameObject == from || !candidate.IsUsable())
					continue;
				Vector3 offset = candidate.transform.position - origin;
				float along = Vector3.Dot(direction, offset);
				if (along <= 0f)
					continue;
				float score = along / offset.sqrMagnitude;
				if (score > bestScore)
				{
					bestScore = score;
					best = candidate;
				}
			}
			return best;
		}
	}
}
