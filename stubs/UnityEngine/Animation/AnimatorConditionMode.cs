// Stand-in for Unity's AnimatorConditionMode and AnimatorCondition (UnityEditor.Animations): a test on one animator parameter.
using System;

namespace UnityEngine
{
    public enum AnimatorConditionMode
    {
        If = 1,
        IfNot = 2,
        Greater = 3,
        Less = 4,
        Equals = 6,
        NotEqual = 7
    }

    [Serializable]
    public class AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;
    }
}
