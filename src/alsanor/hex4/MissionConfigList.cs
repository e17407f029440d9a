/*
 * Indexes mission configs in several views: normal missions in a list, daily missions per day
 * index 0 to 6, each day's all-done mission id, missions grouped by goalType, and every mission by
 * id. The id view holds a default MissionConfig under 0. Update holds back missions flagged
 * isServerControl, and they are indexed only once UpdateFromServer receives a RewardNumRateUP
 * activity. A RewardNumRateUp activity instead sets num_up_rate on missions already indexed.
 * Callers set dayOfWeek to pick which day the daily properties return.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MissionConfigList : IUpdateable, IMissionConfigList
    {
        public MissionConfigList()
        {
            _missionConfigs = new List<IMissionConfig>();
            _allDailyMissionConfigs = new List<IMissionConfig>();
            _missionAllDoneIdDic = new Dictionary<int, int>();
            _missionDic = new Dictionary<int, IMissionConfig>();
            _missionTypes = new Dictionary<int, List<IMissionConfig>>();
            _dailyMissionConfigs = new Dictionary<int, List<IMissionConfig>>();
            _serverCheckMissionActivitys = new List<IMissionConfig>();
            dayOfWeek = 1;
        }

        #region IMissionConfigList 成员
        private List<IMissionConfig> _missionConfigs;
        public IList<IMissionConfig> MissionConfigs
        {
            get
            {
                return _missionConfigs;
            }
        }
        private List<IMissionConfig> _allDailyMissionConfigs;
        public IList<IMissionConfig> AllDailyMissionConfigs
        {
            get {
                return _allDailyMissionConfigs;
            }
        }
        /// <summary>
        /// The keys 0 to 6 exist only after Update, so reading before that, or with a dayOfWeek
        /// outside that range, throws KeyNotFoundException.
        /// </summary>
        public IList<IMissionConfig> DailyMissionConfigs
        {
            get {
                return _dailyMissionConfigs[dayOfWeek];
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when the current day has no AllDoneDaily mission, and a
        /// later AllDoneDaily mission for the same day replaces the id.
        /// </summary>
        public int missionAllDoneId {
            get {
                return _missionAllDoneIdDic[dayOfWeek];
            }
        }

        public int dayOfWeek { get; set; }

        /// <summary>
        /// Unknown ids return the default seeded by Update under 0, unless a loaded mission with id
        /// 0 has replaced it.
        /// </summary>
        public IMissionConfig GetMission(int id)
        {
            if (_missionDic.ContainsKey(id))
            {
                return _missionDic[id];
            }

            return _missionDic[0];
        }

        private void SortMission(IMissionConfig mission)
        {
            int type = mission.goalType;
            if (!_missionTypes.ContainsKey(type))
            {
                _missionTypes[type] = new List<IMissionConfig>();
            }
            _missionTypes[type].Add(mission);
        }

        /// <summary>
        /// A missing type gets an empty list stored for it. Missions of that type indexed later are
        /// added to that same list, until the next Update clears the dictionary.
        /// </summary>
        public IList<IMissionConfig> GetMissionListByType(int type)
        {
            if (!_missionTypes.ContainsKey(type))
            {
                _missionTypes[type] = new List<IMissionConfig>();
            }
            return _missionTypes[type];
        }
        #endregion


        private Dictionary<int, int> _missionAllDoneIdDic;
        private Dictionary<int, IMissionConfig> _missionDic;
        private Dictionary<int, List<IMissionConfig>> _missionTypes;
        private Dictionary<int, List<IMissionConfig>> _dailyMissionConfigs;

        /// <summary>
        /// Only Daily and AllDoneDaily missions with dayOfWeek 0 to 6 are added here. Other types
        /// and out-of-range days are skipped silently, though AddMission still indexes them by
        /// goalType and id.
        /// </summary>
        private void AddDailyMissionConfigs(IMissionConfig mission)
        {
            if (mission.missionType != (int)MissionType.Daily && mission.missionType != (int)MissionType.AllDoneDaily)
            {
                return;
            }

            int key = mission.dayOfWeek;
            if (key < 0 || key > 6)
            {
                return;
            }

            //add to all daily missions
            _allDailyMissionConfigs.Add(mission);

            //add to daily missions
            _dailyMissionConfigs[key].Add(mission);

            if (mission.missionType == (int)MissionType.AllDoneDaily)
            {
                _missionAllDoneIdDic[key] = mission.id;
            }
        }

        #region IUpdateable Members
        private List<IMissionConfig> _serverCheckMissionActivitys;
        public void Update(JSONNode data)
        {
            _missionConfigs.Clear();
            _dailyMissionConfigs.Clear();
            // Recreates all seven day lists so AddDailyMissionConfigs can index any key from 0 to
            // 6 without checking.
            for (int i = 0; i < 7; i++)
            {
                _dailyMissionConfigs[i] = new List<IMissionConfig>();
            }
            _allDailyMissionConfigs.Clear();
            _missionDic.Clear();
            _missionTypes.Clear();
            _missionDic[0] = new MissionConfig();
            _serverCheckMissionActivitys.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach(JSONNode node in array)
            {
                IMissionConfig mission = new MissionConfig();
                mission.Update(node);
                // Server-controlled missions stay out of every index, so GetMission returns the
                // default for them until they are released.
                if( mission.isServerControl == 1)
                {
                    _serverCheckMissionActivitys.Add(mission);
                }
                else
                {
                    AddMission(mission);
                }
                
            }
        }

        /// <summary>
        /// The RewardNumRateUP branch releases the held missions and then empties the holding list,
        /// so a second call indexes nothing. The RewardNumRateUp branch reads arg as a comma list:
        /// "150,11,12" sets num_up_rate to 150 on missions 11 and 12, and logs an error for any id
        /// not indexed.
        /// </summary>
        public void UpdateFromServer(IActivity activity)
        {
            if (activity.type == (int)ActivityType.RewardNumRateUP)
            {
                for (int i = 0; i < _serverCheckMissionActivitys.Count; i++)
                {
                    AddMission(_serverCheckMissionActivitys[i]);
                }
                _serverCheckMissionActivitys.Clear();
            }
            else if (activity.type == (int)ActivityType.RewardNumRateUp)
            {
                string[] arg_array = activity.arg.Split(new char[] { ',' });
                if(arg_array.Length ==0)
                {
                    Debug.LogError("RewardDic UpdateFromServer error: no arg !");
                    return;
                }

                int rate = arg_array[0].ToInt(0,true);

                for (int i = 1; i < arg_array.Length; i++)
                {
                    int mid = arg_array[i].ToInt(0, true);
                    if(_missionDic.ContainsKey(mid))
                    {
                        _missionDic[mid].num_up_rate = rate;
                    }else
                    {
                        Debug.LogError("MissionConfigList UpdateFromServer error: ActivityType.RewardNumRateUp not have missinon id=" + mid);
                    }
                }
            }
        }
        /// <summary>
        /// Each mission goes to either the normal list or the daily indexes, and always into the
        /// goalType groups and the id dictionary, where a repeated id overwrites.
        /// </summary>
        private void AddMission(IMissionConfig mission)
        {
            if (mission.missionType == (int)MissionType.Normal)
            {
                _missionConfigs.Add(mission);
            }else
            {
                AddDailyMissionConfigs(mission);
            }

            SortMission(mission);
            _missionDic[mission.id] = mission;
        }
        #endregion
    }
}
