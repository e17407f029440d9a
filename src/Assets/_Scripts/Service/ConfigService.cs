/*
 * Loads a fixed list of JSON configuration ids into a dictionary keyed by id, and reports progress
 * as the fraction of list entries read. LoadBundleConfig first reads each id from the hot-update
 * cache. Any failure marks the pass as failed, forces the load count to the list length and
 * deletes the stored bundle config MD5. Once the count reaches that length, the whole list is read
 * again from Resources. onLoadJsonCallBack is the step both passes share: it parses, stores,
 * counts and reports progress, and it throws when parsing yields nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using shaco.Base;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class ConfigService : MonoBehaviour, IConfigService, IAsyncService
    {
        /// <summary>
        /// Receives the load fraction after each parsed config, rising toward 1.
        /// </summary>
        public Action<float> CallBackLoadProgress;
        private int _iCurrentLoadCount = 0;
        private bool _isCompleted = false;

        public bool isCompleted()
        {
            return getCurrentProgress() >= 1;
        }

        public float getCurrentProgress()
        {
            // The denominator is the list length, repeated ids included. For example, 31 loads out
            // of the 62 entries give 0.5.
            float percent = _iCurrentLoadCount / (float)CONFIG_IDS.Count;
            return percent;
        }

        /// <summary>
        /// "tutorials" and "unlock_config" each appear twice. Each copy is read and counted, and
        /// the second read overwrites the same dictionary entry.
        /// </summary>
        private IList<string> CONFIG_IDS = new List<string>()
        {
            "general",
            "settings",
            "worlds",
            "ui",
            "pricing",
            "tutorials",
            "boosts",
            "game",
            "level_lock",
            "unlock_config",
            "missions_config",
            "puzzle_mission",
            "login_activity_config",
            "characterinfo",
            "avatar_item",
            "skillconfig",
            "buff_config",
            "minicharinfo",
            "gachaconfig",
            "themeconfig",
            "animation",
            "levels_custom",
            "lucky_bonus",
            "super_bonus",
            "mp_bg",
            "mp_avatar",
            "mp_item",
            "mp_forbid",
            "mp_recipe",
            "reward_config",
            "local_mail",
            "continous_login_bonus_config",
            "en",
            "jp",
            "zh_hant",
            "event_shop",
            "luckybag",
            "adconfig",
            "normal_level_1",
            "normal_level_2",
            "normal_level_3",
            "normal_level_4",
            "normal_level_5",
            "mini_level_1",
            "mini_level_2",
            "event_level_1",
            "event_level_2",
            "event_level_3",
            "event_level_4",
            "treasure",
            "treasure_box",
            "treasurespawn",
            "tutorials",
            "corner_anim",
            "unlock_config",
            "activity_config",
            "infinite_config",
            "diamondbag_config",
            "OldReBack",
            "mainlinereward_config",
            "rankinglist",
            "longchallenge",
        };

        private Dictionary<string, JSONNode> _configsDel = new Dictionary<string, JSONNode>();
        /// <summary>
        /// The setter ignores its value, so callers always see the dictionary that
        /// onLoadJsonCallBack fills.
        /// </summary>
        public IDictionary<string, JSONNode> configs
        {
            get
            {
                return _configsDel;
            }

            private set
            {

            }
        }

        public void LoadBundleConfig()
        {
            string pathPrefixResources = "Configuration";

            string pathAssetBundleConfig = FileHelper.ContactPath(shaco.ResourcesEx.DEFAULT_PREFIX_PATH, pathPrefixResources);

            var isSuccess = true;
            _iCurrentLoadCount = 0;
            Debug.Log("load config from local disk !");
            foreach (string configId in CONFIG_IDS)
            {
                var id = configId;
                // Paths are lowercased, so "OldReBack" is looked up as "oldreback". The same path
                // string is passed as both arguments to Read.
                var path = FileHelper.ContactPath(pathAssetBundleConfig, id).ToLower();
                var asset = shaco.HotUpdateDataCache.Read(path, path);
                // The try sits inside the loop, so one failing id does not stop the remaining ids
                // from being read.
                try
                {
                    onLoadJsonCallBack(id, asset);
                }
                catch (Exception e)
                {
                    isSuccess = false;
                    // Forcing the count to the list length meets the wait condition below at once,
                    // which starts the fallback pass. Later successful reads in this loop still
                    // add to the count.
                    _iCurrentLoadCount = CONFIG_IDS.Count;
                    shaco.HotUpdateHelper.DeleteAssetbundleConfigMainMD5();
                    Debug.LogError("LoadBundleConfig exception: e=" + e);
                }
            }
			
            // The condition watches the shared counter. The action does something only when the
            // first pass failed: it resets the counter and reads every id again from Resources.
            shaco.WaitFor.Run(() =>
            {
                return _iCurrentLoadCount >= CONFIG_IDS.Count;
            }, () =>
            {
                if (!isSuccess) {
                    _iCurrentLoadCount = 0;
                    foreach (string configId in CONFIG_IDS)
                    {
                        var id = configId;
                        // Here the path is relative to Resources, e.g. "configuration/general".
                        // Errors are only logged, so a failing id leaves the progress short of 1.
                        var path = FileHelper.ContactPath(pathPrefixResources, id).ToLower();
                        var asset = shaco.ResourcesEx.LoadResourcesOrLocal(path);
                        try
                        {
                            onLoadJsonCallBack(id, asset);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("CONFIG read config from 'Resources' error: id=" + id + "msg=" + e);
                        }
                    }		
                }
            });
        }

        private void onLoadJsonCallBack(string configId, UnityEngine.Object asset)
        {
            var readfile = shaco.HotUpdateHelper.AssetToString(asset);

            // Throwing on a null parse result lets the caller's catch mark the pass as failed, and
            // the count is not advanced for that id.
            JSONNode node = JSON.Deserialize(readfile);
            if (node != null)
            {
                _configsDel[configId] = node;
                Log.Info("CONFIG : READ CONFIG <" + configId + ">");
                ++_iCurrentLoadCount;
            }
            else
            {
                throw new Exception("CONFIG load json error: jsonNode is null configId=" + configId);
            }

            if (_iCurrentLoadCount >= CONFIG_IDS.Count)
            {
                Log.Info("CONFIG load completed by ansyc, total count=" + CONFIG_IDS.Count);
            }

            if(CallBackLoadProgress!=null) {
                CallBackLoadProgress(_iCurrentLoadCount/(float)CONFIG_IDS.Count);
            }
        }

        /// <summary>
        /// These IAsyncService members are fixed. No update is ever pending or enforced, the state
        /// is always Idle, the setters discard their values and FetchConfigs does nothing.
        /// </summary>
        public bool updatePending
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool enforceUpdate
        {
            get
            {
                return false;
            }
        }

        public ServiceState state
        {
            get
            {
                return ServiceState.Idle;
            }

            set
            {
            }
        }

        public void FetchConfigs()
        {
        }

    }
}
