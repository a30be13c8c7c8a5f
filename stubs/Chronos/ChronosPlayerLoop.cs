// Chronos' part of the engine stand-in's reset: forgets the Timekeeper singleton between runs.
namespace UnityEngine
{
	internal static partial class PlayerLoop
	{
		static partial void ResetChronos()
		{
			Chronos.Singleton<Chronos.Timekeeper>.ResetInstance();
		}
	}
}
