/*
 * The add-lives popup: cancel, buy and ask-friends events, the texts of its labels and buttons,
 * the next life's countdown, and whether buying is enabled.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IAddLivesView : IWireableView
	{
		event Action onCancel;
		event Action onBuyLives;
		event Action onAskFriends;
		string titleText { set; }
		string buyLivesText { set; }
		string buttonBuyLivesText { set; }
		string refillLivesPriceText { set; }
		string askFriendsText { set; }
		string buttonAskFriendsText { set; }
		string nextLifeInText { set; }
		string nextLifeTimeText { set; }
		bool buyLivesEnabled { set; }
	}
}
