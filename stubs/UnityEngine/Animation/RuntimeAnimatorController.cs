// Stand-in for Unity's RuntimeAnimatorController (UnityEngine): here a plain description that an Animator runs:
// parameters with defaults, states (name, tag, length, StateMachineBehaviours), transitions with conditions and
// the default state. Built from C# (AddParameter/AddState/AddTransition), or loaded by Resources from a JSON asset
// description: { "asset": "RuntimeAnimatorController", "fields": { "defaultState", "parameters", "states", "transitions" } }
// whose states' "behaviours" are inline { "scriptableObject": "TypeName", "fields": {...} } (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public string defaultState;
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimatorControllerState> states = new List<AnimatorControllerState>();
        public List<AnimatorControllerTransition> transitions = new List<AnimatorControllerTransition>();

        public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p = new AnimatorControllerParameter { name = name, type = type };
            parameters.Add(p);
            return p;
        }

        /// <summary>Adds a state; the first one added is the default state unless defaultState is set.</summary>
        public AnimatorControllerState AddState(string name, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            AnimatorControllerState s = new AnimatorControllerState { name = name, length = length };
            if (behaviours != null)
                s.behaviours.AddRange(behaviours);
            states.Add(s);
            if (string.IsNullOrEmpty(defaultState))
                defaultState = name;
            return s;
        }

        /// <summary>from: a state name, or null / "Any State".</summary>
        public AnimatorControllerTransition AddTransition(string from, string to)
        {
            AnimatorControllerTransition t = new AnimatorControllerTransition { from = from ?? AnimatorControllerTransition.AnyState, to = to };
            transitions.Add(t);
            return t;
        }

        internal AnimatorControllerState FindState(string name)
        {
            if (name == null)
                return null;
            if (name.StartsWith(AnimatorStateInfo.LayerName + ".", StringComparison.Ordinal))
                name = name.Substring(AnimatorStateInfo.LayerName.Length + 1);
            foreach (AnimatorControllerState s in states)
                if (s.name == name)
                    return s;
            return null;
        }
    }
}
