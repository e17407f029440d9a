/*
 * The victory screen's contract. The mediator sets its title, level number, stars, score, awards,
 * treasure awards and next-goal corner, and hears next, retry, quit and sound cues through its
 * events.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IVictoryView : IWireableView
	{
		event Action onNext;
		event Action onRetry;
		event Action onQuit;
		event Action playVictorySound;
		event Action<int> playStarAudio;
		event Action onMiniQuit;
		string titleText { set; }
		string toysScoreUpAvatar { set; }
		string themeScoreUpAvatar { set; }
		int currentFightAvatar { get; set; }
		void OnEsc();
		void SetLevelNum(int currLevel, List<int> checkList, bool isLastLevel, bool forceHide);
		void SetAwardType(LevelType.TypeID typeID);
		/// <summary>
		/// Event award amounts arrive as ready-made strings, unlike SetAward's integers, so the
		/// caller formats them.
		/// </summary>
		void SetEventAward(string coin, string coinEx, string total, string coinIcon);
		void SetAward(int coin, int coinEx, int energy, int avatarID);
		void SetStars(int value, bool animate);
		/// <summary>
		/// Both score setters take the separator string, so the view itself puts it into the
		/// numbers it shows.
		/// </summary>
		void SetHappinessScore(int happinessScore, string thousandsSeparator);
		void SetScore(int value, string prefixText, string thousandsSeparator, bool animate, int stars);
		void SetRefillBadge(bool visible);
		void SetShareButton(bool visible);
		void SetStr(string title, string desc);
		void InitIcons(IList<ObjectiveProgress> progress);
		void SetMiniLevelsProgress(List<int> states);
		void SetNextCorner(string pic, string desc, float progress, bool visible);
		void SetNextAvatar(string pic, string desc);
		void SetCoinDouble(bool isCoinDouble);
		void SetActivity(IActivityConfig activity);
		void AddTreasureAward(string treasureBox, string treasureIcon, string numLabel, bool isBase, int y);
		void ResetTreasureAwards();
	}
}
