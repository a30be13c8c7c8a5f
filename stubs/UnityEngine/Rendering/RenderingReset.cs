// Part of the rendering stand-ins (no Unity counterpart): clears their statics when the host resets the engine.
namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetRendering()
        {
            Shader.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            Cursor.Reset();
        }
    }
}
