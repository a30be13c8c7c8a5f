// Engine hook of the UI stand-in: clears the UI's statics when the host resets the engine.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetUI()
        {
            EventSystem.s_EventSystems.Clear();
        }
    }
}
