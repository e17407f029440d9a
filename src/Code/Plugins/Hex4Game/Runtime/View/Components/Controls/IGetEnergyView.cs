/*
 * The contract between the get-energy view and GetEnergyViewMediator: Init takes the energy
 * packages to list, the next-energy text is written in, and the view raises its button and
 * video-ad events for the mediator.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IGetEnergyView : IWireableView
	{
		void Init(System.Collections.Generic.IList<EnergyPackage> list);
		event Action onCancel;
		event Action onAskFor;
		event Action<int> onBuyEnergy;
		event Action onVedioAdFinish;
		event Action onShowVedioAd;
		string nextEnergyTimeText { set; }
		void SetVedioAdActive(bool active, DateTime nowDate, DateTime openDate);
		void ConfirmShowVedioAd();
	}
}
