/*
 * Mini-level screen: it raises cancel, start, avatar and mini-character click by int, and shows
 * the level progress states, the start button state, the naked and mini skills, a mini's animation
 * state, the labels and the avatar shown.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniLevelView : IWireableView
	{
		event Action onCancel;
		event Action onStartMiniGame;
		event Action onAvatar;
		event Action<int> onClickMiniChar;
		void SetLevelsProgress(List<int> states);
		void SetStartBtnState(bool value);
		void RefreshSkill(ISkill nakedSkill, ISkill miniSkill, bool isGotMini);
		void RefreshMiniAniState(int miniID, int state);
		void SetLabels(string subTitle, string miniReward);
		void RefreshShowAvatar(ICharacterInfo avatar, IAvatarAnimation animationt);
	}
}
