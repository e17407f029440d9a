using System;

namespace Alsanor.Hex4
{
	public interface IDefeatView : IWireableView
	{
		event Action onRetry;
		event Action onQuit;
		string titleText { set; }
		string bubbleText { set; }
		string buttonText { set; }
		// the player's character (its avatar type / CharacterConstants.CHARACTER_NUM_LIMIT)
		int avatar_index { set; }
		string defeatTip { set; }
		void OnEsc();
		// the event currency won in the level (shown when show), and its icon
		void SetEventCoin(bool show, int count, string icon);
	}
}
