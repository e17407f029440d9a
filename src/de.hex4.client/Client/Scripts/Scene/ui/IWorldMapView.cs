/*
 * The world map screen as its mediator sees it. Events report taps on levels, locks, mini levels
 * and corners, the end of animations, and quitting. Methods push level progress, stars, friends,
 * pictures and reward bubbles into it. The audio service, activity config and image cache are
 * handed to it through settable properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IWorldMapView : IWireableView
	{
		event Action<int> onLevelClicked;
		event Action onUnlockAnimationFinished;
		event Action<int> onLevelLockClicked;
		event Action<int> updateCurrentMapLevelNum;
		event Action<WorldMapMiniLevelView> onRefreshMiniLevel;
		event Action<WorldMapMiniLevelView> onMiniLevelClick;
		event Action<WorldMapCorner> onRefreshCorner;
		event Action onApplicationQuit;
		event Action<int> onMiniLockClick;
		event Action<int> onGotMini;
		event Action<WorldMapMiniLevelView> onShowMiniLevelView;
		event Action onDelayAction;
		event Action<bool, string> onForceSetWorldMapDrag;
		event Action<bool> onCornerAnimationStop;
		int maxLevelNum { get; set; }
		string comingSoonText { set; }
		IAudioService audioService { get; set; }
		IActivityConfig activityConfig { get; set; }
		IImageCachingService imageCache { get; set; }
		void HideWhenLoading();
		void ShowAfterLoading();
		void ShowFriendOnMap(List<FriendData> allFriends);
		void ClearMapFriends();
		event Action<int> onReachLockLevel;
		event Action<int> onUndoReachNextMap;
		void SetUserPicture(Sprite picture, int h_id);
		void RemoveFriendPictures();
		void UpdateLevelPicBubble(Dictionary<int, string> dicLevelPic);
		/// <summary>
		/// Takes the whole progress in one call: the current and highest levels, the stars per
		/// level, whether the avatar animates, the newly won level with its stars, and maxLockNum.
		/// </summary>
		void UpdateLevelProgress(int currentLevel, int maxLevel, int[] starsPerLevel, bool avatarAnimated, int newLevel, int newStars, int maxLockNum);
		void SetFingerGesture(bool value);
		bool GetFingerGesture();
		ICornerAnimList _cornerAnimList { get; set; }
		void ShowCornerAnim(int index, Action callback);
	}
}
