/*
 * Drives one star-gated segment of an event map: a door that opens once the player's stars across
 * the event-area levels reach a configured count, a panel of level nodes marking cleared levels,
 * and a reward box. Config is looked up on every call by the current event map id plus
 * longchallengeID. A segment counts as unlocked when the user's dicLongChallengeLevelProgress
 * holds its conditionID, and that entry stores the 0-based index of the next uncleared level.
 * RefreshView advances that index and redraws the nodes. RefresProgress registers the shown levels
 * in longchallengeOpenedLevelIDs, which OnClickLevelNode checks before starting a level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using shaco;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class LongChallengeLevelView : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject PanelTips;
	public UnityEngine.GameObject PanelLevels;
	public UnityEngine.GameObject BoxLocked;
	public UnityEngine.GameObject BoxOpened;
	public UnityEngine.Animator animatorDoor;
	public UILabel labelCollectionStarsCount;
	/// <summary>
	/// Earlier segment on the same map. Its node count is the offset into this segment's
	/// info.levels, so chained views read consecutive slices.
	/// </summary>
	public LongChallengeLevelView prevChallengeView;
	public int longchallengeID = 1;

	/// <summary>
	/// Animator state names passed to Play.
	/// </summary>
	private readonly string DOOR_PROMPT_CLICK_STATE = "prompt_click";
	private readonly string DOOR_OPENING_STATE = "map_1_mini_lock_star_fly";
	private readonly string DOOR_OPENED_STATE = "map_1_mini_lock_gone";
	private readonly string DOOR_CLICK_STATE = "map_1_mini_lock_click";

	/// <summary>
	/// Filled lazily from PanelLevels' children by UpdateNodesReference. Stays empty until the
	/// first refresh.
	/// </summary>
	private List<LongChallengeLevelNode> _levelNodes = new List<LongChallengeLevelNode>();

	public void PlayDoorAnimation(string animationName)
	{
		animatorDoor.Play(animationName);
	}

	public void OnClickDoorCallBack()
	{
		var unLocked = IsUnlocked();
		var info = GetConditionInfo();
		var activityID = Alsanor.Hex4.ModelInstance.Instance.acitivtyConfigService.eventMapId;

		if (info == null)
		{
			shaco.Log.Info("LongChallengeLevelView OnClickDoorCallBack error: not found condition information by id=" + activityID);
			return;
		}

		if (Alsanor.Hex4.ModelInstance.Instance.user.dicLongChallengeLevelProgress.ContainsKey(info.conditionID))
		{
			return;
		}

		var starCount = GetCollectionStarsCount();
		// Unlocking creates the progress entry at the first level's 0-based index, which is config
		// ID minus one. The user is then saved and the nodes are redrawn, so the segment's levels
		// become registered as opened.
		if (starCount >= info.unlockNeedStars)	// match the open condition
		{
			//Start to open the door
			Alsanor.Hex4.ModelInstance.Instance.user.dicLongChallengeLevelProgress.Add(info.conditionID, info.minLevelID - 1);
			PlayDoorAnimation(DOOR_OPENING_STATE);
			Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);

			RefresProgress();
		}
		else 
		{
			// play the door click animation with shake
			PlayDoorAnimation(DOOR_CLICK_STATE);
		
			// trigger tip
			ShowTip(starCount, info.unlockNeedStars);
		}
	}

	/// <summary>
	/// Always targets the segment's next uncleared level from the stored progress, not a particular
	/// node. A result of -1 means the segment is still locked.
	/// </summary>
	public void OnClickLevelNode()
	{
		var currentLevelIndex = GetCurrentProgressLevelID();
		if (currentLevelIndex < 0)
		{
			return;
		}
		var levelIndex = currentLevelIndex;//获得当前关卡ID
		var levelListService = Alsanor.Hex4.ModelInstance.Instance.levelListService;//获得关卡列表
		var settingService = Alsanor.Hex4.ModelInstance.Instance.settings;//获得设置
		var user = Alsanor.Hex4.ModelInstance.Instance.user;//获得用户
		var managedViewEvent = Alsanor.Hex4.ModelInstance.Instance.managedViewEvent;
		var currentLevelIndexChanged = Alsanor.Hex4.ModelInstance.Instance.currentLevelIndexChanged;
		var levelListService2 = Alsanor.Hex4.ModelInstance.Instance.levelListService;

		// A level is only playable after RefresProgress has registered it for an unlocked segment.
		if (!levelListService2.longchallengeOpenedLevelIDs.ContainsKey(levelIndex))
		{
			shaco.Log.Info("LongChallengeLevelView OnClickLevelNode error: unopened level id=" + levelIndex);

			var commonConfirmContext = Alsanor.Hex4.ModelInstance.Instance.commonConfirmContext;
			var localization = Alsanor.Hex4.ModelInstance.Instance.localizationService;
			commonConfirmContext.Reset();
			commonConfirmContext.descLabel = localization.GetText("unopened_longchallenge_level");
			commonConfirmContext.state = 10;
			managedViewEvent.Dispatch("!ShowCommonView");
			return;
		}
        // A level that already has stars is only logged, so clicks do nothing once every level up
        // to the stored index has been played.
        var hasbestStars = user.GetStars(levelIndex) > 0;
		if (hasbestStars)//如果有星星则提示玩过这一关
		{
			shaco.Log.Info("LongChallengeLevelNode OnClickLevelNode: has played level id=" + levelIndex);
		}
		else 
		{
			//进入
			levelListService.currentLevelIndex = levelIndex;
			levelListService.currentChallengeID = longchallengeID;
			levelListService.currentChallengeMapID = GetCurrentMapID();
			currentLevelIndexChanged.Dispatch();
			managedViewEvent.Dispatch("!StartLevel");
		}
	}

	/// <summary>
	/// Reads the map number from the trailing digits of the parent's name. For "Map12" the backward
	/// scan stops at 'p' (index 2), so the substring starts at 3 and gives 12. A name made only of
	/// digits never hits a non-digit, leaves the start at -1 and returns 0.
	/// </summary>
	private int GetCurrentMapID() 
	{
		var mapID = 0;
		if (transform.parent == null) 
		{
			UnityEngine.Debug.LogError("LongChallengeLevelView GetCurrentMapID error: missing parnet, this name=" + name);
			return mapID;
		}

		var nameStartIndex = -1;
		for (var timeback=transform.parent.name.Length-1; timeback >= 0; timeback--) 
		{
			var ch = transform.parent.name[timeback];
			if (!char.IsDigit(ch)) 
			{
				nameStartIndex = timeback + 1;
				break;
			}
		}
		
		if (nameStartIndex < 0) 
		{
			UnityEngine.Debug.LogError("LongChallengeLevelView GetCurrentMapID error: parent name not 'Map?', this name=" + name);
			return mapID;
		}
		
		var parentMapName = transform.parent.name.Substring(nameStartIndex);
		mapID = parentMapName.ToInt(0, true);
		
		return mapID;
	}

	public void RefreshView()
	{
		// Progress is advanced first so the node states and the stored index reflect levels
		// cleared since the last refresh.
		UpdateCleardProgress();

		animatorDoor.gameObject.SetActive(!IsUnlocked());
		var info = GetConditionInfo();
		var starCount = GetCollectionStarsCount();
		// The prompt animation plays whenever enough stars are collected, before the player has
		// clicked the door.
		if (starCount >= info.unlockNeedStars)
		{
			PlayDoorAnimation(DOOR_PROMPT_CLICK_STATE);
		}

		// The label shows the required star count, not the collected one.
		labelCollectionStarsCount.text = info.unlockNeedStars.ToString();

		RefresProgress();
	}

	/// <summary>
	/// Shows the opened or locked box. On the first full clear of this condition it queues the
	/// popup and local mails, then records conditionID per event map so the reward is not given
	/// again.
	/// </summary>
	public void CheckPopupAndReward()
	{
		var isClearedAllProgressLevels = IsClearedAllProgressLevels();
		BoxOpened.SetActive(isClearedAllProgressLevels);
		BoxLocked.SetActive(!isClearedAllProgressLevels);

		if (!isClearedAllProgressLevels)
		{
			return;
		}

		var activityType = Alsanor.Hex4.ModelInstance.Instance.acitivtyConfigService.eventMapId;
		var info = GetConditionInfo();

		if (info == null)
		{
			return;
		}

		if (ExtensionList.IsNullOrEmpty(info.reawrdMailIDs))
		{
			UnityEngine.Debug.LogError("LongChallengeLevelView CheckPopupAndReward error: no reward mail id");
			return;
		}

		// May return a fresh empty list that is not stored in the map. The TryGetValue below
		// creates and stores the real list.
		var popupIDs = GetHasBeenClearedPopupIDs(activityType);

		if (!popupIDs.Contains(info.conditionID))
		{
			OpenPopupViewWithPopupConditions(info);

			for (var i=0; i<info.reawrdMailIDs.Length; ++i)
			{
				UnityEngine.Debug.Log("mail id=" + info.reawrdMailIDs[i]);
				Alsanor.Hex4.ModelInstance.Instance.user.AddLocalMail(info.reawrdMailIDs[i], -1);
			}

			var popoIDList = default(List<string>);
			if (!Alsanor.Hex4.ModelInstance.Instance.user.mapLongChallengeLevelPopopIDs.TryGetValue(activityType, out popoIDList))
			{
				popoIDList = new List<string>();
				Alsanor.Hex4.ModelInstance.Instance.user.mapLongChallengeLevelPopopIDs.Add(activityType, popoIDList);
			}

			if (!popoIDList.Contains(info.conditionID))
			{
				popoIDList.Add(info.conditionID);
			}
		}
	}

	/// <summary>
	/// Moves the stored index forward past levels that have stars, stopping at maxLevelIndex.
	/// Example: min 5 and max 8 give indices 4..7. With the stored index at 4 and levels 4 and 5
	/// cleared, it ends at 6. If all are cleared it ends at 7 and never passes the last index.
	/// </summary>
	public void UpdateCleardProgress()
	{
		if (!IsUnlocked())
		{
			return;
		}

		var user = Alsanor.Hex4.ModelInstance.Instance.user;
		var info = GetConditionInfo();
		var activityType = Alsanor.Hex4.ModelInstance.Instance.acitivtyConfigService.eventMapId;
		var maxLevelIndex = info.maxLevelID - 1;
		var nextClearLevelIndex = Alsanor.Hex4.ModelInstance.Instance.user.dicLongChallengeLevelProgress[info.conditionID];

		for (; nextClearLevelIndex < maxLevelIndex && user.GetStars(nextClearLevelIndex) > 0; ++nextClearLevelIndex)
		{
		}

		Alsanor.Hex4.ModelInstance.Instance.user.dicLongChallengeLevelProgress[info.conditionID] = nextClearLevelIndex;
	}

	/// <summary>
	/// Checks the inclusive range minLevelID..maxLevelID, converted to 0-based indices, rather than
	/// the info.levels list used for the nodes.
	/// </summary>
	private bool IsClearedAllProgressLevels()
	{
		if (!IsUnlocked())
		{
			return false;
		}

		var user = Alsanor.Hex4.ModelInstance.Instance.user;
		var info = GetConditionInfo();
		var minLevelIndex = info.minLevelID - 1;
		var maxLevelIndex = info.maxLevelID - 1;
		var isAllClear = true;
		for (var ii=minLevelIndex; ii<=maxLevelIndex; ++ii)
		{
			var hasbestStars = user.GetStars(ii) > 0;
			if (!hasbestStars)
			{
				isAllClear = false;
				break;
			}
		}

		return isAllClear;
	}

	/// <summary>
	/// Returns -1 when locked. Otherwise it returns the stored progress index.
	/// </summary>
	private int GetCurrentProgressLevelID()
	{
		var currentLevelIndex = -1;
		var activityType = Alsanor.Hex4.ModelInstance.Instance.acitivtyConfigService.eventMapId;
		var info = GetConditionInfo();
		if (IsUnlocked())
		{
			currentLevelIndex = Alsanor.Hex4.ModelInstance.Instance.user.dicLongChallengeLevelProgress[info.conditionID];
		}

		return currentLevelIndex;
	}

	private void UpdateNodesReference()
	{
		// Runs only once. Children added later are not picked up, and a child without
		// LongChallengeLevelNode adds a null entry.
		if (_levelNodes.Count == 0)
		{
			foreach (var obj in PanelLevels.transform)
			{
				var trans = obj as UnityEngine.Transform;
				_levelNodes.Add(trans.GetComponent<LongChallengeLevelNode>());
			}
		}
	}

	private void RefresProgress()
	{
		var user = Alsanor.Hex4.ModelInstance.Instance.user;
		var list = Alsanor.Hex4.ModelInstance.Instance.levelListService;
		var info = GetConditionInfo();
		var unlocked = IsUnlocked();

		UpdateNodesReference();

		if (unlocked)
		{
			var startIndex = 0;

			if (null != prevChallengeView)
			{
				prevChallengeView.UpdateNodesReference();
				// Example: the previous segment has 5 nodes and this one has 4, so this view reads
				// info.levels[5] through info.levels[8].
				startIndex = prevChallengeView._levelNodes.Count;
			}

			for (var ii=0; ii<_levelNodes.Count; ++ii)
			{
				var index = ii+startIndex;

				// Stops at the first node beyond the configured levels. The remaining nodes keep
				// their earlier state.
				if (index < 0 || index > info.levels.Length-1)
				{
					UnityEngine.Debug.LogError("LongChallengeLevelView RefresProgress error: out of level range, index="
						+index+" count="+info.levels.Length);
					break;
				}

				var levelIndex = info.levels[index]-1;
				
				if (!list.longchallengeOpenedLevelIDs.ContainsKey(levelIndex))
				{
					// Maps the 0-based level index to this view. The first view to register a
					// level keeps it.
					list.longchallengeOpenedLevelIDs.Add(levelIndex, this);
				}

				var hasbestStars = user.GetStars(levelIndex) > 0;
				_levelNodes[ii].SetProgressEnable(hasbestStars);
			}
		}
		else 
		{
			for (var ii=0; ii<_levelNodes.Count; ++ii)
			{
				_levelNodes[ii].SetProgressEnable(false);
			}
		}
	}

	private List<string> GetHasBeenClearedPopupIDs(int activityType)
	{
		var popupIDList = default(List<string>);
		Alsanor.Hex4.ModelInstance.Instance.user.mapLongChallengeLevelPopopIDs.TryGetValue(activityType, out popupIDList);
		
		if (null == popupIDList)
		{
			popupIDList = new List<string>();
		}

		return popupIDList;
	}

	/// <summary>
	/// Sums stars over the inclusive event-area level range. Only positive values are added, so the
	/// total is never negative.
	/// </summary>
	private int GetCollectionStarsCount()
	{
		var starCount = 0;
		var user = Alsanor.Hex4.ModelInstance.Instance.user;

		for (var ii=LevelType.EVENT_AREAR_START_LEVEL; ii<=LevelType.EVENT_AREAR_MAX_LEVEL; ++ii)
		{
			var starOfLevel = user.GetStars(ii);

			if (starOfLevel > 0)
			{
				starCount += starOfLevel;
			}
		}

		return starCount;
	}

	public void HideTip()
	{
		if(PanelTips != null && PanelTips.transform.childCount > 0) 
		{
			UnityEngine.Transform tip = PanelTips.transform.GetChild(0);
			UnityEngine.GameObject.Destroy(tip.gameObject);
		}
	}

	/// <summary>
	/// Creates the tip only when PanelTips has no child, so repeated clicks do not stack tips.
	/// HideTip removes it.
	/// </summary>
	private void ShowTip(int currentStarCount, int totalStarCount) 
	{
		if(PanelTips != null && PanelTips.transform.childCount == 0) 
		{
			var localization = Alsanor.Hex4.ModelInstance.Instance.localizationService;
			var prefab = ResourcesEx.LoadResourcesOrLocal("Prefabs/UI/NGUI/WorldMap/TipLongChallenge") as UnityEngine.GameObject;
			var instance = UnityEngine.GameObject.Instantiate(prefab) as UnityEngine.GameObject;
			var starTip = instance.GetComponent<MiniStarTip>();
			var format = localization.GetText("longchallenge_tip_total_star", totalStarCount.ToString());

			// Example: 6 of 20 stars gives 0.3. The only caller passes a total greater than the
			// current count, which is at least zero, so the divisor is at least 1.
			var percentage = ((float)currentStarCount / (float)totalStarCount);
			starTip.SetStarProgress(currentStarCount.ToString(), format, percentage);
			// starTip sits on the instantiated object, so this parents the whole tip. Position and
			// scale are reset after parenting so it sits at the panel's origin.
			starTip.transform.SetParent(PanelTips.transform);
			instance.transform.localPosition = UnityEngine.Vector3.zero;
			instance.transform.localScale = UnityEngine.Vector3.one;
		}
	}

	private void OpenPopupViewWithPopupConditions(Alsanor.Hex4.LongChallengeConfig.LongChallengeInfo info)
	{
		var popupContext = Alsanor.Hex4.ModelInstance.Instance.uIState;
		var managedViewEvent = Alsanor.Hex4.ModelInstance.Instance.managedViewEvent;

		if (!string.IsNullOrEmpty(info.popupPictureFileName))
		{
			popupContext.popupComplete.prefixPic.Add(info.popupPictureFileName);
		}

		// The picture list lives in shared UI state, so pictures queued elsewhere also trigger the
		// popup, even when this info has no picture.
		if (popupContext.popupComplete.prefixPic.Count > 0)
		{
			managedViewEvent.Dispatch("!ShowPopupComplete");
		}
	}

	/// <summary>
	/// Returns null when the event map has no entry for this challenge ID. Most callers dereference
	/// the result without checking.
	/// </summary>
	private Alsanor.Hex4.LongChallengeConfig.LongChallengeInfo GetConditionInfo()
	{
		var activityID = Alsanor.Hex4.ModelInstance.Instance.acitivtyConfigService.eventMapId;
		var info = Alsanor.Hex4.ModelInstance.Instance.longChallengeConfig.GetChallengeInfo(activityID, longchallengeID);

		if (info == null)
		{
			shaco.Log.Error("LongChallengeLevelView GetConditionInfo error: not found condition information by activity id=" + activityID +" challenge id="+longchallengeID);
			return null;
		}

		return info;
	}

	private bool IsUnlocked()
	{
		var activityID = Alsanor.Hex4.ModelInstance.Instance.acitivtyConfigService.eventMapId;
		var info = GetConditionInfo();
		// Unlocked means only that the progress entry exists. OnClickDoorCallBack is the one place
		// in this class that adds it.
		var isUnlocked = Alsanor.Hex4.ModelInstance.Instance.user.dicLongChallengeLevelProgress.ContainsKey(info.conditionID);

		return isUnlocked;
	}
}
