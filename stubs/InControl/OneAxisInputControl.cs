// Stand-in for InControl's OneAxisInputControl: a value updated once a frame, pressed while it is
// not 0, with WasPressed/WasReleased true on the one frame the pressed state changes.
using UnityEngine;

namespace InControl
{
	public class OneAxisInputControl
	{
		float m_Value;
		bool m_State;
		bool m_LastState;

		public float Value { get { return m_Value; } }

		public bool IsPressed { get { return m_State; } }

		public bool WasPressed { get { return m_State && !m_LastState; } }

		public bool WasReleased { get { return !m_State && m_LastState; } }

		internal void Commit(float value)
		{
			m_LastState = m_State;
			m_Value = value;
			m_State = Mathf.Abs(value) > 0f;
		}

		/// <summary>Back to 0 with no press or release pending.</summary>
		internal void ClearState()
		{
			m_Value = 0f;
			m_State = m_LastState = false;
		}

		public static implicit operator bool(OneAxisInputControl control)
		{
			return control != null && control.IsPressed;
		}
	}
}
