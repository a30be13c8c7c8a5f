// Stand-in for InControl's MouseBindingSource: a mouse button, read from the engine stand-in's mouse.
using System;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Binds only three buttons; InControl's also binds mouse movement, the scroll wheel and
	/// further buttons.
	/// </summary>
	public class MouseBindingSource : BindingSource
	{
		public MouseBindingSource(Mouse control)
		{
			Control = control;
		}

		public Mouse Control { get; private set; }

		public override string Name
		{
			get
			{
				switch (Control)
				{
					case Mouse.LeftButton: return "Left Mouse Button";
					case Mouse.RightButton: return "Right Mouse Button";
					case Mouse.MiddleButton: return "Middle Mouse Button";
					default: return "None";
				}
			}
		}

		public override string DeviceName { get { return "Mouse"; } }

		public override BindingSourceType BindingSourceType { get { return BindingSourceType.MouseBindingSource; } }

		public override float GetValue(InputDevice device)
		{
			int button = ButtonIndex(Control);
			return button >= 0 && Input.GetMouseButton(button) ? 1f : 0f;
		}

		internal static int ButtonIndex(Mouse control)
		{
			switch (control)
			{
				case Mouse.LeftButton: return 0;
				case Mouse.RightButton: return 1;
				case Mouse.MiddleButton: return 2;
				default: return -1;
			}
		}

		public override bool Equals(BindingSource other)
		{
			MouseBindingSource mouse = other as MouseBindingSource;
			return !ReferenceEquals(mouse, null) && mouse.Control == Control;
		}

		public override int GetHashCode()
		{
			return 2000 + (int)Control;
		}

		/// <summary>
		/// Gives the enum name as text; InControl's writes the control to a BinaryWriter.
		/// </summary>
		internal override string Save()
		{
			return Control.ToString();
		}

		internal static MouseBindingSource Parse(string data)
		{
			Mouse control;
			if (!Enum.TryParse(data.Trim(), out control) || !Enum.IsDefined(typeof(Mouse), control) || control == Mouse.None)
				return null;
			return new MouseBindingSource(control);
		}
	}
}
