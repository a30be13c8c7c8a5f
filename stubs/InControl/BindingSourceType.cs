// Stand-in for InControl's BindingSourceType: which kind of input a binding reads.
namespace InControl
{
	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource
	}
}
