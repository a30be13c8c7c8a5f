// Stand-in for Steamworks.NET's SteamAPI: a local Steam client. Init succeeds (the client is "running");
// Steam's servers cannot be reached. Callbacks and call results are queued and delivered by
// RunCallbacks (SteamManager calls it each frame), as Steam does.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        sealed class PendingCallResult
        {
            internal ulong handle;
            internal object result;
            internal bool ioFailure;
        }

        static bool s_Initialized;
        static ulong s_LastCallHandle;
        static readonly List<PendingCallResult> s_PendingCallResults = new List<PendingCallResult>();
        static readonly List<object> s_PendingCallbacks = new List<object>();
        static readonly Dictionary<ulong, Action<object, bool>> s_CallResultHandlers = new Dictionary<ulong, Action<object, bool>>();
        static readonly List<KeyValuePair<Type, Action<object>>> s_CallbackHandlers = new List<KeyValuePair<Type, Action<object>>>();

        public static bool Init()
        {
            s_Initialized = true;
            return true;
        }

        public static void Shutdown()
        {
            s_Initialized = false;
        }

        /// <summary>Delivers the queued callbacks to the registered Callback&lt;T&gt;s and the finished calls to their CallResult&lt;T&gt;s.</summary>
        public static void RunCallbacks()
        {
            if (!s_Initialized)
                return;
            object[] callbacks = s_PendingCallbacks.ToArray();
            s_PendingCallbacks.Clear();
            foreach (object data in callbacks)
                foreach (KeyValuePair<Type, Action<object>> handler in s_CallbackHandlers.ToArray())
                    if (handler.Key == data.GetType())
                        handler.Value(data);

            foreach (PendingCallResult call in s_PendingCallResults.ToArray())
            {
                Action<object, bool> handler;
                if (!s_CallResultHandlers.TryGetValue(call.handle, out handler))
                    continue;
                s_CallResultHandlers.Remove(call.handle);
                s_PendingCallResults.Remove(call);
                handler(call.result, call.ioFailure);
            }
        }

        /// <summary>Throws as Steamworks.NET does when a Steam interface is used before SteamAPI.Init.</summary>
        internal static void TestIfAvailable()
        {
            if (!s_Initialized)
                throw new InvalidOperationException("Steamworks is not initialized.");
        }

        /// <summary>Starts an asynchronous call whose result (delivered by RunCallbacks) is already known.</summary>
        internal static SteamAPICall_t PostCallResult(object result, bool ioFailure)
        {
            SteamAPICall_t handle = new SteamAPICall_t(++s_LastCallHandle);
            s_PendingCallResults.Add(new PendingCallResult { handle = handle.m_SteamAPICall, result = result, ioFailure = ioFailure });
            return handle;
        }

        internal static void SetCallResultHandler(SteamAPICall_t handle, Action<object, bool> handler)
        {
            s_CallResultHandlers[handle.m_SteamAPICall] = handler;
        }

        internal static void AddCallbackHandler(Type type, Action<object> handler)
        {
            s_CallbackHandlers.Add(new KeyValuePair<Type, Action<object>>(type, handler));
        }

        internal static void Reset()
        {
            s_Initialized = false;
            s_LastCallHandle = 0;
            s_PendingCallResults.Clear();
            s_PendingCallbacks.Clear();
            s_CallResultHandlers.Clear();
            s_CallbackHandlers.Clear();
        }
    }
}
