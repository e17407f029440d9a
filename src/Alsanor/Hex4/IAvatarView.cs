/*
 * The avatar screen. It raises events for tab changes, fight, cancel, gacha, getting a mini
 * character, refreshing the shown avatar, quitting and score ups. It is redrawn through its
 * Refresh and Set methods with avatars, items, animations, skills and buffs.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAvatarView : IWireableView
	{
		event Action<int> onTabChange;
		event Action onFight;
		event Action onCancel;
		event Action onGacha;
		event Action<IMiniChar> onGetMiniChar;
		event Action <int> onRefreshShowAvatar;
		event Action onApplicationQuit;
		event Action<int, List<int>> onGetScoreUp;
		void OnEsc();
		/// <summary>
		/// Shows a total score up together with its normal, skill and charge values.
		/// </summary>
		void SetScoreUp(int total, int normal, int skill, int charge);
		void RefreshShowAvatar(ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation, bool isFullSet);
		void RefreshShowAvatarDetail(ICharacterInfo avatarInfo, ISkill avatarSkill, List<KeyValuePair<IAvatarItem,bool>> items, ILocalizationService localService, int newItemID, bool isGotMini, List<IBuff> buffs);
		void RefreshMiniAvatar(IMiniChar miniCharParam, ISkill skill, bool isMiniGotParam);
		/// <summary>
		/// Each avatar comes paired with a bool; its items and animations come in maps keyed by
		/// int.
		/// </summary>
		void RefreshAvatars(IList<KeyValuePair<ICharacterInfo, bool>> avatars, Dictionary<int,List<IAvatarItem>> avatar_items_map, Dictionary<int, IAvatarAnimation> avatar_animation_map, int selectAvatar, ISkill skill, List<int> isGotMini);
		void RefreshAvatarTabBar(int selectedID, List<ICharacterInfo> nakedAvatars, List<int> openAavatarTypes);
		void RefreshRecommandAvatarView(int currentAvatarType, int recommdAvatarType);
		void RefreshAvatarTabBarNew(int newAvatarType);
		void RefreshAvatarTabBarActive(int activeAvatarType, int currentAvatarType);
		void SetAvatarName(string name, string theme);
		void UnlockEntry(IUnlockConfigList config, int curr_level);
		void SetMiniAnimation(int miniID, bool state);
	}
}
