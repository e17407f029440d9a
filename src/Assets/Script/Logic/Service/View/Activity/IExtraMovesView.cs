/*
 * Extra moves offer: SetPriceAndMoves shows price and moves with original and discount strings,
 * and the events report buying, continuing or resuming.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IExtraMovesView : IWireableView
	{
		void Init(System.Collections.Generic.IList<ObjectiveProgress> progress);
		event Action onBuyMoves;
		event Action onContinue;
		event Action onResumeGame;
		string titleText { get; set; }
		void OnEsc();
		void SetPriceAndMoves(int price, int moves, bool isDiscount, string originPriceStr, string discountStr);
		void Restart();
	}
}
