// Host side of the engine stand-in (not Unity API): what the start and the tests use to play the part of Unity's
// player: reset the engine, set the paths, register what a scene name loads, press keys, and run frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Frames per second of game time.</summary>
        public const int FramesPerSecond = 60;

        /// <summary>Every line Debug wrote since the last Reset.</summary>
        public static IList<string> log { get { return PlayerLoop.s_Log; } }

        /// <summary>Exceptions thrown by scripts since the last Reset (logged and swallowed, as Unity does).</summary>
        public static IList<Exception> exceptions { get { return PlayerLoop.s_Exceptions; } }

        /// <summary>Where Debug lines are echoed as they are written (null: nowhere).</summary>
        public static TextWriter echo
        {
            get { return PlayerLoop.s_Echo; }
            set { PlayerLoop.s_Echo = value; }
        }

        /// <summary>True once the game called Application.Quit().</summary>
        public static bool quitRequested { get { return Application.s_QuitRequested; } }

        /// <summary>A clean engine: no objects, no scenes but an empty first one, time and input at zero.</summary>
        public static void Reset()
        {
            PlayerLoop.Reset();
        }

        public static void SetPaths(string streamingAssetsPath, string persistentDataPath)
        {
            Application.streamingAssetsPath = Path.GetFullPath(streamingAssetsPath);
            Application.dataPath = Path.GetDirectoryName(Application.streamingAssetsPath);
            Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        /// <summary>What loading the scene of this name creates (scenes get build indexes in the order registered).</summary>
        public static void RegisterScene(string name, Action build)
        {
            SceneManagement.SceneManager.Register(name, build);
        }

        /// <summary>A prefab asset: it takes components but gets no messages until Instantiate copies it.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return GameObject.CreatePrefabAsset(name);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetMousePosition(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
        }

        public static void RunFrame()
        {
            PlayerLoop.RunFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
                PlayerLoop.RunFrame();
        }

        /// <summary>Runs frames for this many seconds (at FramesPerSecond frames a second).</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds * FramesPerSecond - 1e-4));
        }
    }
}
