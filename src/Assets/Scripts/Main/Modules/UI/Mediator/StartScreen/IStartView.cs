/*
 * The start screen's animation up to maxLevel, with callbacks after fading in and fading out.
 */
namespace Alsanor.Hex4
{
	public interface IStartView : IWireableView
	{
		System.Action onFadeInDone { get; set; }
		System.Action onFadeOutDone { get; set; }
		void StartAnim(int maxLevel);
		void OnDelete();
	}
}
