/*
 * Controls one world-map node for a reward level that can be played a limited number of times in
 * each 24-hour window. Its state lives on the user model, keyed by LevelIDCountDown: a play count
 * in listRewardLevelPlayed, and in mapRewardLevelLastRefreshTime the ToBinary value of the
 * midnight that starts the current window. While enabled, the node rechecks every second; when
 * less than a minute of the window remains, it removes the count and stamps a new window. A click
 * stores LevelIDCountDown in a static field and starts the level, and checkClearLevel later reads
 * that field to count the play.
 */
using UnityEngine;
using Alsanor.Hex4;
using System;

public class WorldMapRewardLevel : MonoBehaviour 
{
    public int levelId;
    public GameObject CloseTarget;
    public GameObject OpenTarget;
    public GameObject IdleStarsTarget;
    public UILabel LabelRemainTime;
    public Spine.Unity.SkeletonAnimation spinAnimationTarget;
    
    /// <summary>
    /// Window length in minutes (1440); getRemainTime subtracts the elapsed time from it.
    /// </summary>
    int _iMaxRefreshMinutes = 24 * 60; 

    void OnEnable()
    {
        refreshView();

        // Cancelling first stops a re-enable from stacking a second one-second repeat.
        CancelInvoke("_updateRemainDate");
        InvokeRepeating("_updateRemainDate", 0, 1.0f);
    }

