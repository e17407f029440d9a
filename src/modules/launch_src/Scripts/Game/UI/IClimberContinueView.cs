/*
 * A continue offer: Init shows the objectives' progress, SetPrice shows the price, and events
 * report buying, continuing or resuming.
 */
namespace Alsanor.Hex4
{
	public interface IClimberContinueView : IWireableView
	{
		void Init(System.Collections.Generic.IList<ObjectiveProgress> progress);
		event System.Action onBuyContinue;
		event System.Action onContinue;
		event System.Action onResumeGame;
		string titleText { get; set; }
		void OnEsc();
		void SetPrice(int price, bool isDiscount);
		void Restart();
	}
}
