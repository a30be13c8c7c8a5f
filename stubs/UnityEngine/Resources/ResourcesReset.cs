// Part of the Resources stand-in (no Unity counterpart): a fresh engine starts with nothing loaded.
namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetMisc()
        {
            Resources.Reset();
        }
    }
}
