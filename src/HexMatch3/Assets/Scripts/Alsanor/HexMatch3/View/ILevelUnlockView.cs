/*
 * Locked-level dialog: it raises cancel, unlock with coin or FP and the confirmation of each,
 * takes the FP total, costs and confirm texts, switches between the two ways, and ShowOutOf shows
 * a title and description.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ILevelUnlockView : IWireableView
	{
		event Action onCancel;
		event Action unlockWithFP;
		event Action unlockWithCoin;
		event Action confirUnlockWithCoin;
		event Action confirUnlockWithFP;
		string totalFP { set; }
		string costCoin { set; }
		string costFP { set; }
		string confirmFP { set; }
		string confirmCoin { set; }
		void SwitchToFP();
		void SwitchToCoin();
		void ShowOutOf(string title, string desc);
	}
}
