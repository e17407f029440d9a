/*
 * Event map in which each level slot has a normal and a special level id, and the slot matching
 * the server's weekday is that day's special one. refreshActivity must run first. It fills
 * _LevelsInfo from the numbered children under "nodes" of the first map, picks the special slot,
 * records the refresh day on the user and pushes star progress to the view. The lookups and
 * checkClearLevelReward read that list and index. Level ids and slot indices convert through
 * EVENT_AREAR_START_LEVEL, and special ids are offset by EVENT_LEVEL_COUNT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pitaya.Services;
using UnityEngine;
using Alsanor.Hex4;

public class WorldMapActivitySpecialLevel : WorldMapActivity
{
    /// <summary>
    /// The weekday slot set by GetWeekOfIndex: 0 for Sunday through 6 for Saturday.
    /// </summary>
    protected int _SpecialLevelIndex = 0;

    [Serializable]
    public class LevelInfo
    {
        public GameObject Target;
        [HideInInspector]
        public int levelIdNormal = 0;
        [HideInInspector]
        public int levelIdSpecial= 0;
    }
    protected List<LevelInfo> _LevelsInfo = new List<LevelInfo>();
    private readonly string KEY_BOX_NORMAL = "BoxNormal";
    private readonly string KEY_BOX_SPECIAL = "BoxSpecial";
    private readonly string KEY_CLEAR_ALL_LEVEL = "ClearAllLevel";

    /// <summary>
    /// Created lazily and shared by every caller of getInstance.
    /// </summary>
    static WorldMapActivitySpecialLevel _intance = null;
    public static WorldMapActivitySpecialLevel getInstance()
    {
        if(_intance == null)
        {
            _intance = new WorldMapActivitySpecialLevel();
        }
        return _intance;
    }

    public override void refreshActivity(IPitayaService pitayaService, IActivityConfig activityConfig, IUser userService, IEventWorldMapView view)
    {
        base.refreshActivity(pitayaService, activityConfig, userService, view);
        Transform root = _currentMap[0].transform.Find("nodes");
        if(root == null)
        {
            Log.Info("RefreshActivity error: not find root node !");
            return;
        }

        int index = 0;
        _LevelsInfo.Clear();
        // One entry per event level is created up front, so a slot without a matching child keeps
        // a null Target and zero ids.
        for (int i = 0; i < LevelType.EVENT_LEVEL_COUNT; i++)
        {
            _LevelsInfo.Add(new LevelInfo());
        }
        while (true)
        {
            // Children are looked up as "1", "2" and onward, and the scan stops at the first
            // missing number. Children beyond the slot count are hidden.
            var child = root.transform.FindChild((index + 1).ToString());
            if (child == null)
            {
                break;
            }
            if (index < _LevelsInfo.Count)
            {
                _LevelsInfo[index].Target = child.gameObject;
                _LevelsInfo[index].levelIdNormal = _getLevelIdByIndex(index, false);
                _LevelsInfo[index].levelIdSpecial = _getLevelIdByIndex(index, true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
            ++index;
        }

        int weekOfIndex = GetWeekOfIndex(pitayaService.serverDate.DayOfWeek);
        // The weekday index can be as high as 6, so at least 7 slots are needed before it is used
        // as an index.
        if (_LevelsInfo.Count < 7)
        {
            Log.Error("_LevelsInfo length is not enough !");
            return;
        }
        _SpecialLevelIndex = weekOfIndex;

        bool isNewRefresh = false;
        // A stored time of zero or less counts as never refreshed. Otherwise a new refresh happens
        // when the stored calendar day differs from the server's day.
        if (userService.lActivityLevelLastRefreshTime <= 0)
        {
            isNewRefresh = true;
        }
        else
        {
            long savedTime = userService.lActivityLevelLastRefreshTime;
            DateTime time = DateTime.FromBinary(savedTime);

            if (time.Year != pitayaService.serverDate.Year || time.Month != pitayaService.serverDate.Month
                || time.Day != pitayaService.serverDate.Day)
            {
                isNewRefresh = true;
            }
        }
        if(isNewRefresh)
        {
            // Only the refresh time is stored here; the flag has no other effect.
            userService.lActivityLevelLastRefreshTime = pitayaService.serverDate.ToBinary();
            Log.Info("RefreshActivity: delete local save activity config");
        }

        refreshStarCountMax(userService, activityConfig, view);
        setSpecialFlag(userService);
    }

    public override int getLevelIdByIndex(int indexLevel, IUser userService)
    {
        int resultLevelId = 0;

        if (indexLevel < 0 || indexLevel > _LevelsInfo.Count - 1)
        {
            Log.Error("_getLevelIdByIndex error: out of _LevelsInfo Range indexLevel=" + indexLevel);
            return resultLevelId;
        }

        // For the special slot the result stays 0, so this method returns only normal ids.
        if(indexLevel == _SpecialLevelIndex)
        {
        }
        else
        {
            resultLevelId = _LevelsInfo[indexLevel].levelIdNormal;
        }

        return resultLevelId;
    }

    public override void checkClearLevelReward(ManagedViewEventSignal managedViewEvent, IUser userService, IPitayaService pitayaService, ILevelList levelService, IUIState uiState)
    {
        base.checkClearLevelReward(managedViewEvent, userService, pitayaService, levelService, uiState);
        // Guards the _LevelsInfo lookup below in case refreshActivity has not filled the list yet.
        if (_LevelsInfo.Count == 0)
        {
            return;
        }

        bool isCanCleared = false;
        int activityId = ModelInstance.Instance.acitivtyConfigService.eventMapId;
        var activity = ModelInstance.Instance.acitivtyConfigService.GetActivityMapDataByID(activityId);
        if (activity == null)
        {
            shaco.Log.Error("WorldMapActivitySpecialLevel checkClearLevelReward error: can't get activit config by event map id=" + activityId);
            return;
        }
        // Clearing counts for any level except the special level of the special slot. That one
        // counts only while the server weekday still maps to _SpecialLevelIndex, so it does not
        // count if the day has changed since refreshActivity chose the slot.
        if (levelService.currentLevelIndex == _LevelsInfo[_SpecialLevelIndex].levelIdSpecial)
        {
            int weekOfIndex = GetWeekOfIndex(pitayaService.serverDate.DayOfWeek);
            int indexByLevelId = _getIndexByLevelId(levelService.currentLevelIndex, true);
            if (weekOfIndex == indexByLevelId)
            {
                isCanCleared = true;
            }
        }
        else
        {
            isCanCleared = true;
        }

        if(isCanCleared)
        {
        }
    }

    protected void refreshStarCountMax(IUser userService, IActivityConfig activityConfig, IEventWorldMapView view)
    {
        int clearCount = LevelType.EVENT_LEVEL_COUNT;
        List<int> listActivityLevelStars = new List<int>();
        // A non-positive level count sends 0 and an empty star list instead of reading stars.
        if (clearCount <= 0)
        {
            clearCount = 0;
        }
        else
        {
            listActivityLevelStars = _getActivityLevelStartsList(userService);
        }
        view.UpdateLevelProgress(clearCount, listActivityLevelStars.ToArray(), userService.newLevelIndex, activityConfig.eventJumpLevel);
    }

    protected void setSpecialFlag(IUser userService)
    {
    }

    #region Local Function

    protected int _getLevelIdByIndex(int index, bool isSpecialLevel)
    {
        int resultLevelId = 0;
        if(index < 0 || index > _LevelsInfo.Count -1)
        {
            Log.Error("_getLevelIdByIndex error: out of _LevelsInfo Range index=" + index);
            return resultLevelId;
        }
        // With a start level of 100 and 7 event levels, index 2 gives 102 for the normal level and
        // 109 for the special one.
        resultLevelId = LevelType.EVENT_AREAR_START_LEVEL + index;
        if(isSpecialLevel)
        {
            resultLevelId += LevelType.EVENT_LEVEL_COUNT;
        }
        return resultLevelId;
    }

    protected int _getIndexByLevelId(int levelId, bool isSpecialLevel)
    {
        int index = 0;
        // Inverse of _getLevelIdByIndex: with the same numbers, 109 as a special id gives 9 - 7 =
        // 2. Results outside the slot range are logged and become 0.
        index = levelId - LevelType.EVENT_AREAR_START_LEVEL;
        if(isSpecialLevel)
        {
            index = index - LevelType.EVENT_LEVEL_COUNT;
        }
        if (index < 0 || index > _LevelsInfo.Count - 1)
        {
            Log.Error("_getLevelIdByIndex error: out of _LevelsInfo Range index=" + index);
            index = 0;
        }
        return index;
    }

    protected List<int> _getActivityLevelStartsList(IUser userService)
    {
        List<int> stars = new List<int>();
        // The slots shown are limited by the user's furthest event level, measured from the event
        // area start and capped at EVENT_LEVEL_COUNT. A negative value gives an empty list.
        int startLevel = LevelType.EVENT_AREAR_START_LEVEL - LevelType.EVENT_BASE_LEVEL;
        int evelLevelIndex = userService.maxEventLevelIndex - startLevel;
        evelLevelIndex = evelLevelIndex >= LevelType.EVENT_LEVEL_COUNT ? LevelType.EVENT_LEVEL_COUNT : evelLevelIndex;

        for (int i = 0; i < evelLevelIndex; i++)
        {
            int index = i;
            int indexSpecial = i + LevelType.EVENT_LEVEL_COUNT;
            int starCount = userService.GetStars(index + LevelType.EVENT_AREAR_START_LEVEL);
            int starCountSpecial = userService.GetStars(indexSpecial + LevelType.EVENT_AREAR_START_LEVEL);
            // Each slot shows the better of its normal and special star counts.
            stars.Add(Math.Max(starCount, starCountSpecial));
        }

        return stars;
    }
    #endregion


    private int GetWeekOfIndex(DayOfWeek dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case DayOfWeek.Monday:
                {
                    return 1;
                }
            case DayOfWeek.Tuesday:
                {
                    return 2;
                }
            case DayOfWeek.Wednesday:
                {
                    return 3;
                }
            case DayOfWeek.Thursday:
                {
                    return 4;
                }
            case DayOfWeek.Friday:
                {
                    return 5;
                }
            case DayOfWeek.Saturday:
                {
                    return 6;
                }
            case DayOfWeek.Sunday:
                {
                    return 0;
                }
            default:
                // DayOfWeek has no other named values, so this branch only covers out-of-range
                // casts.
                return 1;
        }
    }
}
