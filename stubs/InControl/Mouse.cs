// Stand-in for InControl's Mouse: the mouse buttons a MouseBindingSource can hold.
namespace InControl
{
	public enum Mouse
	{
		None,
		LeftButton,
		RightButton,
		MiddleButton
	}
}
