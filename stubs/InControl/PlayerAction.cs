// Stand-in for InControl's PlayerAction: a named action of a PlayerActionSet whose value each frame
// is the strongest of its bindings (keys, pad controls, mouse buttons). It keeps default bindings to
// reset to, and can listen for a new binding (found by the set's listener, checked against the set's
// ListenOptions, then added or put in place of the binding being replaced).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public class PlayerAction : OneAxisInputControl
	{
		readonly List<BindingSource> m_DefaultBindings = new List<BindingSource>();
		readonly List<BindingSource> m_Bindings = new List<BindingSource>();
		BindingSource m_ReplaceBinding;

		public PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			Owner = owner;
			owner.AddPlayerAction(this);
		}

		public string Name { get; private set; }

		public PlayerActionSet Owner { get; private set; }

		public ReadOnlyCollection<BindingSource> Bindings { get { return m_Bindings.AsReadOnly(); } }

		/// <summary>The kind of binding that gave the action its value most recently.</summary>
		public BindingSourceType LastInputType { get; private set; }

		public void AddDefaultBinding(params Key[] keys)
		{
			AddDefaultBinding(new KeyBindingSource(keys));
		}

		public void AddDefaultBinding(InputControlType control)
		{
			AddDefaultBinding(new DeviceBindingSource(control));
		}

		public void AddDefaultBinding(Mouse control)
		{
			AddDefaultBinding(new MouseBindingSource(control));
		}

		/// <summary>Adds a binding that Reset brings back; it is bound now too.</summary>
		public void AddDefaultBinding(BindingSource binding)
		{
			if (binding == null || m_DefaultBindings.Contains(binding))
				return;
			m_DefaultBindings.Add(binding);
			AddBinding(binding);
		}

		public bool HasBinding(BindingSource binding)
		{
			return binding != null && m_Bindings.Contains(binding);
		}

		public bool AddBinding(BindingSource binding)
		{
			if (binding == null || HasBinding(binding))
				return false;
			m_Bindings.Add(binding);
			return true;
		}

		public bool RemoveBinding(BindingSource binding)
		{
			return binding != null && m_Bindings.Remove(binding);
		}

		public void ClearBindings()
		{
			m_Bindings.Clear();
		}

		/// <summary>Back to the default bindings.</summary>
		public void ResetBindings()
		{
			m_Bindings.Clear();
			m_Bindings.AddRange(m_DefaultBindings);
		}

		public bool IsListeningForBinding { get { return Owner.ListeningAction == this; } }

		/// <summary>Listens for a new binding to put in the place of this one.</summary>
		public void ListenForBindingReplacing(BindingSource binding)
		{
			m_ReplaceBinding = binding;
			Owner.StartListening(this);
		}

		public void StopListeningForBinding()
		{
			if (IsListeningForBinding)
				Owner.StopListening();
			m_ReplaceBinding = null;
		}

		/// <summary>What the set's listener found while this action listened.</summary>
		internal void BindingFound(BindingSource binding)
		{
			BindingListenOptions options = Owner.ListenOptions;
			if (options.OnBindingFound != null && !options.OnBindingFound(this, binding))
				return;

			if (HasBinding(binding) && binding != m_ReplaceBinding)
			{
				Reject(binding, BindingSourceRejectionType.DuplicateBindingOnAction);
				return;
			}
			if (!options.AllowDuplicateBindingsPerSet)
			{
				List<PlayerAction> holders = new List<PlayerAction>();
				foreach (PlayerAction action in Owner.Actions)
				{
					if (action != this && action.HasBinding(binding))
						holders.Add(action);
				}
				if (holders.Count > 0)
				{
					if (!options.UnsetDuplicateBindingsOnSet)
					{
						Reject(binding, BindingSourceRejectionType.DuplicateBindingOnActionSet);
						return;
					}
					foreach (PlayerAction holder in holders)
						holder.RemoveBinding(binding);
				}
			}

			BindingSource replace = m_ReplaceBinding;
			StopListeningForBinding();
			int index = replace == null ? -1 : m_Bindings.IndexOf(replace);
			if (index >= 0)
			{
				m_Bindings[index] = binding;
			}
			else
			{
				m_Bindings.Add(binding);
				while (options.MaxAllowedBindings > 0 && m_Bindings.Count > options.MaxAllowedBindings)
					m_Bindings.RemoveAt(0);
			}
			if (options.OnBindingAdded != null)
				options.OnBindingAdded(this, binding);
		}

		void Reject(BindingSource binding, BindingSourceRejectionType reason)
		{
			BindingListenOptions options = Owner.ListenOptions;
			if (options.OnBindingRejected != null)
				options.OnBindingRejected(this, binding, reason);
		}

		/// <summary>The strongest binding's value now (0 when none is held).</summary>
		internal float ReadBindings(InputDevice device)
		{
			float value = 0f;
			for (int i = 0; i < m_Bindings.Count; i++)
			{
				float v = m_Bindings[i].GetValue(device);
				if (Mathf.Abs(v) > Mathf.Abs(value))
				{
					value = v;
					LastInputType = m_Bindings[i].BindingSourceType;
				}
			}
			return value;
		}

		internal void Load(List<BindingSource> bindings)
		{
			m_Bindings.Clear();
			foreach (BindingSource binding in bindings)
				AddBinding(binding);
		}
	}
}
