// Stand-in for Unity's Screen (UnityEngine): the window size and full-screen flag, set by SetResolution, and the
// display's modes (a common set for a 1920x1080 60 Hz display unless the host gives others).
namespace UnityEngine
{
    public static class Screen
    {
        static Resolution[] s_Modes;
        static int s_Width;
        static int s_Height;
        static bool s_FullScreen;

        static Screen() { Reset(); }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get { return s_FullScreen; } set { s_FullScreen = value; } }

        /// <summary>The modes of the display, smallest first.</summary>
        public static Resolution[] resolutions { get { return (Resolution[])s_Modes.Clone(); } }

        /// <summary>The current mode (the window's size at the display's refresh rate).</summary>
        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = s_Modes[s_Modes.Length - 1].refreshRate }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }

        /// <summary>Host: the display's modes (smallest first); the window takes the largest.</summary>
        internal static void SetDisplayModes(Resolution[] modes)
        {
            s_Modes = (Resolution[])modes.Clone();
            Resolution largest = s_Modes[s_Modes.Length - 1];
            SetResolution(largest.width, largest.height, true);
        }

        internal static void Reset()
        {
            int[] sizes = { 800, 600, 1024, 768, 1280, 720, 1280, 1024, 1366, 768, 1600, 900, 1920, 1080 };
            Resolution[] modes = new Resolution[sizes.Length / 2];
            for (int i = 0; i < modes.Length; i++)
                modes[i] = new Resolution { width = sizes[2 * i], height = sizes[2 * i + 1], refreshRate = 60 };
            SetDisplayModes(modes);
        }
    }
}
