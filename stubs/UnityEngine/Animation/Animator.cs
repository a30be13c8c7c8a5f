// Stand-in for Unity's Animator (UnityEngine): runs its RuntimeAnimatorController description with no poses:
// parameters, the current state and copies of its StateMachineBehaviours (OnStateEnter/Update/Exit), transitions
// taken when their conditions hold (a trigger is consumed), Play(name) jumps at the next update.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;

        class Parameter
        {
            public AnimatorControllerParameterType type;
            public float value;
        }

        class State
        {
            public AnimatorControllerState desc;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        [NonSerialized] RuntimeAnimatorController m_Bound;
        [NonSerialized] Dictionary<string, Parameter> m_Parameters;
        [NonSerialized] Dictionary<string, State> m_States;
        [NonSerialized] State m_Current;
        [NonSerialized] float m_NormalizedTime;
        [NonSerialized] string m_PendingState;
        [NonSerialized] float m_PendingTime;
        [NonSerialized] HashSet<string> m_Warned;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public bool isInitialized
        {
            get { return Bind() && isActiveAndEnabled; }
        }

        // ---- parameters ----

        public bool GetBool(string name) { Parameter p = Param(name, false); return p != null && p.value != 0f; }
        public void SetBool(string name, bool value) { Parameter p = Param(name, false); if (p != null) p.value = value ? 1f : 0f; }
        public void SetFloat(string name, float value) { Parameter p = Param(name, true); if (p != null) p.value = p.type == AnimatorControllerParameterType.Int ? (float)(int)value : value; }
        public int GetInteger(string name) { Parameter p = Param(name, true); return p == null ? 0 : (int)p.value; }
        public void SetInteger(string name, int value) { Parameter p = Param(name, true); if (p != null) p.value = value; }
        public void SetTrigger(string name) { SetBool(name, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }

        Parameter Param(string name, bool numeric)
        {
            if (!Bind())
            {
                Warn("", "Animator is not playing an AnimatorController");
                return null;
            }
            Parameter p;
            bool isNumeric = false;
            if (m_Parameters.TryGetValue(name ?? "", out p))
                isNumeric = p.type == AnimatorControllerParameterType.Float || p.type == AnimatorControllerParameterType.Int;
            if (p == null || isNumeric != numeric)
            {
                Warn(name, "Parameter '" + name + "' does not exist.");
                return null;
            }
            return p;
        }

        void Warn(string key, string message)
        {
            if (m_Warned == null)
                m_Warned = new HashSet<string>();
            if (m_Warned.Add(key ?? ""))
                Debug.LogWarning(message + " (" + name + ")");
        }

        // ---- states ----

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex != 0 || !Bind() || m_Current == null)
                return new AnimatorStateInfo();
            return Info(m_Current);
        }

        /// <summary>Goes to the state at the next update (as Unity does); normalizedTime -Infinity keeps a playing state as it is.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!Bind())
            {
                Warn("", "Animator is not playing an AnimatorController");
                return;
            }
            // The layer argument is not read, because this stub runs a single base layer; Unity
            // picks the layer by index, or with -1 plays the first state it finds with that name.
            AnimatorControllerState s = m_Bound.FindState(stateName);
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found (" + stateName + ")");
                return;
            }
            m_PendingState = s.name;
            m_PendingTime = normalizedTime;
        }

        /// <summary>
        /// The info holds only the state's name, so IsName is all it can answer; Unity's
        /// AnimatorStateInfo also reports normalized time, length, tag and hashes.
        /// </summary>
        AnimatorStateInfo Info(State s)
        {
            return new AnimatorStateInfo(s.desc.name);
        }

        static float Length(State s)
        {
            return s.desc.length > 0f ? s.desc.length : 1f;
        }

        /// <summary>Builds the runtime state (parameter defaults, copies of the behaviours) from the controller.</summary>
        bool Bind()
        {
            if (m_Controller == null)
            {
                m_Bound = null;
                return false;
            }
            if (ReferenceEquals(m_Bound, m_Controller))
                return true;
            m_Bound = m_Controller;
            m_Parameters = new Dictionary<string, Parameter>();
            foreach (AnimatorControllerParameter p in m_Bound.parameters)
            {
                float v = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                    : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : (p.defaultBool ? 1f : 0f);
                m_Parameters[p.name] = new Parameter { type = p.type, value = v };
            }
            m_States = new Dictionary<string, State>();
            foreach (AnimatorControllerState d in m_Bound.states)
            {
                State s = new State { desc = d };
                foreach (StateMachineBehaviour b in d.behaviours)
                    if (b != null)
                        s.behaviours.Add(Instantiate(b));
                m_States[d.name] = s;
            }
            m_Current = null;
            m_NormalizedTime = 0f;
            m_PendingState = null;
            return true;
        }

        internal override void OnEngineUpdate()
        {
            if (!Bind())
                return;
            if (m_PendingState != null)
            {
                State target = m_States[m_PendingState];
                float t = m_PendingTime;
                m_PendingState = null;
                if (target != m_Current || !float.IsNegativeInfinity(t))
                    SwitchTo(target, float.IsNegativeInfinity(t) ? 0f : t);
            }
            else if (m_Current == null)
            {
                State first;
                if (m_Bound.defaultState == null || !m_States.TryGetValue(m_Bound.defaultState, out first))
                    return;
                SwitchTo(first, 0f);
            }
            else
            {
                m_NormalizedTime += Time.deltaTime * m_Speed / Length(m_Current);
                Call(m_Current, 1);
            }
            if (m_Current == null || m_PendingState != null || !IsEngineActive())
                return;
            AnimatorControllerTransition taken = FindTransition();
            if (taken != null)
            {
                foreach (AnimatorCondition c in taken.conditions)
                {
                    Parameter p;
                    if (m_Parameters.TryGetValue(c.parameter ?? "", out p) && p.type == AnimatorControllerParameterType.Trigger)
                        p.value = 0f;
                }
                // The switch is instant: the old state exits and the new one enters in this same
                // update, whereas Unity can blend the two states over the transition's duration.
                SwitchTo(m_States[taken.to], 0f);
            }
        }

        AnimatorControllerTransition FindTransition()
        {
            // Unity looks at the Any State transitions before those of the current state.
            for (int pass = 0; pass < 2; pass++)
                foreach (AnimatorControllerTransition t in m_Bound.transitions)
                {
                    bool any = t.from == AnimatorControllerTransition.AnyState;
                    if (pass == 0 ? !any || t.to == m_Current.desc.name : t.from != m_Current.desc.name)
                        continue;
                    if (t.to == null || !m_States.ContainsKey(t.to))
                        continue;
                    if (t.hasExitTime && m_NormalizedTime < t.exitTime)
                        continue;
                    if (Holds(t.conditions))
                        return t;
                }
            return null;
        }

        bool Holds(List<AnimatorCondition> conditions)
        {
            foreach (AnimatorCondition c in conditions)
            {
                Parameter p;
                if (!m_Parameters.TryGetValue(c.parameter ?? "", out p))
                    return false;
                bool ok;
                switch (c.mode)
                {
                    case AnimatorConditionMode.If: ok = p.value != 0f; break;
                    case AnimatorConditionMode.IfNot: ok = p.value == 0f; break;
                    case AnimatorConditionMode.Greater: ok = p.value > c.threshold; break;
                    case AnimatorConditionMode.Less: ok = p.value < c.threshold; break;
                    case AnimatorConditionMode.Equals: ok = p.value == c.threshold; break;
                    default: ok = p.value != c.threshold; break;
                }
                if (!ok)
                    return false;
            }
            return true;
        }

        void SwitchTo(State next, float normalizedTime)
        {
            if (m_Current != null)
                Call(m_Current, 2);
            m_Current = next;
            m_NormalizedTime = normalizedTime;
            Call(next, 0);
        }

        /// <summary>what: 0 enter, 1 update, 2 exit. An exception in one behaviour is logged and the others still run.</summary>
        void Call(State s, int what)
        {
            AnimatorStateInfo info = Info(s);
            foreach (StateMachineBehaviour b in s.behaviours.ToArray())
            {
                if (b == null)
                    continue;
                try
                {
                    if (what == 0) b.OnStateEnter(this, info, 0);
                    else if (what == 1) b.OnStateUpdate(this, info, 0);
                    else b.OnStateExit(this, info, 0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
