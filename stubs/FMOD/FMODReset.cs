// Part of the FMOD stand-in (no FMOD counterpart): clears RuntimeManager's statics and stops its instances when the engine resets.
namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetFMOD()
        {
            FMODUnity.RuntimeManager.Reset();
        }
    }
}
