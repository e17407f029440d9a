/*
 * Records progress on every mission config of the VO's mission type, in user.missionData keyed by
 * config id. A finished mission is stored as its goal plus COMPLETE_CLOSE, so any value of 1000 or
 * more means done. Daily missions count only on their configured weekday. Completing one also
 * checks whether all daily missions are done. A refresh and a user save are dispatched only if
 * some mission completed in this call.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class MissionDoneSignal : Signal<MissionVO>
	{
        
	}

    public class MissionDone : Command
    {
        private const int DAILY_MISSION_TYPE = 1;
        private const int PUZZLE_MISSION_TYPE = 2;
        /// <summary>
        /// Offset that marks completion. A mission with goal 5 is stored as 1005 when done.
        /// </summary>
        private const int COMPLETE_CLOSE = 1000;

        [Inject]
        public MissionVO VO { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IMissionConfigList missionConfigs { get; set; }

        [Inject]
        public IRewardDic rewardDic{ get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public RefreshMissionSignal refreshMissionSignal { get; set; }


        public override void Execute()
        {
            var isDirty = false;
            var isNew = false;
            var allCompelete = false;
            var missionData = user.missionData;
            var configs = missionConfigs.GetMissionListByType(VO.mission_type);
			foreach(var config in configs)
			{
                // The new-day check runs at most once per Execute, before the first daily config
                // is handled.
                if (config.missionType == DAILY_MISSION_TYPE && !isNew)
                {
                    isNew = true;
                    missionData.CheckIsNewDay(missionConfigs);
                }

                if (config.missionType == DAILY_MISSION_TYPE && config.dayOfWeek != missionConfigs.dayOfWeek)
                    continue;

                var done = missionData.GetMissionData(config.id);

                if (done >= COMPLETE_CLOSE)
                    continue;

                // A config with goalPara2 above 0 only counts events whose mission_param equals
                // goalPara2.
                if(config.goalPara2 > 0 && VO.mission_param != config.goalPara2)
                    continue;

                // This flag is reset for each config and set only when this config completes.
                allCompelete = false;

                // replace overwrites the count; otherwise the count adds up. For example, 3 done
                // plus done_times 2 gives 5, and with goalPara1 5 the stored value is 1005.
                if (VO.replace)
                    done = VO.done_times;
                else
                    done += VO.done_times;

                if (done >= config.goalPara1)
                {
                    done = config.goalPara1 + COMPLETE_CLOSE;
                    allCompelete = true;
                    isDirty = true;
                }
                // Partial progress is written here too, but only completion sets isDirty. A call
                // with no completion therefore neither refreshes nor saves.
                missionData.SetMissionData(config.id, done);

                if (allCompelete && config.missionType == DAILY_MISSION_TYPE)
                    CheckAllDailyMission();
			}

            if (isDirty)
            {
                refreshMissionSignal.Dispatch();
                saveUser.Dispatch(true);
            }
        }

        /// <summary>
        /// Marks the all-done mission with COMPLETE_CLOSE+1 once every daily config that is not a
        /// puzzle mission is at 1000 or above. It returns at once if the mark is already set, or on
        /// the first daily mission still open.
        /// </summary>
        private void CheckAllDailyMission()
        {
            var missionData = user.missionData;
            var done = missionData.GetMissionData(missionConfigs.missionAllDoneId);
            if (done >= COMPLETE_CLOSE)
                return;
            var configs = missionConfigs.DailyMissionConfigs;
            foreach (var config in configs)
            {
                if (config.missionType == PUZZLE_MISSION_TYPE)
                    continue;
                done = missionData.GetMissionData(config.id);
                if (done < COMPLETE_CLOSE)
                    return;
            }
            missionData.SetMissionData(missionConfigs.missionAllDoneId, COMPLETE_CLOSE+1);
        }
    }
}
