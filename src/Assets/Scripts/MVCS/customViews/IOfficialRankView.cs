/*
 * The official rank list: its title, close and int onRangeComplete events, and
 * UpdateOfficialItems, which fills it from OfficialRankData and the player's score.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IOfficialRankView : IWireableView
	{
		event Action onClose;
		event Action<int> onRangeComplete;
		string titleText { set; }
		void UpdateOfficialItems(OfficialRankData packages, int type, int playerScore, ILocalizationService localization, ISettings settings, bool showFlower);
	}
}
