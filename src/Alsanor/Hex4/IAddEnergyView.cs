/*
 * The add-energy window. It raises events for closing, buying energy, asking friends and the video
 * ad, and it shows the energy packages.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAddEnergyView : IWireableView
	{
		void SetVedioAdActive(bool active, DateTime nowDate, DateTime openDate);
		void ConfirmShowVedioAd();
		event Action onClose;
		event Action<int> onBuyEnergy;
		event Action onAskFriends;
		event Action onVedioAdFinish;
		event Action onShowVedioAd;
		string titleText { set; }
		/// <summary>
		/// Gets both the full and the discounted packages, an isDiscount flag, and the localization
		/// service.
		/// </summary>
		void UpdateEnergyPackages(IList<EnergyPackage> packages, IList<EnergyPackage> discountPackages, int facebookRequestEnergyAmout, int energyAutoRefillAmount, ILocalizationService localization, bool isDiscount);
	}
}
