/*
 * Add-currency panel, driven through events and setters: it raises close, buy with an int, retry
 * and two law events, and it takes caption, retry and more/no-more texts; AddPackage places a
 * package with its discounted version.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IAddCurrencyView : IWireableView
	{
		event Action onClose;
		event Action<int> onBuyClick;
		event Action onRetry;
		event Action onLawA;
		event Action onLawB;
		bool isCurrenyLawShow { set; }
		string captionText { set; }
		string retryText { set; }
		ILocalizationService localizationService { get; set; }
		string addMore { set; }
		string addNoMore { set; }
		void CleanUp();
		void LayoutPackages();
		void ShowRetryButton(bool visible);
		void AddPackage(int index, bool _isJp, string subgainedText, CurrencyPackage originPackage, CurrencyPackage discountPackage);
	}
}
