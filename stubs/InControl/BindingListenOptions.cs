// Stand-in for InControl's BindingListenOptions: what an action listening for a new binding accepts,
// and the callbacks told when a binding is found, added or rejected.
using System;

namespace InControl
{
	public class BindingListenOptions
	{
		public bool IncludeControllers = true;
		public bool IncludeMouseButtons = false;
		public bool IncludeKeys = true;
		/// <summary>When true a modifier (e.g. Left Shift) is bound on its own; else it joins the next key as a combo.</summary>
		public bool IncludeModifiersAsFirstClassKeys = false;
		/// <summary>Most bindings an action keeps; 0 for no limit (the oldest goes first).</summary>
		public uint MaxAllowedBindings = 0;
		public bool AllowDuplicateBindingsPerSet = false;
		/// <summary>When true a binding taken by another action of the set is removed from it instead of refused.</summary>
		public bool UnsetDuplicateBindingsOnSet = false;

		/// <summary>Asked first; returning false refuses the binding (listening goes on unless stopped).</summary>
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public Action<PlayerAction, BindingSource> OnBindingAdded;
		public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
	}

	/// <summary>Why a found binding was refused.</summary>
	public enum BindingSourceRejectionType
	{
		None,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet
	}
}
