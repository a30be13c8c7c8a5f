// Stand-in for Unity's Application: paths set by the host, Quit ends the run.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static string streamingAssetsPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get; internal set; }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always LinuxPlayer, whatever the host, whereas Unity reports the platform it is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        internal static bool s_QuitRequested;

        // Raised once a frame after LateUpdate and the frame's destroys, where Unity renders.
        public static event Events.UnityAction onBeforeRender;

        internal static void BeforeRender()
        {
            if (onBeforeRender == null)
                return;
            try { onBeforeRender(); }
            catch (Exception e) { PlayerLoop.ReportException(e); }
        }

        internal static void Reset()
        {
            s_QuitRequested = false;
            onBeforeRender = null;
        }

        public static void Quit()
        {
            s_QuitRequested = true;
            Debug.Log("Application.Quit()");
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it with the system's browser or handler.
            Debug.Log("Application.OpenURL(" + url + ")");
        }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }
    }
}
