// Stand-in for InControl's InputDevice: a pad with buttons, triggers, sticks and a d-pad, updated once
// a frame from the raw values set on it (by the host, through VirtualPad). Sticks have a radial dead
// zone of 0.2; each stick direction is the positive part of its axis; Command is any of Start, Back,
// Select, Menu and Options.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		const float StickDeadZone = 0.2f;

		/// <summary>The device standing for "no device": never attached, every control at 0.</summary>
		public static readonly InputDevice Null = new InputDevice("None");

		readonly Dictionary<InputControlType, InputControl> m_Controls = new Dictionary<InputControlType, InputControl>();
		readonly Dictionary<InputControlType, float> m_Raw = new Dictionary<InputControlType, float>();

		public InputDevice(string name)
		{
			Name = name;
			foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
			{
				if (type != InputControlType.None)
					m_Controls[type] = new InputControl(type);
			}
			LeftStick = new TwoAxisInputControl();
			RightStick = new TwoAxisInputControl();
			DPad = new TwoAxisInputControl();
			Direction = new TwoAxisInputControl();
		}

		public string Name { get; protected set; }

		public bool IsAttached { get; internal set; }

		/// <summary>The InputManager update tick at which this device last had a press or a stick move.</summary>
		internal ulong LastInputTick { get; private set; }

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Command { get { return GetControl(InputControlType.Command); } }

		public TwoAxisInputControl LeftStick { get; private set; }
		public TwoAxisInputControl RightStick { get; private set; }
		public TwoAxisInputControl DPad { get; private set; }

		/// <summary>The d-pad when it is pressed, else the left stick.</summary>
		public TwoAxisInputControl Direction { get; private set; }

		public InputControl GetControl(InputControlType type)
		{
			InputControl control;
			return m_Controls.TryGetValue(type, out control) ? control : InputControl.Null;
		}

		/// <summary>Sets both motors to intensity (0..1).</summary>
		public void Vibrate(float intensity)
		{
			Vibrate(intensity, intensity);
		}

		public void Vibrate(float leftMotor, float rightMotor)
		{
			LeftVibration = Mathf.Clamp01(leftMotor);
			RightVibration = Mathf.Clamp01(rightMotor);
		}

		public void StopVibration()
		{
			Vibrate(0f, 0f);
		}

		/// <summary>The motor strengths last asked for (a pad here has no motors to turn).</summary>
		public float LeftVibration { get; private set; }
		public float RightVibration { get; private set; }

		/// <summary>The raw value of a control for the next update. A stick direction sets its axis.</summary>
		protected void SetRawValue(InputControlType type, float value)
		{
			switch (type)
			{
				case InputControlType.LeftStickLeft: m_Raw[InputControlType.LeftStickX] = -value; break;
				case InputControlType.LeftStickRight: m_Raw[InputControlType.LeftStickX] = value; break;
				case InputControlType.LeftStickDown: m_Raw[InputControlType.LeftStickY] = -value; break;
				case InputControlType.LeftStickUp: m_Raw[InputControlType.LeftStickY] = value; break;
				case InputControlType.RightStickLeft: m_Raw[InputControlType.RightStickX] = -value; break;
				case InputControlType.RightStickRight: m_Raw[InputControlType.RightStickX] = value; break;
				case InputControlType.RightStickDown: m_Raw[InputControlType.RightStickY] = -value; break;
				case InputControlType.RightStickUp: m_Raw[InputControlType.RightStickY] = value; break;
				case InputControlType.DPadX:
					m_Raw[InputControlType.DPadLeft] = Mathf.Max(0f, -value);
					m_Raw[InputControlType.DPadRight] = Mathf.Max(0f, value);
					break;
				case InputControlType.DPadY:
					m_Raw[InputControlType.DPadDown] = Mathf.Max(0f, -value);
					m_Raw[InputControlType.DPadUp] = Mathf.Max(0f, value);
					break;
				case InputControlType.None: break;
				default: m_Raw[type] = value; break;
			}
		}

		float Raw(InputControlType type)
		{
			float value;
			return m_Raw.TryGetValue(type, out value) ? value : 0f;
		}

		/// <summary>Once a frame: the raw values become the controls' values.</summary>
		internal void Commit(ulong tick)
		{
			bool input = false;
			foreach (KeyValuePair<InputControlType, InputControl> pair in m_Controls)
			{
				InputControl control = pair.Value;
				control.Commit(Computed(pair.Key));
				if (control.WasPressed)
					input = true;
			}
			LeftStick.Commit(new Vector2(GetControl(InputControlType.LeftStickX).Value, GetControl(InputControlType.LeftStickY).Value));
			RightStick.Commit(new Vector2(GetControl(InputControlType.RightStickX).Value, GetControl(InputControlType.RightStickY).Value));
			DPad.Commit(new Vector2(GetControl(InputControlType.DPadX).Value, GetControl(InputControlType.DPadY).Value));
			Direction.Commit(DPad.IsPressed ? DPad.Value : LeftStick.Value);
			if (input || (LeftStick.HasChanged && LeftStick.IsPressed) || (RightStick.HasChanged && RightStick.IsPressed))
				LastInputTick = tick;
		}

		float Computed(InputControlType type)
		{
			switch (type)
			{
				case InputControlType.LeftStickX: return Stick(InputControlType.LeftStickX, InputControlType.LeftStickY).x;
				case InputControlType.LeftStickY: return Stick(InputControlType.LeftStickX, InputControlType.LeftStickY).y;
				case InputControlType.LeftStickLeft: return Mathf.Max(0f, -Stick(InputControlType.LeftStickX, InputControlType.LeftStickY).x);
				case InputControlType.LeftStickRight: return Mathf.Max(0f, Stick(InputControlType.LeftStickX, InputControlType.LeftStickY).x);
				case InputControlType.LeftStickDown: return Mathf.Max(0f, -Stick(InputControlType.LeftStickX, InputControlType.LeftStickY).y);
				case InputControlType.LeftStickUp: return Mathf.Max(0f, Stick(InputControlType.LeftStickX, InputControlType.LeftStickY).y);
				case InputControlType.RightStickX: return Stick(InputControlType.RightStickX, InputControlType.RightStickY).x;
				case InputControlType.RightStickY: return Stick(InputControlType.RightStickX, InputControlType.RightStickY).y;
				case InputControlType.RightStickLeft: return Mathf.Max(0f, -Stick(InputControlType.RightStickX, InputControlType.RightStickY).x);
				case InputControlType.RightStickRight: return Mathf.Max(0f, Stick(InputControlType.RightStickX, InputControlType.RightStickY).x);
				case InputControlType.RightStickDown: return Mathf.Max(0f, -Stick(InputControlType.RightStickX, InputControlType.RightStickY).y);
				case InputControlType.RightStickUp: return Mathf.Max(0f, Stick(InputControlType.RightStickX, InputControlType.RightStickY).y);
				case InputControlType.DPadX: return Button(InputControlType.DPadRight) - Button(InputControlType.DPadLeft);
				case InputControlType.DPadY: return Button(InputControlType.DPadUp) - Button(InputControlType.DPadDown);
				case InputControlType.Command:
					return Mathf.Max(Mathf.Max(Button(InputControlType.Command), Button(InputControlType.Start)),
						Mathf.Max(Mathf.Max(Button(InputControlType.Back), Button(InputControlType.Select)),
							Mathf.Max(Button(InputControlType.Menu), Button(InputControlType.Options))));
				default: return Button(type);
			}
		}

		float Button(InputControlType type)
		{
			return Mathf.Clamp01(Raw(type));
		}

		/// <summary>A stick's value: nothing inside the dead zone, then rescaled so the rim is still 1.</summary>
		Vector2 Stick(InputControlType xAxis, InputControlType yAxis)
		{
			Vector2 raw = new Vector2(Mathf.Clamp(Raw(xAxis), -1f, 1f), Mathf.Clamp(Raw(yAxis), -1f, 1f));
			float magnitude = raw.magnitude;
			if (magnitude <= StickDeadZone)
				return Vector2.zero;
			float scaled = Mathf.Min(1f, (magnitude - StickDeadZone) / (1f - StickDeadZone));
			return raw / magnitude * scaled;
		}

		/// <summary>Drops every value (for a detach or a reset).</summary>
		internal void ClearState()
		{
			m_Raw.Clear();
			foreach (InputControl control in m_Controls.Values)
				control.ClearState();
			LeftStick.ClearState();
			RightStick.ClearState();
			DPad.ClearState();
			Direction.ClearState();
		}
	}
}
