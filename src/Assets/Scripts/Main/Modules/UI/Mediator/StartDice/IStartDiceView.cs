/*
 * The start dice popup: the bonus item, the dice's result item, a first-time flag, the audio
 * service and a cancel event.
 */
namespace Alsanor.Hex4
{
	public interface IStartDiceView : IWireableView
	{
		event System.Action onCancel;
		Custem_Level_Item bonusItem { set; }
		bool isFirstTime { set; }
		IAudioService audioService { set; }
		void SetDiceResult(Custem_Level_Item item);
	}
}
