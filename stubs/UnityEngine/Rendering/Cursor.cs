// Stand-in for Unity's Cursor and CursorLockMode (UnityEngine): the mouse pointer's visibility and lock state.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        static bool s_Visible = true;

        public static bool visible { get { return s_Visible; } set { s_Visible = value; } }
        public static CursorLockMode lockState { get; set; }

        internal static void Reset()
        {
            s_Visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
