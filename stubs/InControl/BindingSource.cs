// Stand-in for InControl's BindingSource: one input an action is bound to (keys, a pad control or a
// mouse button). Two sources are equal when they read the same input.
namespace InControl
{
	public abstract class BindingSource
	{
		/// <summary>What the input is called, e.g. "A", "Left Shift", "Left Stick Up".</summary>
		public abstract string Name { get; }

		/// <summary>What the input is on: "Keyboard", "Mouse" or the pad.</summary>
		public abstract string DeviceName { get; }

		public abstract BindingSourceType BindingSourceType { get; }

		/// <summary>The input's value now (0..1); pad controls are read from the given device.</summary>
		public abstract float GetValue(InputDevice device);

		public abstract bool Equals(BindingSource other);

		/// <summary>The text that Save writes for this source, read back by Parse.</summary>
		internal abstract string Save();

		internal static BindingSource Parse(string kind, string data)
		{
			switch (kind)
			{
				case "Key": return KeyBindingSource.Parse(data);
				case "Device": return DeviceBindingSource.Parse(data);
				case "Mouse": return MouseBindingSource.Parse(data);
				default: return null;
			}
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as BindingSource);
		}

		public override int GetHashCode()
		{
			return Save().GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}

		public static bool operator ==(BindingSource a, BindingSource b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return false;
			return a.Equals(b);
		}

		public static bool operator !=(BindingSource a, BindingSource b)
		{
			return !(a == b);
		}
	}
}
