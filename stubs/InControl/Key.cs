// Stand-in for InControl's Key: the keyboard keys a KeyBindingSource can hold, read from the engine
// stand-in's keyboard (UnityEngine.Input.GetKey). Shift, Alt, Control and Command are either side.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum Key
	{
		None,
		Shift, Alt, Command, Control,
		LeftShift, LeftAlt, LeftCommand, LeftControl,
		RightShift, RightAlt, RightCommand, RightControl,
		Escape,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Backquote, Minus, Equals, Backspace, Tab, LeftBracket, RightBracket, Backslash,
		Semicolon, Quote, Return, Comma, Period, Slash, Space,
		Insert, Delete, Home, End, PageUp, PageDown,
		LeftArrow, UpArrow, RightArrow, DownArrow,
		Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, Pad7, Pad8, Pad9,
		PadDivide, PadMultiply, PadMinus, PadPlus, PadEnter, PadPeriod,
		CapsLock
	}

	/// <summary>The engine key codes behind each Key, and the names shown for them.</summary>
	internal static class KeyInfo
	{
		static Dictionary<Key, KeyCode[]> s_Codes;

		/// <summary>Every key that is one physical key (the either-side modifiers left out).</summary>
		internal static readonly Key[] PhysicalKeys = BuildPhysicalKeys();

		static Key[] BuildPhysicalKeys()
		{
			List<Key> keys = new List<Key>();
			foreach (Key key in Enum.GetValues(typeof(Key)))
			{
				if (key != Key.None && !IsEitherSideModifier(key))
					keys.Add(key);
			}
			return keys.ToArray();
		}

		internal static KeyCode[] Codes(Key key)
		{
			if (s_Codes == null)
			{
				Dictionary<Key, KeyCode[]> codes = new Dictionary<Key, KeyCode[]>();
				foreach (Key k in Enum.GetValues(typeof(Key)))
					codes[k] = Lookup(k);
				s_Codes = codes;
			}
			return s_Codes[key];
		}

		static KeyCode[] Lookup(Key key)
		{
			switch (key)
			{
				case Key.None: return new KeyCode[0];
				case Key.Shift: return new[] { KeyCode.LeftShift, KeyCode.RightShift };
				case Key.Alt: return new[] { KeyCode.LeftAlt, KeyCode.RightAlt };
				case Key.Control: return new[] { KeyCode.LeftControl, KeyCode.RightControl };
				case Key.Command: return new[] { KeyCode.LeftCommand, KeyCode.RightCommand };
			}
			string name = key.ToString();
			if (key == Key.Backquote)
				name = "BackQuote";
			else if (name.Length == 4 && name.StartsWith("Key", StringComparison.Ordinal))
				name = "Alpha" + name[3];
			else if (name.StartsWith("Pad", StringComparison.Ordinal) && name != "PageUp" && name != "PageDown")
				name = "Keypad" + name.Substring(3);
			KeyCode code;
			if (!Enum.TryParse(name, out code))
				throw new InvalidOperationException("No key code for " + key);
			return new[] { code };
		}

		internal static bool IsHeld(Key key)
		{
			KeyCode[] codes = Codes(key);
			for (int i = 0; i < codes.Length; i++)
			{
				if (Input.GetKey(codes[i]))
					return true;
			}
			return false;
		}

		internal static bool IsEitherSideModifier(Key key)
		{
			return key == Key.Shift || key == Key.Alt || key == Key.Control || key == Key.Command;
		}

		internal static bool IsModifier(Key key)
		{
			return IsEitherSideModifier(key) || ToEitherSide(key) != key;
		}

		/// <summary>Left/right Shift, Alt, Control and Command as their either-side key; others unchanged.</summary>
		internal static Key ToEitherSide(Key key)
		{
			switch (key)
			{
				case Key.LeftShift: case Key.RightShift: return Key.Shift;
				case Key.LeftAlt: case Key.RightAlt: return Key.Alt;
				case Key.LeftControl: case Key.RightControl: return Key.Control;
				case Key.LeftCommand: case Key.RightCommand: return Key.Command;
				default: return key;
			}
		}

		/// <summary>The name shown for a key: "A", "5", "Left Shift", "Pad 5", "Up Arrow".</summary>
		internal static string DisplayName(Key key)
		{
			string name = key.ToString();
			if (name.Length == 4 && name.StartsWith("Key", StringComparison.Ordinal))
				return name.Substring(3);
			return Names.Spaced(name);
		}
	}
}
