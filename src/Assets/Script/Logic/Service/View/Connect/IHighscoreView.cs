/*
 * Highscore list screen: Clear and AddScore fill the list, SetContentAvailable sets what shows,
 * and the events report send-to-all and item clicks by string.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IHighscoreView : IMediatableView
	{
		event Action onSendToAll;
		event Action<string> onItemClicked;
		string thousandsSeparator { set; }
		string titleText { set; }
		string buttonText { set; }
		void Clear();
		void AddScore(HighscoreItemData itemData, int centerOnIndex, int count);
		void SetContentAvailable(bool isContentAvailable, bool useEnergy, bool showSendToAllButton);
	}
}
