/*
 * Indexes puzzle mission configs from the CONTENT array three ways: a list in file order, a
 * dictionary by picId with a default entry under 0, and lists grouped by missionType. Update
 * clears and rebuilds all three, so results reflect only the last load.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class PuzzleMissionConfigList : IUpdateable, IPuzzleMissionConfigList
    {
        public PuzzleMissionConfigList()
        {
        }

        #region IPuzzleMissionConfigList 成员
        private List<IPuzzleMissionConfig> _puzzleMissionConfigs = new List<IPuzzleMissionConfig>();
        public IList<IPuzzleMissionConfig> puzzleMissionConfigs
        {
            get
            {
                return _puzzleMissionConfigs;
            }
        }


        /// <summary>
        /// Unknown picIds fall back to the entry under 0, whose desc is an empty string. Before the
        /// first Update the dictionary is empty and the indexer throws KeyNotFoundException.
        /// </summary>
        public IPuzzleMissionConfig GetPuzzleMission(int picId)
        {
            if (_puzzleMissionDic.ContainsKey(picId))
            {
                return _puzzleMissionDic[picId];
            }

            return _puzzleMissionDic[0];
        }
        private void SortPuzzleMission(IPuzzleMissionConfig PuzzleMission)
        {
            int type = PuzzleMission.missionType;
            if (!_puzzleMissionTypes.ContainsKey(type))
            {
                _puzzleMissionTypes[type] = new List<IPuzzleMissionConfig>();
            }
            _puzzleMissionTypes[type].Add(PuzzleMission);
        }

        /// <summary>
        /// A missing type is stored as a new empty list, which the next Update discards along with
        /// the rest.
        /// </summary>
        public IList<IPuzzleMissionConfig> GetPuzzleMissionListByType(int type)
        {
            if (!_puzzleMissionTypes.ContainsKey(type))
            {
                _puzzleMissionTypes[type] = new List<IPuzzleMissionConfig>();
            }
            return _puzzleMissionTypes[type];
        }
        #endregion

        private Dictionary<int, IPuzzleMissionConfig> _puzzleMissionDic = new Dictionary<int, IPuzzleMissionConfig>();
        private Dictionary<int, List<IPuzzleMissionConfig>> _puzzleMissionTypes = new Dictionary<int, List<IPuzzleMissionConfig>>();

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            _puzzleMissionConfigs.Clear();
            _puzzleMissionDic.Clear();
            _puzzleMissionTypes.Clear();
            _puzzleMissionDic[0] = new PuzzleMissionConfig {desc = string.Empty };

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                IPuzzleMissionConfig PuzzleMission = new PuzzleMissionConfig();
                PuzzleMission.Update(node);

                _puzzleMissionConfigs.Add(PuzzleMission);
                SortPuzzleMission(PuzzleMission);
                // The dictionary is keyed by picId, so when two missions share a picture only the
                // later one stays there, while both remain in the list and the type groups.
                _puzzleMissionDic[PuzzleMission.picId] = PuzzleMission;
            }
        }
        #endregion
    }
}
