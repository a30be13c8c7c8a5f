// Stand-in for FMODUnity's RuntimeManager: creates event instances, plays one-shots, and hands out buses
// and VCAs (the same object for the same path). No banks are loaded and no sound is made: every event path
// exists. startedEvents and IsPlaying (no FMOD counterpart) let the game's sounds be observed.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        const int MaxRecorded = 200;

        static readonly List<EventInstance> s_Instances = new List<EventInstance>();
        static readonly Dictionary<string, Bus> s_Buses = new Dictionary<string, Bus>();
        static readonly Dictionary<string, VCA> s_VCAs = new Dictionary<string, VCA>();

        /// <summary>The paths of the events started (instances' start() and one-shots), oldest first; the last 200 are kept.</summary>
        public static readonly List<string> startedEvents = new List<string>();

        public static EventInstance CreateInstance(string path)
        {
            EventInstance instance = new EventInstance(path);
            s_Instances.Add(instance);
            return instance;
        }

        /// <summary>Plays the event once and lets it go: here it is only recorded.</summary>
        public static void PlayOneShot(string path)
        {
            RecordStart(path);
        }

        public static void PlayOneShot(string path, Vector3 position)
        {
            RecordStart(path);
        }

        public static Bus GetBus(string path)
        {
            Bus bus;
            if (!s_Buses.TryGetValue(path, out bus))
            {
                bus = new Bus(path);
                s_Buses[path] = bus;
            }
            return bus;
        }

        public static VCA GetVCA(string path)
        {
            VCA vca;
            if (!s_VCAs.TryGetValue(path, out vca))
            {
                vca = new VCA();
                s_VCAs[path] = vca;
            }
            return vca;
        }

        /// <summary>Whether an instance of the event is playing now.</summary>
        public static bool IsPlaying(string path)
        {
            foreach (EventInstance instance in LiveInstances())
                if (instance.path == path && instance.playing)
                    return true;
            return false;
        }

        internal static void RecordStart(string path)
        {
            startedEvents.Add(path);
            if (startedEvents.Count > MaxRecorded)
                startedEvents.RemoveAt(0);
        }

        /// <summary>The instances not yet freed (freed ones are dropped from the list).</summary>
        internal static EventInstance[] LiveInstances()
        {
            s_Instances.RemoveAll(i => i.getPlaybackState(out PLAYBACK_STATE unused) != FMOD.RESULT.OK);
            return s_Instances.ToArray();
        }

        internal static void Reset()
        {
            foreach (EventInstance instance in s_Instances)
                instance.stop(STOP_MODE.IMMEDIATE);
            s_Instances.Clear();
            s_Buses.Clear();
            s_VCAs.Clear();
            startedEvents.Clear();
        }
    }
}
