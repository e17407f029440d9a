/*
 * The app HUD's bar: events to add currency, energy and coins, to open settings and to start a
 * test level, and setters for lives, energy, coins, currency and the next life's time.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IAppHUDView : IWireableView
	{
		event Action onAddCurrency;
		event Action onAddEnergy;
		event Action onAddCoin;
		event Action onSetting;
		event Action onStartTestLevel;
		string nextLiveAtText { set; }
		string currencyText { set; }
		string coinText { set; }
		int lives { set; }
		string energy { set; }
		void SetActivity(IActivityConfig activity);
		void RefreshLabel();
		void SetUseEnergy(bool useEnergy);
		void RefreshCoin(int coin);
		void RefreshCurrency(int currency);
		void ShowSetting(bool show);
	}
}