    public void onClickLevel()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButtonReal, true);

        if (canPlayLevel(LevelIDCountDown))
        {
            // The star animation plays on every allowed click, even when the lock dialog follows.
            _runStarAnimation();

            // The node stays locked until the level before UnlockLevelId has at least one star.
            if (ModelInstance.Instance.user.GetStars(UnlockLevelId - 1) <= 0)
            {
                var commoncomfirm = ModelInstance.Instance.commonConfirmContext;
                int id = UnlockLevelId;
                // Event levels are numbered within the event area, so EVENT_AREAR_START_LEVEL is
                // subtracted before the number goes into the message.
                if(LevelType.IsEventLevel(id)) {
                    id -= LevelType.EVENT_AREAR_START_LEVEL;
                }
                commoncomfirm.descLabel = ModelInstance.Instance.localizationService.GetText("award_lock_desc", id);
                commoncomfirm.state = (CommonConfirmUIState)ConfirmUIState.okOnly;
                commoncomfirm.callback = null;

                ModelInstance.Instance.managedViewEvent.Dispatch("!ShowCommonView");
                return;
            }

            // Kept in a static field so that checkClearLevel, which is static, knows which count
            // to raise after the level.
            _levelIDCountDown = LevelIDCountDown;
            ModelInstance.Instance.levelListService.currentLevelIndex = levelId;
            ModelInstance.Instance.currentLevelIndexChanged.Dispatch();
            ModelInstance.Instance.managedViewEvent.Dispatch("!StartLevel");
        }
        else
        {
            var commoncomfirm = ModelInstance.Instance.commonConfirmContext;
            commoncomfirm.descLabel = ModelInstance.Instance.localizationService.GetText("award_daily_sesc");
            commoncomfirm.state = (CommonConfirmUIState)ConfirmUIState.okOnly;
            commoncomfirm.callback = null;

            ModelInstance.Instance.managedViewEvent.Dispatch("!ShowCommonView");
        }
    }

    public static bool canPlayLevel(int levelId)
    {
        var user = ModelInstance.Instance.user;
        // Allowed while plays so far are below the configured limit: with a limit of 3, 0 to 2
        // plays allow a play and 3 refuses it.
        return user.GetRewardLevelPlayedTimes(levelId) < ModelInstance.Instance.acitivtyConfigService.rewardLevelCanPlayedTimes;
    }

    public static int RemainTimes(int levelId)
    {
        var user = ModelInstance.Instance.user;
        // A limit of 3 with 1 play gives 2; refreshView shows the tip only when this is above 1.
        return ModelInstance.Instance.acitivtyConfigService.rewardLevelCanPlayedTimes - user.GetRewardLevelPlayedTimes(levelId);
    }

    public void refreshView()
    {
        var pitayaService = ModelInstance.Instance.pitayaService;
        var user = ModelInstance.Instance.user;

        CloseTarget.gameObject.SetActive(false);
        OpenTarget.gameObject.SetActive(false);

        // On a new window, the count entry is removed and the window restamped before any count
        // below is read.
        if (_isNextDay())
        {
            user.listRewardLevelPlayed.Remove(LevelIDCountDown);
            _refreshLastTime(LevelIDCountDown);
        }
        
        if (RemainTimes(LevelIDCountDown) > 1)
        {
            // Both tip references may be unassigned; if either is, the tip is skipped.
            if (RemainTimesTip != null && labelRemainTimes != null)
            {
                RemainTimesTip.gameObject.SetActive(true);
                labelRemainTimes.text = ModelInstance.Instance.localizationService.GetText("reward_level_remain_times", RemainTimes(LevelIDCountDown));
            }
        }
        else
        {
            if (RemainTimesTip != null && labelRemainTimes != null)
            {
                RemainTimesTip.gameObject.SetActive(false);
            }
        }


        bool bCanPlayLevel = canPlayLevel(LevelIDCountDown);
        if (bCanPlayLevel)
        {
            OpenTarget.gameObject.SetActive(true);
            _runStarAnimation();
        }
        else
        {
            CloseTarget.gameObject.SetActive(true);
        }

        _updateRemainDate();
    }
    #region UpdateTimecount


    protected bool _isNextDay()
    {
        var pitayaService = ModelInstance.Instance.pitayaService;
        var user = ModelInstance.Instance.user;
        // True when under a minute is left. It is also true with no stored time (0), which gives a
        // huge negative span, or with a clock behind the stored time, which gives one tick.
        if (getRemainTime().TotalMinutes < 1.0)
        {
            return true;
        }
        return false;
    }

    protected static void _refreshLastTime(int levelIDCountDown)
    {
        var user = ModelInstance.Instance.user;
        // Starts from 1 January of year 1 and adds today's year, month and day offsets, giving
        // midnight of the current date. At 15 March 14:30 it stores 15 March 00:00, so the window
        // ends at the next midnight.
        DateTime tempDT = new DateTime();
        tempDT = tempDT.AddTicks(-tempDT.Ticks);
        var realDate = getCurrentRealTime();
        tempDT = tempDT.AddYears(realDate.Year - 1);
        tempDT = tempDT.AddMonths(realDate.Month - 1);
        tempDT = tempDT.AddDays(realDate.Day - 1);
        
        // Stored as a DateTime binary value in a long; getRemainTime reads it back with
        // FromBinary.
        _setLastRewardTime(tempDT.ToBinary(), levelIDCountDown);
    }

    protected void _runStarAnimation()
    {
        if (spinAnimationTarget.state != null)
        {
            spinAnimationTarget.state.SetAnimation(0, "bonus", false);
        }
    }

    protected void _updateRemainDate()
    {
        // The countdown label updates only while the node shows its closed state.
        if (CloseTarget.gameObject.activeSelf)
        {
            // May reopen the node once the window has run out.
            if(_isNextDay())
            {
                refreshView();
            }

            var user = ModelInstance.Instance.user;
            var pitayaService = ModelInstance.Instance.pitayaService;

            // A missing entry reads as 0; the error is logged and the label is left unchanged.
            if (_getLastRewardTime() <= 0)
            {
                Debug.LogError("invalid refresh time" + _getLastRewardTime() + " real level id=" + levelId);
                return;
            }

            var timeSpan = getRemainTime();

            // Shows hours and minutes only, zero-padded: 9 h 5 min left shows 09:05. With a full
            // 24 h left, Hours is 0, so the label shows 00:00.
            string str = timeSpan.Hours.ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0');
            LabelRemainTime.text = str;
        }

    }

    protected static DateTime getCurrentRealTime()
    {
        DateTime ret = ModelInstance.Instance.pitayaService.nowDate;
        return ret;
    }

    protected TimeSpan getRemainTime()
    {
        DateTime lastTime =  DateTime.FromBinary(_getLastRewardTime());
        
        // Time elapsed since the stored midnight: 14 h 30 min elapsed leaves 9 h 30 min of the
        // 1440 minutes.
        TimeSpan timeSpan = getCurrentRealTime() - lastTime;
        
        if(timeSpan.Ticks < 0)
        {
            Debug.LogWarning("computer remain time warning: time is nagetive ! force to return 0");
            return new TimeSpan(1);
        }
        
        TimeSpan maxTimeSpan = new TimeSpan(0, _iMaxRefreshMinutes, 0);
        TimeSpan ret = maxTimeSpan - timeSpan;
        
        if(ret.Days >= 1 && ret.Hours != 0)
        {
            Debug.LogError("computer remain time error: remain day must be 0");
        }

        return ret;
    }

    protected long _getLastRewardTime()
    {
        // 0 means no window has been stored yet.
        if (ModelInstance.Instance.user.mapRewardLevelLastRefreshTime.ContainsKey(LevelIDCountDown))
        {
            return ModelInstance.Instance.user.mapRewardLevelLastRefreshTime[LevelIDCountDown];
        }
        else
        {
            return 0;
        }

    }

    protected static void _setLastRewardTime(long binaryTime, int leveIDCountDown)
    {
        ModelInstance.Instance.user.mapRewardLevelLastRefreshTime[leveIDCountDown] = binaryTime;
    }

    //拖着尾巴的那颗星星对应的倒计时levelId
    public int LevelIDCountDown;

    //解锁这个关卡需要通过的levelId，读表
    public int UnlockLevelId;

    //正在倒计时的那颗星星的id
    static int _levelIDCountDown;

    /// <summary>
    /// 用于统计倒计时
    /// </summary>
    public static void checkClearLevel()
    {
        // Uses the level remembered by the last onClickLevel, not the id of any instance.
        int levelId = _levelIDCountDown;
        // A play is counted only while still under the limit; the first play creates the entry at
        // 1.
        if (canPlayLevel(levelId))
        {
            var user = ModelInstance.Instance.user;
            if (!user.listRewardLevelPlayed.ContainsKey(levelId))
            {
                user.listRewardLevelPlayed[levelId] = 1;
            }
            else
            {
                user.listRewardLevelPlayed[levelId]++;
            }

            // Each counted clear restamps the window to today's midnight before the user data is
            // saved.
            _refreshLastTime(levelId);
            ModelInstance.Instance.saveUser.Dispatch(false);
        }
    }

    public GameObject RemainTimesTip;
    public UILabel labelRemainTimes;

    #endregion

}
