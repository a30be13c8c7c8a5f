// Stand-in for InControl's KeyBindingSource: a key, or keys held together (e.g. Shift + A), read
// from the engine stand-in's keyboard.
using System;
using System.Collections.Generic;

namespace InControl
{
	/// <summary>
	/// Keeps each key once, in the order given, and reads 1 only while every key is held; it saves
	/// as key names joined by "+" for Parse, where InControl itself saves bindings through a binary
	/// writer.
	/// </summary>
	public class KeyBindingSource : BindingSource
	{
		readonly Key[] m_Keys;

		public KeyBindingSource(params Key[] keys)
		{
			List<Key> distinct = new List<Key>();
			if (keys != null)
			{
				foreach (Key key in keys)
				{
					if (key != Key.None && !distinct.Contains(key))
						distinct.Add(key);
				}
			}
			m_Keys = distinct.ToArray();
		}

		public override string Name
		{
			get
			{
				string[] names = new string[m_Keys.Length];
				for (int i = 0; i < m_Keys.Length; i++)
					names[i] = KeyInfo.DisplayName(m_Keys[i]);
				return string.Join(" + ", names);
			}
		}

		public override string DeviceName { get { return "Keyboard"; } }

		public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }

		/// <summary>1 while all the keys are held, else 0.</summary>
		public override float GetValue(InputDevice device)
		{
			if (m_Keys.Length == 0)
				return 0f;
			for (int i = 0; i < m_Keys.Length; i++)
			{
				if (!KeyInfo.IsHeld(m_Keys[i]))
					return 0f;
			}
			return 1f;
		}

		/// <summary>Equal when both hold the same keys, whatever their order.</summary>
		public override bool Equals(BindingSource other)
		{
			KeyBindingSource keys = other as KeyBindingSource;
			if (ReferenceEquals(keys, null) || keys.m_Keys.Length != m_Keys.Length)
				return false;
			for (int i = 0; i < m_Keys.Length; i++)
			{
				if (Array.IndexOf(keys.m_Keys, m_Keys[i]) < 0)
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 17;
			for (int i = 0; i < m_Keys.Length; i++)
				hash += (int)m_Keys[i] * 31;
			return hash;
		}

		internal override string Save()
		{
			string[] names = new string[m_Keys.Length];
			for (int i = 0; i < m_Keys.Length; i++)
				names[i] = m_Keys[i].ToString();
			return string.Join("+", names);
		}

		internal static KeyBindingSource Parse(string data)
		{
			List<Key> keys = new List<Key>();
			foreach (string part in data.Split('+'))
			{
				Key key;
				if (!Enum.TryParse(part.Trim(), out key) || !Enum.IsDefined(typeof(Key), key) || key == Key.None)
					return null;
				keys.Add(key);
			}
			return keys.Count == 0 ? null : new KeyBindingSource(keys.ToArray());
		}
	}
}
