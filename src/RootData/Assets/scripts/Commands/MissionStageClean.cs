/*
 * Adds this stage's collected item and colour counts to the user's type-5 missions. A stored value
 * of 1000 or more marks a finished mission, saved as goal plus 1000. Daily missions (missionType
 * 1) trigger one new-day check and count only on their configured weekday. Finishing a daily
 * mission checks whether all daily missions are done and saves the user.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class MissionStageClean : Command
    {
        [Inject] public IUser user { get; set; }
        [Inject] public IMissionConfigList missionConfigs { get; set; }
        [Inject] public IRewardDic rewardDic { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }

        public override void Execute()
        {
            bool isFirstCheck = false;
            MissionData missionData = user.missionData;
            IList<IMissionConfig> missions = missionConfigs.GetMissionListByType(5);
            int value = 0;
            foreach (IMissionConfig mission in missions)
            {
                if (mission.missionType == 1 && !isFirstCheck)
                {
                    isFirstCheck = true;
                    missionData.CheckIsNewDay(missionConfigs);
                }

                // Daily missions for another weekday are skipped; non-daily missions always pass
                // this check.
                if (mission.missionType == 1 && mission.dayOfWeek != missionConfigs.dayOfWeek)
                {
                    continue;
                }
                int missionValue = missionData.GetMissionData(mission.id);
                if (missionValue >= 1000)
                {
                    continue;
                }
                value = 0;
                // A goalPara2 below 1000 names an item type; from 1000 up it is a colour offset by
                // 1000, so 1002 gives colour 2. Colour ids at or past COLOR_COUNT sum every colour
                // from 0 through YELLOW.
                if (mission.goalPara2 < 1000)
                {
                    value = objectives.GetTypeCount((ItemTypeId)mission.goalPara2);
                }
                else
                {
                    ColorId colorId = (ColorId)(mission.goalPara2 - 1000);
                    if(colorId < ColorId.COLOR_COUNT)
                    {
                        value = objectives.GetColorCount(colorId);
                    }
                    else
                    {
                        for (int i = 0; i <= (int)(ColorId.YELLOW); i++)
                        {
                            colorId = (ColorId)(0 + i);
                            value += objectives.GetColorCount(colorId);
                        }
                    }
                }

                // A stage with no gain leaves the stored value untouched.
                if (value <= 0)
                {
                    continue;
                }

                bool isMissionComplete = false;
                missionValue += value;
                // Reaching the goal clamps the value and marks it finished: with goal 50, stored
                // 45 and a gain of 8 the total is 53, saved as 1050.
                if (missionValue >= mission.goalPara1)
                {
                    missionValue = mission.goalPara1 + 1000;
                    isMissionComplete = true;
                }
                missionData.SetMissionData(mission.id, missionValue);

                if (isMissionComplete && mission.missionType == 1)
                {
                    CheckAllDailyMission();
                    saveUser.Dispatch(false);
                }
            }
        }

        /// <summary>
        /// Sets the all-done record to 1001 once every daily mission other than type 2 stands at
        /// 1000 or more. It returns early if the record is already done or if any mission is
        /// unfinished, and an empty daily list counts as all done.
        /// </summary>
        private void CheckAllDailyMission()
        {
            MissionData missionData = user.missionData;
            int missionValue = missionData.GetMissionData(missionConfigs.missionAllDoneId);

            if (missionValue >= 1000)
            {
                return;
            }

            IList<IMissionConfig> missions = missionConfigs.DailyMissionConfigs;
            foreach (IMissionConfig mission in missions)
            {
                if (mission.missionType == 2)
                {
                    continue;
                }
                missionValue = missionData.GetMissionData(mission.id);
                if (missionValue < 1000)
                {
                    return;
                }
            }
            missionData.SetMissionData(missionConfigs.missionAllDoneId, 1001);
        }
    }
}
