/*
 * Victory screen of a mini level: it raises next, retry, quit and mini-quit, plus cues for the
 * victory sound and each star's sound, and keeps the fighting avatar; it shows the title, award
 * (coin, extra coin, energy, avatar), stars, happiness score and score with separators, the refill
 * badge, the share button, objective icons, mini-level progress, level numbers, and the next
 * corner and avatar.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniVictoryView : IWireableView
	{
		event Action onNext;
		event Action onRetry;
		event Action onQuit;
		event Action playVictorySound;
		event Action<int> playStarAudio;
		event Action onMiniQuit;
		string titleText { set; }
		int currentFightAvatar { get; set; }
		void SetAward(int coin, int coinEx, int energy, int avatarID);
		void SetStars(int value, bool animate);
		void SetHappinessScore(int happinessScore, string thousandsSeparator);
		void SetScore(int value, string prefixText, string thousandsSeparator, bool animate, int stars);
		void SetRefillBadge(bool visible);
		void SetShareButton(bool visible);
		void SetStr(string title_str, string desc);
		void InitIcons(IList<ObjectiveProgress> progress);
		void SetMiniLevelsProgress(List<int> states);
		void SetLevelNum(int maxLevel, int currLevel, List<int> checkList);
		void SetNextCorner(string pic, string desc, float progress);
		void SetNextAvatar(string pic, string desc);
	}
}
