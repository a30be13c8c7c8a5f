// Stand-in for Steamworks.NET's Callback<T>: a handler for the Steam callbacks of type T (delivered by SteamAPI.RunCallbacks).
namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate m_Func;

        Callback(DispatchDelegate func)
        {
            m_Func = func;
            SteamAPI.AddCallbackHandler(typeof(T), data => m_Func((T)data));
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }
}
