/*
 * The bottom bar of the app's HUD as its mediator sees it: an event for each of its buttons, such
 * as theme jump, inbox, boost shop, gacha, mission, avatar, puzzle, friends, event in and out,
 * settings, event shop, vedio ads, the diamond packages shop and the official rank. Setters show
 * or hide entries and marks: the event shop's currency, the new marks of puzzles and events, the
 * gacha tip, the vedio ad between two dates, the entries unlocked by IUnlockConfigList at
 * curr_level, and a theme's stars.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBottomAppHUDView : IWireableView
	{
		event Action onJumpTheme;
		event Action onShowInbox;
		event Action onShowBoostShop;
		event Action onGacha;
		event Action onMission;
		event Action onAvatar;
		event Action onPuzzle;
		event Action onFriend;
		event Action onEventIn;
		event Action onEventOut;
		event Action onSetting;
		event Action onEventShop;
		event Action onVedioAdFinish;
		event Action onShowVedioAd;
		event Action onClickDiamondPackagesShopCallBack;
		event Action onOfficialRank;
		int eventShopCurrency { set; }
		void SetActivity(IActivityConfig activity);
		void SetEventShopActivity(IActivityConfig activity);
		void SetPuzzleNew(bool hasNew, bool hasSharePuzzleAward);
		void SetEventNew(bool hasNew);
		void ShowGachaTip(bool show);
		void SetVedioAdActive(bool active, DateTime nowDate, DateTime openDate);
		void ConfirmShowVedioAd();
		void SetEventBt(bool isInEvent);
		void SetDiamondPackagesShop(bool isOpened, bool shouldShowSale);
		void UnlockEntry(IUnlockConfigList config, int curr_level);
		void SetStarNum(int starNum, IThemeLevel theme, int startLevel);
		void SetAvatarTip(bool visible);
		void RefreshMissionNum(int num);
		void SetAvatar(string icon);
	}
}
