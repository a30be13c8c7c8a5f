// Stand-in for Unity's ExecuteEvents (UnityEngine.EventSystems): sends an event to the handler components of an object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    internal static class ExecuteEvents
    {
        /// <summary>The components of an active object that implement T, skipping disabled behaviours.</summary>
        internal static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> found = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return found;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                Behaviour b = c as Behaviour;
                if (h != null && (b == null || b.isActiveAndEnabled))
                    found.Add(h);
            }
            return found;
        }

        /// <summary>The object itself or its nearest parent that has a handler for T.</summary>
        internal static GameObject GetEventHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            return null;
        }

        /// <summary>Calls the handlers of an object; an exception in one is logged and the others still run, as in Unity.</summary>
        internal static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> hs = Handlers<T>(go);
            foreach (T h in hs)
            {
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return hs.Count > 0;
        }
    }
}
