// Stand-in for InControl's TwoAxisInputControl: an X/Y pair (a stick, a two-axis action) updated
// once a frame, pressed while it is off centre.
using UnityEngine;

namespace InControl
{
	public class TwoAxisInputControl
	{
		Vector2 m_Value;
		Vector2 m_LastValue;

		public float X { get { return m_Value.x; } }

		public float Y { get { return m_Value.y; } }

		public Vector2 Value { get { return m_Value; } }

		public Vector2 Vector { get { return m_Value; } }

		public bool IsPressed { get { return m_Value != Vector2.zero; } }

		public bool WasReleased { get { return m_Value == Vector2.zero && m_LastValue != Vector2.zero; } }

		public bool HasChanged { get { return m_Value != m_LastValue; } }

		internal void Commit(Vector2 value)
		{
			m_LastValue = m_Value;
			m_Value = value;
		}

		internal void ClearState()
		{
			m_Value = m_LastValue = Vector2.zero;
		}

		public static implicit operator Vector3(TwoAxisInputControl control)
		{
			return control == null ? Vector3.zero : new Vector3(control.X, control.Y, 0f);
		}
	}
}
