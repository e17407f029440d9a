/*
 * Treasure event map whose levels are numbered in one run from EVENT_AREAR_START_LEVEL.
 * refreshActivity collects the level node objects of every map in _currentMap into the shared
 * instance's list, hiding and dropping nodes past EVENT_LEVEL_COUNT. It then sends the star counts
 * of every event level to the view. setTreasureBox shows the closed or open state of the box on
 * the first map for silver and on the second map for gold.
 */
using System.Collections.Generic;
using Pitaya.Services;
using UnityEngine;
using Alsanor.Hex4;

public class WorldMapActivityTreasure : WorldMapActivity
{
    /// <summary>
    /// Created lazily by getInstance. refreshActivity writes its level list into this instance
    /// rather than into the one it is called on.
    /// </summary>
    private static WorldMapActivityTreasure _instance;
    private List<LevelInfo> _listLevelInfo = new List<LevelInfo>();
    private readonly string KEY_BOX_SILVER = "SilverBox";
    private readonly string KEY_BOX_GOLD = "GoldBox";

    public class LevelInfo
    {
        /// <summary>
        /// Node objects of one map, in the order "nodes/1", "nodes/2" and onward.
        /// </summary>
        public List<GameObject> ListTarget = new List<GameObject>();
    }

    public enum TreasureBoxType
    {
        SilverBox,
        GoldBox,
    }

    public enum TreasureBoxStatus
    {
        Close,
        Open,
    }

    public override int getLevelIdByIndex(int indexLevel, IUser userService)
    {
        // Returns 0 while no EventWorldMapView exists in the scene. Otherwise the id is a plain
        // offset from the event start level, e.g. index 3 with a start of 100 gives 103.
        EventWorldMapView eventView = GameObject.FindObjectOfType<EventWorldMapView>();
        if (eventView == null)
        {
            return 0;
        }
        return LevelType.EVENT_AREAR_START_LEVEL + indexLevel;
    }

    public override void refreshActivity(IPitayaService pitayaService, IActivityConfig activityConfig, IUser userService, IEventWorldMapView view)
    {
        base.refreshActivity(pitayaService, activityConfig, userService, view);

        WorldMapActivityTreasure instance = WorldMapActivityTreasure.getInstance();
        GameObject root = GameObject.Find("EventWorldMapViewPortrait(Clone)");
        List<GameObject> intanceWorldMap = _currentMap;

        if (intanceWorldMap.Count == 0)
        {
            Debug.LogError("refreshActivity error: not find map, please check your find path");
            return;
        }

        // reset instance
        instance._listLevelInfo.Clear();
        // Builds one LevelInfo per map, in the same order as _currentMap.
        for (int index = 0, imax = intanceWorldMap.Count; index < imax; ++index)
        {
            GameObject element = intanceWorldMap[index];
            LevelInfo levelInfo = new LevelInfo();
            levelInfo.ListTarget = _findGameObjectByFormatString(element, "nodes/{0}");

            // Walks from the end so that RemoveAt does not shift entries still to be visited. With
            // 10 nodes and 7 event levels, the nodes at indices 9, 8 and 7 are hidden and removed.
            for (int levelindex = levelInfo.ListTarget.Count - 1; levelindex >= LevelType.EVENT_LEVEL_COUNT; --levelindex)
            {
                levelInfo.ListTarget[levelindex].gameObject.SetActive(false);
                levelInfo.ListTarget.RemoveAt(levelindex);
            }


            instance._listLevelInfo.Add(levelInfo);
        }

        refreshStarCountMax(userService, activityConfig, view);
    }

    public override void checkClearLevelReward(ManagedViewEventSignal managedViewEvent, IUser userService, IPitayaService pitayaService, ILevelList levelService, IUIState uiState)
    {
        base.checkClearLevelReward(managedViewEvent, userService, pitayaService, levelService, uiState);

        int levelId = levelService.currentLevelIndex;
        int activityId = ModelInstance.Instance.acitivtyConfigService.eventMapId;
        var activity = ModelInstance.Instance.acitivtyConfigService.GetActivityMapDataByID(activityId);
        // Without an activity config for the current event map id, the error is logged and the
        // check ends.
        if (activity == null)
        {
            shaco.Log.Error("WorldMapActivityTreasure checkClearLevelReward error: can't get activit config by event map id=" + activityId);
            return;
        }
    }

