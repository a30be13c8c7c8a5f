// Stand-in for InControl's DeviceBindingSource: a control of a pad (e.g. Action1), read from the
// action set's device, or from the active device when the set has none.
using System;

namespace InControl
{
	public class DeviceBindingSource : BindingSource
	{
		public DeviceBindingSource(InputControlType control)
		{
			Control = control;
		}

		public InputControlType Control { get; private set; }

		/// <summary>The control's name as a common pad labels it: Action1..4 are A, B, X, Y.</summary>
		public override string Name
		{
			get
			{
				switch (Control)
				{
					case InputControlType.Action1: return "A";
					case InputControlType.Action2: return "B";
					case InputControlType.Action3: return "X";
					case InputControlType.Action4: return "Y";
					default: return Names.Spaced(Control.ToString());
				}
			}
		}

		public override string DeviceName { get { return "Controller"; } }

		public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }

		public override float GetValue(InputDevice device)
		{
			return device == null ? 0f : device.GetControl(Control).Value;
		}

		public override bool Equals(BindingSource other)
		{
			DeviceBindingSource device = other as DeviceBindingSource;
			return !ReferenceEquals(device, null) && device.Control == Control;
		}

		public override int GetHashCode()
		{
			return 1000 + (int)Control;
		}

		internal override string Save()
		{
			return Control.ToString();
		}

		internal static DeviceBindingSource Parse(string data)
		{
			InputControlType control;
			if (!Enum.TryParse(data.Trim(), out control) || !Enum.IsDefined(typeof(InputControlType), control) || control == InputControlType.None)
				return null;
			return new DeviceBindingSource(control);
		}
	}
}
