/*
 * Keeps main line reward configs keyed by levelid and returns the config for a given level. Update
 * rebuilds the dictionary from the CONTENT array.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;
namespace Alsanor.Hex4
{
    public class MainLineRewardConfigList : IUpdateable,IMainLineRewardConfigList
    {
        public MainLineRewardConfigList()
        {

        }
        #region IMainLineRewardConfigList 成员

        private Dictionary<int, IMainLineRewardConfig> _dicMainLineRewardConfig = new Dictionary<int, IMainLineRewardConfig>();
        public Dictionary<int, IMainLineRewardConfig> DicMainLineRewardConfig
        {
            get
            {
                return _dicMainLineRewardConfig;
            }
            private set
            {
                _dicMainLineRewardConfig = value;
            }
        }


        /// <summary>
        /// TryGetValue leaves config null when the level has no entry, so this returns null instead
        /// of throwing.
        /// </summary>
        public IMainLineRewardConfig GetConfigByLevel(int level)
        {
            IMainLineRewardConfig config = null;
            DicMainLineRewardConfig.TryGetValue(level, out config);
            return config;
        }
        #endregion

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            DicMainLineRewardConfig.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                IMainLineRewardConfig config = new MainLineRewardConfig();
                config.Update(node);

                // A later node with the same levelid replaces the earlier one.
                DicMainLineRewardConfig[config.levelid] = config;
            }
        }

        #endregion
    }
}
