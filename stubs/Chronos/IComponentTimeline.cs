// Stand-in for Chronos' IComponentTimeline: what a Timeline steps each frame and fixed step.
namespace Chronos
{
	public interface IComponentTimeline
	{
		/// <summary>False once the component is gone; the timeline then drops it.</summary>
		bool alive { get; }
		void Update();
		void FixedUpdate();
	}
}
