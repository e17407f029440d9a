/*
 * Shows the official ranking panel for the user's current ranking activity. RefreshView works out
 * which day of the activity it is and how many days it lasts, picks that day's reward package from
 * config, computes the user's score for the configured ranking type, and passes everything to the
 * view. The day, map ID and the last-day and over flags are kept in fields and reused by
 * ReadyToAddLocalMail, so that method depends on a prior refresh. When the view reports a
 * completed range, the chosen reward is either stored as pending or, once the activity is over,
 * turned into local mail and recorded as claimed.
 */
using Alsanor.Hex4;
using System;

namespace Alsanor.Hex4
{
    public class OfficialRankMediator : ManagedMediator<IOfficialRankView>
    {
        public OfficialRankMediator()
        {
        }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public SaveUserSignal saveUserdata { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IPricing pricing { get; set; }

        [Inject]
        public IFacebookService facebook { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }

        [Inject]
        public IOfficialRankConfig officialRankConfig { get; set; }

        /// <summary>
        /// When true, current times come from the Pitaya service's nowDate instead of the device
        /// clock, both here and in ReadyToAddLocalMail.
        /// </summary>
        private bool useServerDate = true;

        protected override void WireUp()
        {
            // The refresh is also subscribed to the app UI update signal, so the panel recomputes
            // whenever that signal fires.
            updateAppUI.AddListener(RefreshView);
            view.onClose += Close;
            view.onRangeComplete += ReadyToAddLocalMail;
        }

        override protected void OnEsc()
        {
            base.OnEsc();
            Close();
        }

        protected override void TearDown()
        {
            updateAppUI.RemoveListener(RefreshView);
            view.onClose -= Close;
            view.onRangeComplete -= ReadyToAddLocalMail;
        }

        public override void RefreshView()
        {
            view.titleText = localizationService.GetText("Official_RankingList_title1");

            // With no current activity, only the title is set and every field keeps its value from
            // the previous refresh.
            IActivity officialRankActivity = user.GetCurrentOfficialRankActivity();
            if (officialRankActivity == null) { return; }

            // The first comma-separated value of the activity argument is the event map ID, used
            // for both map data and the package config.
            string[] args = officialRankActivity.arg.Split(new char[] { ',' });
            eventMapId = ExtensionString.ToInt(args[0]);
            ActivityConfig.ActivityMapData mapData = activity.GetActivityMapDataByID(eventMapId);


            DateTime nowDay = DateTime.Now;
            if (useServerDate)
            {
                nowDay = ModelInstance.Instance.pitayaService.nowDate;
            }

            DateTime start_date = officialRankActivity.start_time;


            // The day index is whole days since the start, truncated, then raised by one below in
            // the afternoon case, e.g. start at 20:00 and now 1.75 days later at 14:00 gives 1
            // from TotalDays, and 14 is at least 12 and before 20, so day becomes 2.
            TimeSpan ts = (nowDay - start_date);
            day = (int)ts.TotalDays;

            // 캘린더 기준이라 낮시간 체크 해줌
            int hourCount = 0;
            if(nowDay.Hour >= 12)
            {
                if(nowDay.Hour < officialRankActivity.start_time.Hour)
                {
                    hourCount = 1;
                }
            }
            day += hourCount;

            // The total is counted the same way, e.g. start at 20:00 and end about 2.6 days later
            // at 10:00 gives 2, plus 1 because 10 is before 20, so 3 days.
            ts = officialRankActivity.over_time - officialRankActivity.start_time;
            totalday = (int)ts.TotalDays;

            int endHourCount = 0;
            DateTime endTime = officialRankActivity.over_time;
            if(endTime.Hour < officialRankActivity.start_time.Hour)
            {
                endHourCount = 1;
            }

            totalday += endHourCount;

            Log.Info("Start date : " + officialRankActivity.start_time.ToString("yyyy/MM/dd hh:mm"));

            Log.Info("End date : " + officialRankActivity.over_time.ToString("yyyy/MM/dd hh:mm"));
            Log.Info("totalday : " + totalday);
            // overDate is only ever set to true here; Close resets it.
            if (day >= totalday)
            {
                overDate = true;
            }
            Log.Info("overDate day : " + overDate);
            // Outside the event map, or on or after the last day, the index is pinned to the final
            // day.
            if (activity.eventMap == false || day >= totalday - 1)
            {
                day = totalday - 1;
                isLastDay = true;
            }
            Log.Info("Current day : " + day);
            var cnt = officialRankConfig.GetPackageByActivityId(eventMapId).Count;
            OfficialRankData packageData = null;
            // If the day index reaches past the configured packages, or it is the last day, the
            // last package is used and day is set to its index, which ReadyToAddLocalMail then
            // reads.
            if (day >= cnt || isLastDay)
            {
                Log.Info("current day index out of config... totalcount = " + cnt);
                Log.Info( "isLastDay = " + isLastDay );
                packageData = officialRankConfig.GetPackageByActivityId(eventMapId)[cnt - 1];
                day = cnt - 1;
            }
            else
            {
                packageData = officialRankConfig.GetPackageByActivityId(eventMapId)[day];
            }
            var stars = 0;
            int officialRankType = activity.officialRankType;
            switch (officialRankType)
            {
                // Level IDs in map data are 1-based while GetStars takes a 0-based index, so the
                // loop covers StartLevelID to EndLevelID inclusive; this type counts levels with
                // at least one star.
                case (int)OfficialRankType.LevelSuccessCount:
                    {
                        for (int idx = mapData.StartLevelID - 1; idx <= mapData.EndLevelID - 1; idx++)
                        {
                            int nStar = user.GetStars(idx);
                            if (nStar > 0)
                            {
                                stars++;
                            }
                        }           
                    }
                    break;
                // This type sums the stars over the same inclusive level range.
                case (int)OfficialRankType.TotalStar:
                    {
                        for (int idx = mapData.StartLevelID - 1; idx <= mapData.EndLevelID - 1; idx++)
                        {
                            int nStar = user.GetStars(idx);
                            if (nStar > 0)
                            {
                                stars += nStar;
                            }
                        }                        
                    }
                    break;
                // The three skill types read slots 0, 1 and 2 of the per-activity skill count
                // array; a missing activity entry gives 0, and any other ranking type leaves the
                // score at 0.
                case (int)OfficialRankType.UsedWindskill:
                    if(user.event_drop_bomb_skill_times.ContainsKey(activity.officialRankActivityId))
                    {
                        stars = user.event_drop_bomb_skill_times[activity.officialRankActivityId][0];
                    }
                    else
                    {
                        stars = 0;
                    }
                    break;
                case (int)OfficialRankType.UsedFireskill:
                    if (user.event_drop_bomb_skill_times.ContainsKey(activity.officialRankActivityId))
                    {
                        stars = user.event_drop_bomb_skill_times[activity.officialRankActivityId][1];
                    }
                    else
                    {
                        stars = 0;
                    }
                    break;
                case (int)OfficialRankType.UsedEarthskill:
                    if (user.event_drop_bomb_skill_times.ContainsKey(activity.officialRankActivityId))
                    {
                        stars = user.event_drop_bomb_skill_times[activity.officialRankActivityId][2];
                    }
                    else
                    {
                        stars = 0;
                    }
                    break;
            }
            view.UpdateOfficialItems(packageData, officialRankType, stars, localizationService, settings, overDate);
        }

        private int day;
        private int totalday;
        private bool isLastDay = false;
        private bool overDate = false;
        private int eventMapId;

        /// <summary>
        /// Clearing the flags lets the next refresh recompute them from scratch, since RefreshView
        /// never sets them back to false.
        /// </summary>
        private void Close()
        {
            overDate = false;
            isLastDay = false;
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch(_screenId + "!Close");
        }

        /// <summary>
        /// Uses day and eventMapId as last set by RefreshView. Index 0 to 3 picks the matching
        /// reward string; any other index leaves an empty tag string.
        /// </summary>
        public void ReadyToAddLocalMail(int index)
        {
            OfficialRankData packageData = officialRankConfig.GetPackageByActivityId(eventMapId)[day];
            string mailTag = string.Empty;

            switch(index)
            {
                case 0:
                    mailTag = packageData.reward1;
                    break;
                case 1:
                    mailTag = packageData.reward2;
                    break;
                case 2:
                    mailTag = packageData.reward3;
                    break;
                case 3:
                    mailTag = packageData.reward4;
                    break;
            }

            IActivity currentActivity = user.GetCurrentOfficialRankActivity();
            // Once the activity is over, rewards are granted only when the current hour has
            // reached the end hour and the end date, as yyyyMMdd, has not already been claimed.
            if (overDate)
            {
                DateTime now = DateTime.Now;
                if(useServerDate)
                {
                    now = ModelInstance.Instance.pitayaService.nowDate;
                }
                if (now.Hour >= currentActivity.over_time.Hour)
                {
                    if (user.HaveGetOfficialRankReward(currentActivity.over_time.ToString("yyyyMMdd")) == false)
                    {
                        // The reward string is a comma-separated list; each non-empty tag becomes
                        // a local mail, then the pending reward is removed, the date is marked
                        // claimed and the user is saved.
                        string[] tagSplit = mailTag.Split(new char[] { ',' });
                        foreach (string tag in tagSplit)
                        {
                            if (string.IsNullOrEmpty(tag) == false)
                            {
                                user.AddLocalMail(tag, -1);
                            }
                        }
                        user.RemoveOfficialRewardReady();
                        user.GetOfficialRankReward(currentActivity.over_time.ToString("yyyyMMdd"));
                        Log.Info("get official rank reward");
                        saveUserdata.Dispatch(true);
                    }
                }
            }
            else
            {
                // Before the end, the reward is only stored as pending under the end date; the
                // yyyyMMdd format drops the time, so this key matches the one checked above.
                if (user.HaveGetOfficialRankReward(currentActivity.over_time.Date.ToString("yyyyMMdd")) == false)
                {
                    user.AddOfficialRewardReady(mailTag, currentActivity.over_time.ToString("yyyyMMdd") );
                }
            }

        }
    }
}
