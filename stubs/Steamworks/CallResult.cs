// Stand-in for Steamworks.NET's CallResult<T>: receives the result of one asynchronous Steam call (SteamAPICall_t).
namespace Steamworks
{
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate m_Func;

        CallResult(APIDispatchDelegate func)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        /// <summary>Waits for the call's result; it reaches the delegate on a later SteamAPI.RunCallbacks.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                m_Func = func;
            SteamAPI.SetCallResultHandler(hAPICall, (data, ioFailure) =>
            {
                if (m_Func != null)
                    m_Func(data is T ? (T)data : default(T), ioFailure);
            });
        }
    }
}
