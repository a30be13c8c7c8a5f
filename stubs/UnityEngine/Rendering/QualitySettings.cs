// Stand-in for Unity's QualitySettings and ShadowResolution (UnityEngine): holds the graphics settings the game sets.
namespace UnityEngine
{
    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static int antiAliasing { get; set; }

        internal static void Reset()
        {
            // These are fixed start values, whereas Unity reads these settings from the active
            // quality level.
            vSyncCount = 1;
            masterTextureLimit = 0;
            shadowResolution = ShadowResolution.Medium;
            antiAliasing = 0;
        }

        static QualitySettings() { Reset(); }
    }
}
