// Stand-in for a state of Unity's animator controller (UnityEditor.Animations.AnimatorState): a name, a tag,
// a length in seconds and the StateMachineBehaviours whose copies run while an Animator is in the state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorControllerState
    {
        public string name;
        public string tag = "";
        /// <summary>Length of the state's motion in seconds (Unity gives an empty state 1 s).</summary>
        public float length = 1f;
        /// <summary>Templates: each Animator runs its own copies.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }
}
