// Stand-in for InControl's InputControl: one control of a device (a button, a trigger, a stick direction).
namespace InControl
{
	public class InputControl : OneAxisInputControl
	{
		/// <summary>A control that never has a value, for what a device lacks.</summary>
		public static readonly InputControl Null = new InputControl(InputControlType.None);

		public InputControl(InputControlType target)
		{
			Target = target;
		}

		public InputControlType Target { get; private set; }
	}
}
