// Stand-in for InControl's InputManager: the attached devices, the active one (the last to be
// pressed or moved; InputDevice.Null when none is attached), and the once-a-frame update of devices
// and then of the player action sets, run before the scripts' Update.
using System;
using System.Collections.Generic;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> s_Devices = new List<InputDevice>();
		static readonly List<PlayerActionSet> s_ActionSets = new List<PlayerActionSet>();
		static InputDevice s_ActiveDevice;
		static ulong s_Tick;

		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;
		public static event Action<InputDevice> OnActiveDeviceChanged;

		/// <summary>When false, devices and actions are not updated.</summary>
		public static bool Enabled = true;

		public static InputDevice ActiveDevice
		{
			get { return s_ActiveDevice == null ? InputDevice.Null : s_ActiveDevice; }
		}

		public static void AttachDevice(InputDevice device)
		{
			if (device == null || device == InputDevice.Null || s_Devices.Contains(device))
				return;
			device.ClearState();
			device.IsAttached = true;
			s_Devices.Add(device);
			if (OnDeviceAttached != null)
				OnDeviceAttached(device);
		}

		public static void DetachDevice(InputDevice device)
		{
			if (device == null || !s_Devices.Remove(device))
				return;
			device.IsAttached = false;
			device.ClearState();
			if (OnDeviceDetached != null)
				OnDeviceDetached(device);
			if (s_ActiveDevice == device)
				SetActiveDevice(MostRecentDevice());
		}

		internal static void AddActionSet(PlayerActionSet set)
		{
			if (!s_ActionSets.Contains(set))
				s_ActionSets.Add(set);
		}

		internal static void RemoveActionSet(PlayerActionSet set)
		{
			s_ActionSets.Remove(set);
		}

		/// <summary>Once a frame, before the scripts' Update.</summary>
		internal static void Update()
		{
			if (!Enabled)
				return;
			s_Tick++;
			for (int i = 0; i < s_Devices.Count; i++)
				s_Devices[i].Commit(s_Tick);

			InputDevice latest = MostRecentDevice();
			if (latest != null && (s_ActiveDevice == null || latest.LastInputTick > s_ActiveDevice.LastInputTick))
				SetActiveDevice(latest);

			// A set's callbacks may make or destroy sets: step over a copy.
			PlayerActionSet[] sets = s_ActionSets.ToArray();
			for (int i = 0; i < sets.Length; i++)
				sets[i].Update();
		}

		static InputDevice MostRecentDevice()
		{
			InputDevice latest = null;
			for (int i = 0; i < s_Devices.Count; i++)
			{
				if (latest == null || s_Devices[i].LastInputTick > latest.LastInputTick)
					latest = s_Devices[i];
			}
			return latest;
		}

		static void SetActiveDevice(InputDevice device)
		{
			if (device == s_ActiveDevice)
				return;
			s_ActiveDevice = device;
			if (OnActiveDeviceChanged != null)
				OnActiveDeviceChanged(ActiveDevice);
		}

		internal static void Reset()
		{
			foreach (InputDevice device in s_Devices)
			{
				device.IsAttached = false;
				device.ClearState();
			}
			s_Devices.Clear();
			s_ActionSets.Clear();
			s_ActiveDevice = null;
			s_Tick = 0;
			Enabled = true;
			OnDeviceAttached = null;
			OnDeviceDetached = null;
			OnActiveDeviceChanged = null;
		}
	}
}
