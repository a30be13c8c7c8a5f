// Part of the engine stand-in: what Unity's player does each frame. It keeps the live objects, sends the scripts'
// messages in Unity's order (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), runs
// coroutines, Invoke timers and the other parts' steps, and destroys objects at the end of the frame.
// Other parts of the stand-ins plug in through the partial methods below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetPhysics();
        static partial void ResetRendering();
        static partial void ResetAnimation();
        static partial void ResetAudio();
        static partial void ResetUI();
        static partial void ResetChronos();
        static partial void ResetITween();
        static partial void ResetInControl();
        static partial void ResetPhoton();
        static partial void ResetSteam();
        static partial void ResetFMOD();
        static partial void ResetMisc();
        static partial void EarlyUpdateInControl();
        static partial void FixedStepPhysics();
        static partial void FrameEndUI();

        class TimedDestroy
        {
            public Object target;
            public float due;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<TimedDestroy> s_Destroys = new List<TimedDestroy>();
        static float s_FixedAccumulator;
        /// <summary>
        /// Each frame adds this fixed amount to game time, 1/60 s unless it is changed, whereas
        /// Unity measures how long each real frame took.
        /// </summary>
        internal static float s_FrameDelta = 1f / 60f;
        internal static readonly List<string> s_Log = new List<string>();
        internal static readonly List<Exception> s_Exceptions = new List<Exception>();
        internal static System.IO.TextWriter s_Echo;

        // ---- registry ----

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void Register(ScriptableObject so) { s_ScriptableObjects.Add(so); }

        internal static GameObject[] LiveGameObjects()
        {
            return s_Objects.Where(g => !g.m_Destroyed).ToArray();
        }

        internal static ScriptableObject[] LiveScriptableObjects()
        {
            return s_ScriptableObjects.Where(s => !s.m_Destroyed).ToArray();
        }

        // ---- log ----

        internal static void WriteLog(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            s_Log.Add(line);
            if (s_Echo != null)
                s_Echo.WriteLine(line);
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            s_Exceptions.Add(e);
            WriteLog("Exception: ", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- messages ----

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Lifecycle = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void Call(Object target, string message)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(target.GetType(), message);
            MethodInfo m;
            if (!s_Lifecycle.TryGetValue(key, out m))
            {
                m = Messages.Find(target.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 0);
                s_Lifecycle[key] = m;
            }
            if (m == null)
                return;
            object result;
            try
            {
                result = m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
                return;
            }
            System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            // Any message that returns an IEnumerator is run as a coroutine here, including Awake
            // and Update, whereas Unity accepts a coroutine only for some messages such as Start
            // and not for Awake or Update.
            if (routine != null && mb != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                Coroutines.Start(mb, routine);
        }

        // ---- activation ----

        static void Awaken(MonoBehaviour b)
        {
            if (b.m_Awoken || b.m_Destroyed)
                return;
            b.m_Awoken = true;
            Call(b, "Awake");
        }

        static void Enable(MonoBehaviour b)
        {
            if (b.m_OnEnableCalled || b.m_Destroyed || !b.enabled || !b.gameObject.activeInHierarchy)
                return;
            b.m_OnEnableCalled = true;
            Call(b, "OnEnable");
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.m_OnEnableCalled)
                return;
            b.m_OnEnableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || !c.gameObject.activeInHierarchy)
                return;
            Awaken(b);
            Enable(b);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || c.gameObject == null || !c.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
            {
                Awaken(b);
                Enable(b);
            }
            else
                Disable(b);
        }

        /// <summary>Acts on a change of activeInHierarchy in the subtree: Awake/OnEnable or OnDisable.</summary>
        internal static void RefreshActivation(GameObject root)
        {
            if (root.m_IsPrefabAsset || root.m_Destroyed)
                return;
            List<GameObject> subtree = new List<GameObject>();
            Collect(root.transform, subtree);
            foreach (GameObject go in subtree)
            {
                bool now = go.activeInHierarchy;
                if (now == go.m_ActiveNotified || go.m_Destroyed)
                    continue;
                go.m_ActiveNotified = now;
                foreach (MonoBehaviour b in go.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now)
                    {
                        Awaken(b);
                        Enable(b);
                    }
                    else
                        Disable(b);
                }
                if (!now)
                    Coroutines.StopAllOn(go);
            }
        }

        internal static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform c in t.m_Children.ToArray())
                Collect(c, into);
        }

        /// <summary>Sends Awake and OnEnable to a new hierarchy (Instantiate) once all its parts exist.</summary>
        internal static void Activate(GameObject root)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(root.transform, subtree);
            foreach (GameObject go in subtree)
                go.m_ActiveNotified = false;
            RefreshActivation(root);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new TimedDestroy { target = obj, due = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                List<GameObject> subtree = new List<GameObject>();
                Collect(go.transform, subtree);
                foreach (GameObject g in subtree)
                    foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToArray())
                        Disable(b);
                foreach (GameObject g in subtree)
                    foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToArray())
                        if (b.m_Awoken)
                            Call(b, "OnDestroy");
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                foreach (GameObject g in subtree)
                {
                    g.m_Destroyed = true;
                    foreach (Component part in g.m_Components)
                        part.m_Destroyed = true;
                }
            }
            else if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Disable(b);
                    if (b.m_Awoken)
                        Call(b, "OnDestroy");
                }
                c.m_Destroyed = true;
                if (c.gameObject != null)
                    c.gameObject.m_Components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                    Call(obj, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }

        static void ProcessDestroys()
        {
            foreach (TimedDestroy d in s_Destroys.ToArray())
            {
                if (d.due > Time.time)
                    continue;
                s_Destroys.Remove(d);
                if (!d.target.m_Destroyed)
                    DestroyNow(d.target);
            }
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        // ---- the frame ----

        static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.m_Awoken && b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                        yield return b;
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in ActiveBehaviours().ToArray())
            {
                if (b.m_Started || !b.isActiveAndEnabled)
                    continue;
                b.m_Started = true;
                Call(b, "Start");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in ActiveBehaviours().ToArray())
                if (b.m_Started && b.isActiveAndEnabled)
                    Call(b, message);
        }

        static void ComponentHooks(int which)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.IsEngineActive())
                        continue;
                    try
                    {
                        if (which == 0)
                            c.OnEngineFixedUpdate();
                        else if (which == 1)
                            c.OnEngineUpdate();
                        else
                            c.OnEngineLateUpdate();
                    }
                    catch (Exception e)
                    {
                        ReportException(e);
                    }
                }
            }
        }

        static void FixedStep()
        {
            Time.s_InFixedStep = true;
            Time.s_FixedTime += Time.fixedDeltaTime;
            RunStarts();
            CallAll("FixedUpdate");
            ComponentHooks(0);
            FixedStepPhysics();
            Coroutines.Run(Coroutines.Phase.FixedUpdate);
            Time.s_InFixedStep = false;
        }

        internal static void RunFrame()
        {
            float dt = s_FrameDelta;
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            Time.s_Realtime += dt;
            Time.s_DeltaTime = dt * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            SceneManagement.SceneManager.ProcessPendingLoads();
            Input.BeginFrame();
            s_FixedAccumulator += Time.s_DeltaTime;
            // Unlike Unity, which limits a frame's catch-up with Time.maximumDeltaTime, this runs
            // as many fixed steps as the accumulator holds. The 1e-5 slack keeps float rounding
            // from skipping a step when the total lands just under one step. Example with 1/60 s
            // frames and a 0.02 s step: frame 1 holds 0.0167 and runs no step; frame 2 holds
            // 0.0333, runs one step and keeps 0.0133.
            while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }
            EarlyUpdateInControl();
            RunStarts();
            CallAll("Update");
            Invokes.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            ComponentHooks(1);
            CallAll("LateUpdate");
            ComponentHooks(2);
            ProcessDestroys();
            Application.BeforeRender();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            FrameEndUI();
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_ScriptableObjects)
                so.m_Destroyed = true;
            s_Objects.Clear();
            s_ScriptableObjects.Clear();
            s_Destroys.Clear();
            s_FixedAccumulator = 0f;
            s_Log.Clear();
            s_Exceptions.Clear();
            Coroutines.Reset();
            Invokes.Reset();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Application.Reset();
            SceneManagement.SceneManager.Reset();
            ResetPhysics();
            ResetRendering();
            ResetAnimation();
            ResetAudio();
            ResetUI();
            ResetChronos();
            ResetITween();
            ResetInControl();
            ResetPhoton();
            ResetSteam();
            ResetFMOD();
            ResetMisc();
            UnityUSB.UnityUSBPanel.Reset();
        }
    }
}
