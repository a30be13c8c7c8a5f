// InControl's part of the engine stand-in's frame: devices and action sets are updated before the
// scripts' Update; a reset drops the pads, devices and action sets.
namespace UnityEngine
{
	internal static partial class PlayerLoop
	{
		static partial void EarlyUpdateInControl()
		{
			InControl.InputManager.Update();
		}

		static partial void ResetInControl()
		{
			InControl.InputManager.Reset();
			InControl.VirtualPad.ResetPads();
		}
	}
}
