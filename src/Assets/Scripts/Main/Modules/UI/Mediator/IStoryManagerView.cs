/*
 * Plays a story by name and reports, with a bool, when its animation has finished.
 */
namespace Alsanor.Hex4
{
	public interface IStoryManagerView : IWireableView
	{
		event System.Action<bool> onAnimationFineshed;
		void Play(string story);
	}
}
