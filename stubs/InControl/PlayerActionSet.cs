// Stand-in for InControl's PlayerActionSet: the base of a game's set of actions. A subclass makes
// its actions (CreatePlayerAction, CreateTwoAxisPlayerAction) and their default bindings; the set
// reads pad bindings from its Device (or the active device when it has none), is updated once a
// frame by the InputManager, listens for new bindings, and saves/loads its bindings as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		const string SaveHeader = "InControlBindings 1";

		readonly List<PlayerAction> m_Actions = new List<PlayerAction>();
		readonly List<PlayerTwoAxisAction> m_TwoAxisActions = new List<PlayerTwoAxisAction>();
		readonly BindingListener m_Listener = new BindingListener();

		protected PlayerActionSet()
		{
			Enabled = true;
			ListenOptions = new BindingListenOptions();
			InputManager.AddActionSet(this);
		}

		/// <summary>The device whose controls the pad bindings read; null means the active device.</summary>
		public InputDevice Device { get; set; }

		/// <summary>Device when set, else InputManager.ActiveDevice.</summary>
		public InputDevice ActiveDevice
		{
			get { return Device != null ? Device : InputManager.ActiveDevice; }
		}

		public ReadOnlyCollection<PlayerAction> Actions { get { return m_Actions.AsReadOnly(); } }

		/// <summary>While false every action reads 0.</summary>
		public bool Enabled { get; set; }

		public BindingListenOptions ListenOptions { get; set; }

		/// <summary>The kind of binding that last gave one of the actions a value.</summary>
		public BindingSourceType LastInputType { get; private set; }

		internal PlayerAction ListeningAction { get; private set; }

		public PlayerAction CreatePlayerAction(string name)
		{
			return new PlayerAction(name, this);
		}

		public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			PlayerTwoAxisAction action = new PlayerTwoAxisAction(this, negativeX, positiveX, negativeY, positiveY);
			m_TwoAxisActions.Add(action);
			return action;
		}

		internal void AddPlayerAction(PlayerAction action)
		{
			foreach (PlayerAction existing in m_Actions)
			{
				if (existing.Name == action.Name)
					throw new InvalidOperationException("Action '" + action.Name + "' already exists in this set.");
			}
			m_Actions.Add(action);
		}

		public PlayerAction GetPlayerActionByName(string name)
		{
			foreach (PlayerAction action in m_Actions)
			{
				if (action.Name == name)
					return action;
			}
			return null;
		}

		/// <summary>The set is no longer updated; its actions drop to 0.</summary>
		public void Destroy()
		{
			InputManager.RemoveActionSet(this);
			ListeningAction = null;
			foreach (PlayerAction action in m_Actions)
				action.ClearState();
			foreach (PlayerTwoAxisAction action in m_TwoAxisActions)
				action.ClearState();
		}

		/// <summary>Every action back to its default bindings.</summary>
		public void Reset()
		{
			foreach (PlayerAction action in m_Actions)
				action.ResetBindings();
		}

		internal void StartListening(PlayerAction action)
		{
			ListeningAction = action;
			m_Listener.Restart(ListenOptions, ActiveDevice);
		}

		internal void StopListening()
		{
			ListeningAction = null;
		}

		/// <summary>
		/// The bindings of every action as text, one entry a line: "Action NAME", then a line for
		/// each of its bindings ("Key LeftShift+A", "Device Action1", "Mouse LeftButton").
		/// </summary>
		public string Save()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(SaveHeader).Append('\n');
			foreach (PlayerAction action in m_Actions)
			{
				sb.Append("Action ").Append(action.Name).Append('\n');
				foreach (BindingSource binding in action.Bindings)
				{
					string kind = binding is KeyBindingSource ? "Key" : binding is DeviceBindingSource ? "Device" : "Mouse";
					sb.Append(kind).Append(' ').Append(binding.Save()).Append('\n');
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Takes the bindings of the actions named in text that Save wrote; actions it does not name
		/// keep theirs. Text in another form is ignored with a warning.
		/// </summary>
		public void Load(string data)
		{
			if (string.IsNullOrEmpty(data))
				return;
			string[] lines = data.Replace("\r", "").Split('\n');
			if (lines[0].Trim() != SaveHeader)
			{
				Debug.LogWarning("InControl: the saved bindings are not in a known form; the current ones are kept.");
				return;
			}
			PlayerAction current = null;
			List<BindingSource> bindings = new List<BindingSource>();
			for (int i = 1; i <= lines.Length; i++)
			{
				string line = i < lines.Length ? lines[i] : "Action ";
				int space = line.IndexOf(' ');
				if (space < 0)
					continue;
				string kind = line.Substring(0, space);
				string rest = line.Substring(space + 1);
				if (kind == "Action")
				{
					if (current != null)
						current.Load(bindings);
					current = i < lines.Length ? GetPlayerActionByName(rest) : null;
					bindings.Clear();
				}
				else
				{
					BindingSource binding = BindingSource.Parse(kind, rest);
					if (binding != null)
						bindings.Add(binding);
				}
			}
		}

		/// <summary>Once a frame: listening first, then every action's value from its bindings.</summary>
		internal void Update()
		{
			InputDevice device = ActiveDevice;
			PlayerAction listening = ListeningAction;
			if (listening != null)
			{
				BindingSource found = m_Listener.Detect(ListenOptions, device);
				if (found != null)
				{
					listening.BindingFound(found);
					if (ListeningAction != null)
						m_Listener.Restart(ListenOptions, ActiveDevice);
				}
			}

			// While listening, the actions read 0, so the key given for the binding does nothing else.
			bool reading = Enabled && ListeningAction == null && listening == null;
			foreach (PlayerAction action in m_Actions)
			{
				float value = reading ? action.ReadBindings(device) : 0f;
				action.Commit(value);
				if (value != 0f)
					LastInputType = action.LastInputType;
			}
			foreach (PlayerTwoAxisAction action in m_TwoAxisActions)
				action.Update();
		}
	}
}
