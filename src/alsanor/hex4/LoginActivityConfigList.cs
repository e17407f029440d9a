/*
 * Loads login activity configs and a single callback activity config from JSON CONTENT arrays.
 * LoginActivityConfigList keeps the login configs both as a list in file order and in a dictionary
 * by id. Its dictionary holds a default LoginConfig under id 0, which serves as the fallback for
 * unknown ids. CallBackActivityConfig is one set of values filled in from the nodes of its array.
 */
using System.Collections.Generic;
using System.Text;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class LoginActivityConfigList : IUpdateable, ILoginActivityConfigList
    {
        public LoginActivityConfigList()
        {

        }

        #region 登陆系统
        private List<ILoginConfig> _LoginConfigs = new List<ILoginConfig>();
        private Dictionary<int, ILoginConfig> _LoginDic = new Dictionary<int, ILoginConfig>();
        public IList<ILoginConfig> LoginActivityConfigs
        {
            get
            {
                return _LoginConfigs;
            }
        }

        /// <summary>
        /// Unknown ids fall back to the entry under 0, which Update seeds with a default config.
        /// Before the first Update the dictionary is empty and this indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public ILoginConfig GetLoginActivity(int id)
        {
            if (_LoginDic.ContainsKey(id))
            {
                return _LoginDic[id];
            }

            return _LoginDic[0];
        }

        #endregion

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            _LoginConfigs.Clear();
            _LoginDic.Clear();
            // Seeded before the loop, so a node whose id is 0 replaces the default.
            _LoginDic[0] = new LoginConfig();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                ILoginConfig config = new LoginConfig();
                config.Update(node);
                _LoginConfigs.Add(config);
                _LoginDic[config.id] = config;
            }
        }

        #endregion
    }


    public class CallBackActivityConfig:ICallBackActivityConfig, IUpdateable
    {
        public CallBackActivityConfig()
        {
        }


        #region ICallBackActivityConfig Members
        public int id { get; private set; }

        public string rewardMailItemMid_1 { get; private set; }
        public string rewardMailItemMid_2 { get; private set; }
        public string rewardMailItemMid_3 { get; private set; }
        public string rewardMailItemMid_4 { get; private set; }
        public string rewardMailItemMid_5 { get; private set; }

        public int rewardItem_id { get; private set; }
        public string showPicUrl { get; private set; }

        /// <summary>
        /// 消失时间
        /// </summary>
        public int offTime { get; private set; }
        public int unLockLevel { get; private set; }
        #endregion

        #region IUpdateable Members

        public void Update(Alsanor.Foundation.Json.JSONNode data)
        {
            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            // Every node overwrites all fields, so only the last node of the array stays in
            // effect, and an empty array leaves the previous values.
            foreach (JSONNode node in array)
			{               
                this.id = node.GetInt(JsonConstants.ID, 0);
                this.rewardMailItemMid_1 = node.GetString(JsonConstants.ITEM_MID_1);
                this.rewardMailItemMid_2 = node.GetString(JsonConstants.ITEM_MID_2);
                this.rewardMailItemMid_3 = node.GetString(JsonConstants.ITEM_MID_3);
                this.rewardMailItemMid_4 = node.GetString(JsonConstants.ITEM_MID_4);
                this.rewardMailItemMid_5 = node.GetString(JsonConstants.ITEM_MID_5);
                // rewardItem_id defaults to -1 when missing, while id and unLockLevel default to
                // 0.
                this.rewardItem_id = node.GetInt(JsonConstants.ITEM_REWARD_ID, -1);
                this.showPicUrl = node.GetString(JsonConstants.PIC_NAME);
                this.unLockLevel = node.GetInt(JsonConstants.UNLOCK_LEVEL,0);

                // A missing offTime defaults to 30 * 24 * 3600 = 2,592,000.
                this.offTime = node.GetInt(JsonConstants.OFF_TIME, 30 * 24 * 3600);
			}       
        }

        #endregion
    }
}