    protected void refreshStarCountMax(IUser userService, IActivityConfig activityConfig, IEventWorldMapView view)
    {
        int clearCount = LevelType.EVENT_LEVEL_COUNT;
        // Clamps a negative level count to 0.
        clearCount = clearCount >= 0 ? clearCount : 0;
        List<int> listActivityLevelStars = _getActivityLevelStartsList(userService);
        view.UpdateLevelProgress(clearCount, listActivityLevelStars.ToArray(), userService.newLevelIndex, activityConfig.eventJumpLevel);
    }

    protected void setTreasureBox(TreasureBoxType type, TreasureBoxStatus status)
    {
        Transform boxTransform = null;

        switch (type)
        {
            case TreasureBoxType.SilverBox:
                {
                    // The silver box is on the first map and the gold box on the second, so
                    // _currentMap needs two entries for the gold box.
                    boxTransform = _currentMap[0].transform.FindChild("TreasureBox");
                    break;
                }
            case TreasureBoxType.GoldBox:
                {
                    boxTransform = _currentMap[1].transform.FindChild("TreasureBox");
                    break;
                }
            default:
                {
                    Debug.LogError("setTreasureBox error: unsupport type=" + type);
                    break;
                }
        }

        // Also reached for an unknown type, because the default case leaves boxTransform null.
        if (boxTransform == null)
        {
            Debug.LogError("not find treasure box, please check your find path\ntype=" + type + " status=" + status);
            return;
        }

        Transform closeTransform = boxTransform.FindChild("Close");
        Transform openTransform = boxTransform.FindChild("Open");
        if (closeTransform == null || openTransform == null)
        {
            Debug.LogError("not find treasure close or open status, please check your find path");
            return;
        }

        // Both states are hidden first, so exactly one is shown for a known status and none for an
        // unknown one.
        closeTransform.gameObject.SetActive(false);
        openTransform.gameObject.SetActive(false);
        switch (status)
        {
            case TreasureBoxStatus.Close:
                {
                    closeTransform.gameObject.SetActive(true);
                    break;
                }
            case TreasureBoxStatus.Open:
                {
                    openTransform.gameObject.SetActive(true);
                    break;
                }
            default:
                {
                    Debug.LogError("setTreasureBox error: unsupport status=" + status);
                    break;
                }
        }
    }

    #region Local Function
    private static List<int> _getActivityLevelStartsList(IUser userService)
    {
        List<int> stars = new List<int>();
        // Covers every level from EVENT_AREAR_START_LEVEL through EVENT_AREAR_MAX_LEVEL inclusive,
        // e.g. 100 to 120 gives 21 entries.
        for (int i = 0, imax = LevelType.EVENT_AREAR_MAX_LEVEL - LevelType.EVENT_AREAR_START_LEVEL + 1; i < imax; ++i)
        {
            int index = i;
            int starCount = userService.GetStars(index + LevelType.EVENT_AREAR_START_LEVEL);
            stars.Add(starCount);
        }

        return stars;
    }

    private static List<GameObject> _findGameObjectByFormatString(GameObject root, string format, int beginIndex = 1)
    {
        List<GameObject> list = new List<GameObject>();

        int index = beginIndex;
        // Stops at the first missing number, so with "nodes/1", "nodes/2" and "nodes/4" only the
        // first two are returned.
        while (true)
        {
            var child = root.transform.FindChild(string.Format(format, index));
            if (child == null)
            {
                break;
            }
            list.Add(child.gameObject);
            ++index;
        }
        return list;
    }

    public static WorldMapActivityTreasure getInstance()
    {
        if (_instance == null)
        {
            _instance = new WorldMapActivityTreasure();
        }
        return _instance;
    }
    #endregion
}
