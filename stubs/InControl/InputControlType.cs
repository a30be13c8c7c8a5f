// Stand-in for InControl's InputControlType: the controls of a pad (InputDevice). Command is any of
// Start, Back, Select, Menu and Options; the stick directions are the positive parts of their axes.
namespace InControl
{
	public enum InputControlType
	{
		None,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		LeftTrigger, RightTrigger, LeftBumper, RightBumper,
		Action1, Action2, Action3, Action4,
		Back, Start, Select, Menu, Options,
		Command,
		LeftStickX, LeftStickY, RightStickX, RightStickY, DPadX, DPadY
	}
}
