/*
 * Picks a weighted random treasure entry for a box from a JSON table, and keeps a count in
 * PlayerPrefs of how often each entry has been picked. A singleton built on first use loads the
 * table and groups its entries by box id. getByRandom copies that box's list and drops entries
 * whose pick count has passed their repeat limit. It then rolls across the remaining weights and
 * adds one to the winner's count. clearRandomRecord deletes those counts so capped entries can be
 * picked again.
 */
using UnityEngine;
using System.Collections.Generic;
using shaco;

/// <summary>
/// config boxes which in treasure view
/// via file which in path : Configuration/treasure.txt
/// </summary>
public class TreasureConfig
{
    public class TreasureInfo
    {
        public int id;
        /// <summary>
        /// which box
        /// </summary>
        public int boxId;
        /// <summary>
        /// Pick limit: once the stored pick count exceeds this value, getByRandom skips the entry;
        /// zero or less means no limit.
        /// </summary>
        public int reapeatAgain;
        public float randomRate;
        /// <summary>
        /// reward id
        /// </summary>
        public int rewardId;
    }

    /// <summary>
    /// PlayerPrefs key for an entry's pick count; it is formatted with TreasureInfo.id, not with
    /// the box id.
    /// </summary>
    readonly public string KEY_FORMAT_TREASURE_BOX_ID = "TreasureConfig_TreasureBoxID_{0}";

    static private TreasureConfig _instance = null;
    private Dictionary<int, List<TreasureInfo>> _mapTreasureInfo = new Dictionary<int, List<TreasureInfo>>();

    /// <summary>
    /// get by random
    /// </summary>
    /// <returns>The by random.</returns>
    static public TreasureInfo getByRandom(int boxId)
    {
        TreasureConfig tmpInstance = getInstance();
        TreasureInfo result = null;

        if(!tmpInstance._mapTreasureInfo.ContainsKey(boxId))
        {
            Debug.LogError("not find TreasureInfo by box id=" + boxId);
            return result;
        }

        List<TreasureInfo> tmpListTreasureInfo = tmpInstance._mapTreasureInfo[boxId];

        if(tmpListTreasureInfo.Count == 0)
        {
            Debug.LogError("no treasure in config !");
            return result;
        }

        List<TreasureInfo> _tmpListSearchTreasureInfo = new List<TreasureInfo>();
        _tmpListSearchTreasureInfo.AddRange(tmpListTreasureInfo);

        float allRate = 0f;
        // Walks backwards so that RemoveAt does not shift entries still to be visited, and the
        // total sums only the kept entries. Example: with reapeatAgain 2, the entry is kept while
        // its count is 0, 1 or 2, so it can win three times.
        for(int i = _tmpListSearchTreasureInfo.Count - 1; i >=0; i--)
        {
            TreasureInfo tmpUncheckTreasure = _tmpListSearchTreasureInfo[i];
            bool needRecord = true;
            if(tmpUncheckTreasure.reapeatAgain > 0)
            {
                int tmpHistoryCount = PlayerPrefs.GetInt(string.Format(tmpInstance.KEY_FORMAT_TREASURE_BOX_ID, tmpUncheckTreasure.id), 0);

                if(tmpHistoryCount > tmpUncheckTreasure.reapeatAgain)
                {
                    _tmpListSearchTreasureInfo.RemoveAt(i);
                    needRecord = false;
                }
            }

            if(needRecord)
            {
                allRate += _tmpListSearchTreasureInfo[i].randomRate;
            }
        }

        // When every entry is capped, the method returns null without logging.
        if(_tmpListSearchTreasureInfo.Count == 0)
        {
            return result;
        }

        if(allRate <= 0)
        {
            Debug.LogError("random rate is invalid ! allRate=" + allRate);
            return result;
        }

        float tmpRandomValue = Random.Range(0f, allRate);

        float lowerRate = 0f;
        float upperRate = 0f;

        // Cumulative ranges: rates 0.2 and 0.3 give 0 to 0.2 and 0.2 to 0.5. A roll of 0.35 picks
        // the second entry, and a roll of exactly 0.2 goes to the first.
        for(int i = 0; i < _tmpListSearchTreasureInfo.Count; i++)
        {
            upperRate += _tmpListSearchTreasureInfo[i].randomRate;

            if(tmpRandomValue >= lowerRate && tmpRandomValue <= upperRate)
            {
                result = _tmpListSearchTreasureInfo[i];
                break;
            }

            lowerRate = upperRate;
        }

        if(result == null)
        {
            Debug.LogError("noting can be rand, please check your config");
        }
        else
        {
            // Stores the winner's new count so that later calls can apply its repeat limit.
            int tmpHistoryCount = PlayerPrefs.GetInt(string.Format(tmpInstance.KEY_FORMAT_TREASURE_BOX_ID, result.id), 0);
            PlayerPrefs.SetInt(string.Format(tmpInstance.KEY_FORMAT_TREASURE_BOX_ID, result.id), tmpHistoryCount + 1);
        }

        return result;
    }

    /// <summary>
    /// Calls getInstance, which loads the table if it is not loaded yet; only the keys for entries
    /// in the loaded table are deleted.
    /// </summary>
    static public void clearRandomRecord()
    {
        string key = string.Empty;

        foreach(List<TreasureInfo> tmpListTreasureInfo in getInstance()._mapTreasureInfo.Values)
        {
            for(int i = 0; i < tmpListTreasureInfo.Count; i++)
            {
                key = string.Format(getInstance().KEY_FORMAT_TREASURE_BOX_ID, tmpListTreasureInfo[i].id);
                if(PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
        }
    }

    private void init()
    {
        TextAsset tmpNumberArray = ResourcesEx.LoadResourcesOrLocal("Configuration/treasure") as TextAsset;
        LitJson.JsonData tmpRootJson = LitJson.JsonMapper.ToObject(tmpNumberArray.text);

        tmpRootJson = tmpRootJson["content"];
        for(int i = 0; i < tmpRootJson.Count; i++)
        {
            TreasureInfo tmpTreasureInfo = new TreasureInfo();
            tmpTreasureInfo.id              = tmpRootJson[i]["id"].ToString().ToInt();
            tmpTreasureInfo.boxId           = tmpRootJson[i]["boxid"].ToString().ToInt();
            tmpTreasureInfo.reapeatAgain    = tmpRootJson[i]["repeat_gain"].ToString().ToInt();
            // A weight of 2500 becomes 0.25; only the ratio between entries in the same box
            // changes the pick.
            tmpTreasureInfo.randomRate      = (tmpRootJson[i]["weight"].ToString().ToInt() / 10000f);
            tmpTreasureInfo.rewardId        = tmpRootJson[i]["rewardid"].ToString().ToInt();

            List<TreasureInfo> tmpListTreasureInfo = null;
            // The first entry for a box id creates its list, and entries stay in file order, which
            // sets the order of the ranges in getByRandom.
            if(!_mapTreasureInfo.ContainsKey(tmpTreasureInfo.boxId))
            {
                _mapTreasureInfo.Add(tmpTreasureInfo.boxId, new List<TreasureInfo>());
            }

            tmpListTreasureInfo = _mapTreasureInfo[tmpTreasureInfo.boxId];

            tmpListTreasureInfo.Add(tmpTreasureInfo);
        }
    }

    static private TreasureConfig getInstance()
    {
        // Built and loaded on first access; later calls reuse the same grouped table.
        if(_instance == null)
        {
            _instance = new TreasureConfig();
            _instance.init();
        }

        return _instance;
    }
}
