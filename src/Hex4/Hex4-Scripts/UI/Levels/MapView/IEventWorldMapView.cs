/*
 * An event's world map, as a wireable view: it reports clicks on normal, special and serial
 * levels, requests to refresh special and serial level views, the end of the unlock animation and
 * the application quitting, and it shows the level progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IEventWorldMapView : IWireableView
	{
		event Action<WorldMapEventSpecialLevelView> onRefreshEventSpecialLevel;
		event Action<WorldMapSerialLevelView> onRefreshSerialLevel;
		event Action<int, int> onSpecialLevelClicked;
		event Action<int> onLevelClicked;
		event Action<List<int>, int> onSerialLevelClicked;
		event Action onUnlockAnimationFinished;
		event Action onApplicationQuit;
		IAudioService audioService { get; set; }
		void SetFingerGesture(bool value);
		bool GetFingerGesture();
		void setCurrentEventWorldMap(IActivityConfig activitConfig);
		List<GameObject> GetCurrentEventWorldMaps();
		void UpdateLevelProgress(int maxLevel, int[] starsPerLevel, int newLevel, bool canJumpLevel);
	}
}
