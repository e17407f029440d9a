/*
 * Presents the mini-game level screen for the theme that contains user.currentMapStartLevel.
 * RefreshView looks up the current mini character, then refreshes the start button, a three-slot
 * level progress strip, the mini's animation state, the subtitle and reward labels, the linked
 * avatar's idle animation and the two skills. Clicking a mini character picks, among the current
 * theme's minis, the first one whose linked avatar has the clicked type, and redraws the start
 * button and progress for it. RefreshLevelProgress also makes that mini current and points
 * levelList.currentLevelIndex at its next level, then dispatches CurrentLevelIndexChangedSignal.
 * The start and avatar buttons dispatch screen events prefixed with _screenId.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MiniLevelMediator : ManagedMediator<IMiniLevelView>
    {
        public MiniLevelMediator ()
        {
        }

        [Inject]
        public IUser user{ get; set;}

        [Inject]
        public IMiniCharDic miniCharDic{ get; set;}

        [Inject]
        public ILevelList levelList{ get; set;}

        [Inject]
        public IThemeLevelList themeList{ get; set;}

		[Inject]
		public ICharacterInfoList avatarList {get; set;}

		[Inject]
		public IAvatarAnimationList avatarAnimations { get; set;}

		[Inject]
		public ISkillDic skillDic { get; set;}

		[Inject]
		public UpdateAvatarProfileSignal updateAvatarProfileSignal { get; set;}

        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set;}





        protected override void WireUp ()
        {
            view.onCancel += OnCancel;
            view.onStartMiniGame += OnStartMiniGame;
			view.onClickMiniChar += OnClickMiniChar;
			view.onAvatar += OnAvatar;
        }
        protected override void TearDown ()
        {
            view.onCancel -= OnCancel;
            view.onStartMiniGame -= OnStartMiniGame;
			view.onClickMiniChar -= OnClickMiniChar;
			view.onAvatar -= OnAvatar;
        }

        private void OnCancel ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnStartMiniGame ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            // The event name is prefixed with this screen's _screenId.
            managedViewEvent.Dispatch (_screenId + "!ShowMiniStart");
        }

		private void OnAvatar() {
			// Makes the avatar linked to the current mini the fight avatar and broadcasts its id
			// before the avatar screen is opened.
			ICharacterInfo avatarInfo = avatarList.GetCharacterByMiniID(user.miniLevelData.currentMiniID);
			user.avatarData.currentFightAvatarID = avatarInfo.id;
			updateAvatarProfileSignal.Dispatch (avatarInfo.id);
			audioService.Play (AudioId.NeutralButton, true);
			managedViewEvent.Dispatch (_screenId + "!ShowAvatar");
		}

		/// <summary>
		/// The clicked type is compared with GetAvatarType of the character linked to each mini in
		/// the current theme, in list order; the first match wins.
		/// </summary>
		private void OnClickMiniChar(int selectavatarType) {
			IThemeLevel themeLevel = themeList.getThemeByLevel (user.currentMapStartLevel);
			List<IMiniChar> list = miniCharDic.GetMiniCharsByID(themeLevel.miniID);
			int miniType = 0;

			IMiniChar miniCharData = null;
			IMiniChar settedMinichar = null;
			for (int i = 0; i < list.Count; i++) {
				miniCharData = list [i];
				miniType = avatarList.GetCharacterByMiniID (miniCharData.id).GetAvatarType();
				if (selectavatarType == miniType) {
					settedMinichar = miniCharData;
					break;
				}
			}
			// With no match, neither the button nor the progress is redrawn and the current mini
			// is left as it was.
			if (settedMinichar != null) {
				RefreshStartBtn (settedMinichar);
				RefreshLevelProgress (settedMinichar.id);
			}
		}

		#region
		/// <summary>
		/// Sums user.levelStars over indexes start up to end, excluding end and clipped to the list
		/// length. For example, stars {3,2,1,3} with start 1 and end 3 gives 2+1 = 3, and a start
		/// at or beyond the count gives 0.
		/// </summary>
		private int GetStarsOfLevelRange (int start, int end)
		{
			List<int> starList = user.levelStars;
			if (start >= starList.Count) {
				return 0;
			} else {
				int totalStars = 0;
				for (int i = start; i < starList.Count && i < end; i++) {
					totalStars += starList [i];
				}
				return totalStars;
			}
		}
		/// <summary>
		/// Computed from user.currentMapStartLevel rather than from levelNum. It counts stars from
		/// the theme's start_level up to the next theme's start_level, or to the end of levelStars
		/// when this is the last theme.
		/// </summary>
		private int GetStarNum (int levelNum)
		{
			IThemeLevel themeLevel = themeList.getThemeByLevel (user.currentMapStartLevel);
			// themeIdx is the index of the theme after the current one, so the check below detects
			// the last theme.
			int themeIdx = themeList.themeLevels.IndexOf (themeLevel) + 1;
			if (themeIdx >= themeList.themeLevels.Count) {
				return GetStarsOfLevelRange (themeLevel.start_level, int.MaxValue);
			}

			IThemeLevel nextTheme = themeList.themeLevels [themeIdx];
			return GetStarsOfLevelRange (themeLevel.start_level, nextTheme.start_level);
		}
		/// <summary>
		/// The start button is refreshed before the progress strip. RefreshLevelProgress writes
		/// currentMiniID back with the same id, so the later steps read the same mini.
		/// </summary>
		public override void RefreshView ()
		{
			audioService.Play (AudioId.MenuAppearance, true);
			int miniID = user.miniLevelData.currentMiniID;
            IMiniChar miniCharData = miniCharDic.getMiniCharByID(miniID);
            int starNum = GetStarNum (user.currentMapStartLevel);
			IThemeLevel themeLevel = themeList.getThemeByLevel (user.currentMapStartLevel);
			List<IMiniChar> list = miniCharDic.GetMiniCharsByID(themeLevel.miniID);
			// Stores the localized name on the shared theme object on every refresh.
			themeLevel.themeName = localizationService.GetText (themeLevel.themeName_key);

			RefreshStartBtn (miniCharData);
			RefreshLevelProgress (miniCharData.id);
			RefreshMiniStateAnimation (user.miniLevelData.currentMiniID);
			RefreshLabels ();
			RefreshAvatarAnimation ();
			RefreshSkill ();
		}

		private void RefreshSkill() {
			ICharacterInfo avatarInfo = avatarList.GetCharacterByMiniID(user.miniLevelData.currentMiniID);
			IMiniChar miniInfo = miniCharDic.getMiniCharByID(user.miniLevelData.currentMiniID);

			// Whether the mini has already been got is passed to the view as the passive-skill
			// flag.
			bool isPassiveSkill = user.miniLevelData.isMapMiniGot (miniInfo.id);
			ISkill avatarSkill = skillDic.getSkillByID(avatarInfo.default_skill);
			ISkill miniSkill = skillDic.getSkillByID(miniInfo.skill_id);
			view.RefreshSkill (avatarSkill, miniSkill, isPassiveSkill);
		}

		private void RefreshAvatarAnimation() {
			ICharacterInfo avatarInfo = avatarList.GetCharacterByMiniID(user.miniLevelData.currentMiniID);
			// Requests the "idle" animation for the avatar, with an empty list and 0 as the other
			// arguments.
			IAvatarAnimation avatarAnimation = avatarAnimations.GetAnimationOfType(avatarInfo.id, new List<int>(), 0, "idle");
			view.RefreshShowAvatar (avatarInfo, avatarAnimation);
		}

		private void RefreshLabels() {
			ICharacterInfo avatarInfo = avatarList.GetCharacterByMiniID(user.miniLevelData.currentMiniID);
			bool isMiniMeet = user.miniLevelData.isMapMiniGot(user.miniLevelData.currentMiniID);
			IMiniChar miniInfo = miniCharDic.getMiniCharByID (user.miniLevelData.currentMiniID);

			string subtitleStr;
			string skillRecieveTxt;
			// A mini that has been got uses the "miniend_" texts; otherwise the "ministart_" texts
			// are used, and ministart_reward takes both the mini name and the avatar name.
			if (isMiniMeet) {
				subtitleStr = localizationService.GetText ("miniend_sub_title", miniInfo.minichar_name);
				skillRecieveTxt = localizationService.GetText("miniend_reward", avatarInfo.avatar_name);
			} else {
				subtitleStr = localizationService.GetText ("ministart_sub_title", miniInfo.minichar_name);
				skillRecieveTxt = localizationService.GetText("ministart_reward", miniInfo.minichar_name, avatarInfo.avatar_name);
			}
			view.SetLabels (subtitleStr, skillRecieveTxt);
		}

		private void RefreshMiniStateAnimation(int miniID) {
			List<int> miniLevelStates = user.miniLevelData.GetLevelScoresByID (miniID);
			int miniState = 0;
			// Three or more recorded level scores give state 1; fewer give 0.
			if (miniLevelStates.Count >= 3) {
				miniState = 1;
			} else {
				miniState = 0;
			}
			view.RefreshMiniAniState (miniID, miniState);
		}

		/// <summary>
		/// The button is enabled when the mini is unlocked or the theme's stars reach unlock_stars,
		/// and fewer than three scores are recorded. With unlock_stars 30, 25 stars and the mini
		/// locked, it is disabled; with 30 stars and 2 scores it is enabled; with 3 scores it is
		/// disabled.
		/// </summary>
		private void RefreshStartBtn(IMiniChar miniChar) {
			bool isStartBtnEnabled = false;
			int starNum = GetStarNum (user.currentMapStartLevel);
			bool isUnlock = user.miniLevelData.IsMapMiniUnlock (miniChar.id);
			if (starNum < miniChar.unlock_stars && !isUnlock) {
			} else {
				List<int> list = user.miniLevelData.GetLevelScoresByID (miniChar.id);
				if (list.Count < 3 && !isStartBtnEnabled) {
					isStartBtnEnabled = true;
				}
			}
			view.SetStartBtnState (isStartBtnEnabled);
		}

		/// <summary>
		/// Has side effects beyond the view: it changes the current level index, fires its signal
		/// and makes miniID the current mini.
		/// </summary>
		private void RefreshLevelProgress(int miniID) {
			IMiniChar miniChar = miniCharDic.getMiniCharByID (miniID);
			List<int> levelStateList = GetLevelScoreState (user.miniLevelData.GetLevelScoresByID(miniID));
			view.SetLevelsProgress (levelStateList);

			int miniLevel = GetMiniLevel (miniID);
			// When every mini level has been played, GetMiniLevel returns -1, and that value is
			// stored as is.
			levelList.currentLevelIndex = miniLevel;
            currentLevelIndexChanged.Dispatch ();
			user.miniLevelData.currentMiniID = miniID;
		}

		/// <summary>
		/// The next level is the mini_levels entry at the index equal to the number of recorded
		/// scores. With mini_levels {101,102,103}, one score gives 102 and three scores give -1.
		/// </summary>
		private int GetMiniLevel(int miniID) {
			List<int> list = user.miniLevelData.GetLevelScoresByID(miniID);
			int idx = list.Count;
			IMiniChar miniCharData = miniCharDic.getMiniCharByID(miniID);
			List<int> minilevelList = miniCharData.mini_levels;
			if (idx < minilevelList.Count) {
				return minilevelList[idx];
			}
			return -1;
		}

		/// <summary>
		/// Turns the score count into three slots: 1 for played, 0 for the next one and -1 for the
		/// rest. One score gives {1,0,-1}, none gives {0,-1,-1}, and three or more give {1,1,1}.
		/// </summary>
		private List<int> GetLevelScoreState(List<int> miniLevelScore) {
			List<int> ret = new List<int> ();
			for (int i = 0; i < 3; i++) {
				int state = -1;
				if (i < miniLevelScore.Count) {
					state = 1;
				} else if (i == miniLevelScore.Count) {
					state = 0;
				} else {
					state = -1;
				}
				ret.Add (state);
			}
			return ret;
		}
		#endregion
    }
}
