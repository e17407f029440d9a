/*
 * In-game HUD: Init takes the star positions and the thousands separator, the Refresh calls update
 * moves, score, objectives and stars, and onPause and onNewStarActivate report back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IGameHUDView : IWireableView
	{
		void Init(System.Collections.Generic.IList<int> starPosition, string thousandsSeparator);
		event System.Action onPause;
		event System.Action<int> onNewStarActivate;
		string movesText { set; }
		string movesText_s { set; }
		IList<ObjectiveProgress> progress { set; }
		/// <summary>
		/// Moves arrive both as display text and as an amount, together with a warning flag.
		/// </summary>
		void RefreshMoves(string moves, bool warning, int amount);
		void RefreshScoreAndObjectives(int score, bool animated);
		void RefreshStars();
		void ShowHintMessage(string text, HintMessageType type);
		void HideHitMessage();
		void SetBonusItem(string iconName, string itemName, int rare);
		void PlayOutMoveAniamtion(int leftMoves);
		void HidePause();
		void AddMovesFlyUI(Vector3 startPos, int moves, IRound round, UpdateGameUISignal updateGameUI);
	}
}
