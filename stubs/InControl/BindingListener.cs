// Part of the InControl stand-in: what a listening action set uses to find the input the player
// gives for a new binding. It first waits until nothing is held, then takes the first key (with the
// modifiers held with it, unless modifiers count as keys of their own), mouse button or pad control
// pressed, and reports it once it is let go, so the new binding does not fire on that press.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	internal class BindingListener
	{
		static readonly InputControlType[] s_PadControls =
		{
			InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
			InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftTrigger, InputControlType.RightTrigger,
			InputControlType.LeftStickButton, InputControlType.RightStickButton,
			InputControlType.DPadUp, InputControlType.DPadDown, InputControlType.DPadLeft, InputControlType.DPadRight,
			InputControlType.LeftStickUp, InputControlType.LeftStickDown, InputControlType.LeftStickLeft, InputControlType.LeftStickRight,
			InputControlType.RightStickUp, InputControlType.RightStickDown, InputControlType.RightStickLeft, InputControlType.RightStickRight,
			InputControlType.Start, InputControlType.Back, InputControlType.Select, InputControlType.Menu, InputControlType.Options
		};

		const float PressThreshold = 0.5f;

		bool m_WaitForRelease;
		readonly List<Key> m_Keys = new List<Key>();
		BindingSource m_Candidate;

		/// <summary>Starts afresh; what is held now must be let go before it counts.</summary>
		internal void Restart(BindingListenOptions options, InputDevice device)
		{
			m_WaitForRelease = AnyHeld(options, device);
			m_Keys.Clear();
			m_Candidate = null;
		}

		/// <summary>The binding given, once it is let go; null until then.</summary>
		internal BindingSource Detect(BindingListenOptions options, InputDevice device)
		{
			if (m_WaitForRelease)
			{
				if (AnyHeld(options, device))
					return null;
				m_WaitForRelease = false;
			}

			if (m_Candidate == null && options.IncludeKeys)
			{
				CollectKeys(options.IncludeModifiersAsFirstClassKeys);
				if (m_Keys.Count > 0)
				{
					for (int i = 0; i < m_Keys.Count; i++)
					{
						if (KeyInfo.IsHeld(m_Keys[i]))
							return null;
					}
					KeyBindingSource keys = new KeyBindingSource(m_Keys.ToArray());
					m_Keys.Clear();
					return keys;
				}
			}

			if (m_Candidate == null)
				m_Candidate = PressedOther(options, device);
			if (m_Candidate != null && m_Candidate.GetValue(device) < PressThreshold)
			{
				BindingSource found = m_Candidate;
				m_Candidate = null;
				return found;
			}
			return null;
		}

		void CollectKeys(bool modifiersAsKeys)
		{
			bool haveKey = false;
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (modifiersAsKeys || !KeyInfo.IsModifier(m_Keys[i]))
					haveKey = true;
			}
			Key[] keys = KeyInfo.PhysicalKeys;
			for (int i = 0; i < keys.Length; i++)
			{
				Key key = keys[i];
				if (!KeyInfo.IsHeld(key))
					continue;
				if (modifiersAsKeys)
				{
					// One key alone: the first one pressed.
					if (m_Keys.Count == 0)
						m_Keys.Add(key);
					return;
				}
				if (KeyInfo.IsModifier(key))
				{
					Key either = KeyInfo.ToEitherSide(key);
					if (!m_Keys.Contains(either))
						m_Keys.Insert(0, either);
				}
				else if (!haveKey)
				{
					m_Keys.Add(key);
					haveKey = true;
				}
			}
		}

		static BindingSource PressedOther(BindingListenOptions options, InputDevice device)
		{
			if (options.IncludeMouseButtons)
			{
				for (int button = 0; button < 3; button++)
				{
					if (Input.GetMouseButton(button))
						return new MouseBindingSource((Mouse)(button + 1));
				}
			}
			if (options.IncludeControllers && device != null)
			{
				for (int i = 0; i < s_PadControls.Length; i++)
				{
					if (device.GetControl(s_PadControls[i]).Value >= PressThreshold)
						return new DeviceBindingSource(s_PadControls[i]);
				}
			}
			return null;
		}

		static bool AnyHeld(BindingListenOptions options, InputDevice device)
		{
			if (options.IncludeKeys)
			{
				Key[] keys = KeyInfo.PhysicalKeys;
				for (int i = 0; i < keys.Length; i++)
				{
					if (KeyInfo.IsHeld(keys[i]))
						return true;
				}
			}
			return PressedOther(options, device) != null;
		}
	}
}
