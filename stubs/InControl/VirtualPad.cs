// Part of the InControl stand-in (no InControl type): the pads the host plugs in. Pad N (from 1) is
// an InputDevice attached to the InputManager on first use; the host sets its controls, which the
// game sees from the next InControl update on. Typed command: `pad N CONTROL [VALUE]`.
using System;
using System.Collections.Generic;

namespace InControl
{
	public class VirtualPad : InputDevice
	{
		static readonly Dictionary<int, VirtualPad> s_Pads = new Dictionary<int, VirtualPad>();

		VirtualPad(int number) : base("Pad " + number)
		{
			Number = number;
		}

		public int Number { get; private set; }

		/// <summary>Pad number N, made and attached if it is not attached yet.</summary>
		public static VirtualPad Attach(int number)
		{
			if (number < 1)
				throw new ArgumentOutOfRangeException("number", "Pads are numbered from 1.");
			VirtualPad pad;
			if (!s_Pads.TryGetValue(number, out pad))
			{
				pad = new VirtualPad(number);
				s_Pads[number] = pad;
			}
			if (!pad.IsAttached)
				InputManager.AttachDevice(pad);
			return pad;
		}

		/// <summary>Unplugs pad N (its values drop to 0); it can be attached again as the same device.</summary>
		public static void Detach(int number)
		{
			VirtualPad pad;
			if (s_Pads.TryGetValue(number, out pad) && pad.IsAttached)
				InputManager.DetachDevice(pad);
		}

		/// <summary>
		/// The host's typed command `pad N CONTROL [VALUE]`: CONTROL is an InputControlType name
		/// (Action1, Start, Command, LeftStickX, LeftStickUp, DPadLeft, ...; any case) set to VALUE
		/// (default 1; 0 releases), or "attach" / "detach". False when CONTROL is not known.
		/// </summary>
		public static bool HostCommand(int number, string control, float value)
		{
			if (string.Equals(control, "detach", StringComparison.OrdinalIgnoreCase))
			{
				Detach(number);
				return true;
			}
			if (string.Equals(control, "attach", StringComparison.OrdinalIgnoreCase))
			{
				Attach(number);
				return true;
			}
			InputControlType type;
			if (!Enum.TryParse(control, true, out type) || !Enum.IsDefined(typeof(InputControlType), type) || type == InputControlType.None)
				return false;
			Attach(number).SetControl(type, value);
			return true;
		}

		public void SetControl(InputControlType control, float value)
		{
			SetRawValue(control, value);
		}

		public void SetButton(InputControlType control, bool pressed)
		{
			SetRawValue(control, pressed ? 1f : 0f);
		}

		public void SetLeftStick(float x, float y)
		{
			SetRawValue(InputControlType.LeftStickX, x);
			SetRawValue(InputControlType.LeftStickY, y);
		}

		public void SetRightStick(float x, float y)
		{
			SetRawValue(InputControlType.RightStickX, x);
			SetRawValue(InputControlType.RightStickY, y);
		}

		internal static void ResetPads()
		{
			s_Pads.Clear();
		}
	}
}
