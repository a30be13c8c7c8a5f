// Stand-in for Unity's AnimatorStateTransition (UnityEditor.Animations): from a state (or "Any State") to a state,
// taken when all its conditions hold and, with hasExitTime, once the state's normalized time reaches exitTime.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorControllerTransition
    {
        public const string AnyState = "Any State";

        /// <summary>Source state name, or "Any State" (never taken into the current state).</summary>
        public string from;
        public string to;
        public bool hasExitTime;
        public float exitTime = 1f;
        public List<AnimatorCondition> conditions = new List<AnimatorCondition>();

        public AnimatorControllerTransition AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditions.Add(new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter });
            return this;
        }
    }
}
