/*
 * Loads new configuration into every injected model in one fixed sequence, each from
 * configService.configs under a fixed key. Exceptions are the ui flow, read from bundled
 * resources, the activity list taken from the Pitaya service, and the notices. Localization comes
 * first, and models that need localizationService receive it just before their own Update. Level
 * data is loaded before the custom levels that score against it. An exception at any step stops
 * the sequence, so later models keep their old data and updatePending is not cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Hex4;
using System;

namespace Alsanor.Hex4
{
    public class RefreshFromConfig : Command
    {
        /// <summary>
        /// Resource folder prefix; LoadBundleConfig("ui") reads "Configuration/ui".
        /// </summary>
        public static readonly string CONFIG_PATH = "Configuration/";

        #region command parameters
        [Inject]
        public IConfigService configService { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public IGeneral general { get; set; }
        [Inject]
        public ILevelList levelList { get; set; }
        [Inject]
        public IWorlds worlds { get; set; }
        [Inject]
        public IPricing pricing { get; set; }
        [Inject]
        public ITutorialList tutorials { get; set; }
        [Inject]
        public IUIFlow uiFlow { get; set; }
        [Inject]
        public IGameConfig gameConfig { get; set; }
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IBoostsConfig boostsConfig { get; set; }
        [Inject]
        public CheckLevelsForSanitySignal checkLevelsForSanity { get; set; }
        [Inject]
        public ITrackingService trackingService { get; set; }
        [Inject]
        public ILevelUnlockList levelUnlocks { get; set; }
        [Inject]
        public IUnlockConfigList unlockConfig { get; set; }
        [Inject]
        public IMissionConfigList missionConfig { get; set; }
        [Inject]
        public ILoginActivityConfigList loginActivityConfig { get; set; }
        [Inject]
        public IPuzzleMissionConfigList puzzleMissionConfigs { get; set; }
        [Inject]
        public ICharacterInfoList characterList { get; set; }
        [Inject]
        public IAvatarItemDic avatarItemDic { get; set; }
        [Inject]
        public IMiniCharDic miniCharDic { get; set; }
        [Inject]
        public ISkillDic skillDic { get; set; }
        [Inject]
        public IBuffDic buffDic { get; set; }
        [Inject]
        public IGachaItemDic gachaItemDic { get; set; }
        [Inject]
        public IThemeLevelList themeLevelList { get; set; }
        [Inject]
        public IAvatarAnimationList animationList { get; set; }
        [Inject]
        public ICustomLevelDic customLeveDic { get; set; }
        [Inject]
        public IDiceBuffDic diceBuffDic { get; set; }
        [Inject]
        public INoticeList noticeList { get; set; }
        [Inject]
        public IMP_bgDic mp_bgDic { get; set; }
        [Inject]
        public IMP_ItemWeightDic mp_itemWeightDic { get; set; }
        [Inject]
        public IMP_AvatarWeightDic mp_avatarWeightDic { get; set; }
        [Inject]
        public IMP_Position_ForbiddenDic mp_posForbiden { get; set; }
        [Inject]
        public IMP_RecipeWeightDic mp_recipeDic { get; set; }
        [Inject]
        public IRewardDic rewardDic { get; set; }
        [Inject]
        public IContinousLoginBonusConfig continousLoginBonus { get; set; }
        [Inject]
        public ILocalMailDic localMailDic { get; set; }
        [Inject]
        public ILocalizationService localizationService { get; set; }
        [Inject]
        public ILocalizationSource localizationSource { get; set; }
        [Inject]
        public IActivityConfig activityConfig { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }
        [Inject]
        public IEventShopItemList eventShopItemList { get; set; }
        [Inject]
        public ILuckyBagItemList luckyBagItemList { get; set; }
        [Inject]
        public ICornerAnimList cornerAnimationList { get; set; }
        [Inject]
        public IAdConfigDic adConfigDic { get; set; }
        [Inject]
        public ITreasureBoxList treasureBoxList { get; set; }
        [Inject]
        public ITreasureBoxConstants treasureBoxConstants { get; set; }

		[Inject]
        public ITreasureSpawnList treasureSpawnList { get; set; }
        [Inject]
        public IInfiniteItemList infiniteItemList { get; set; }
        [Inject]
        public IDiamondPackagesShopConfig diamondPackagesShopConfig { get; set; }
        [Inject]
        public ICallBackActivityConfig callBackActivityConfig { get; set; }
        [Inject]
        public IMainLineRewardConfigList mainLineRewardConfigList { get; set; }
        [Inject]
        public IOfficialRankConfig officialrank { get; set; }
        [Inject]
        public ILongChallengeConfig longChallengeConfig { get; set; }



        #endregion

        public override void Execute()
        {
            // Any exception from the sequence is caught and logged here instead of propagating
            // from the command.
            try
            {
                RefreshConfigs();
            }
            catch (Exception e)
            {
                // The extra log line reports whether the service or its config table was null, and
                // how many configs it held.
                bool serviceIsNull = configService == null;
                bool configsIsNull = !serviceIsNull && configService.configs == null;
                int configCount = !configsIsNull ? configService.configs.Count : 0;
                Debug.LogError("RefreshFormconfig Exception e=" + e);
                Debug.LogError("RefreshFormconfig Exception config service is null  " + serviceIsNull + " configs is null " + configsIsNull+" config count "+configCount);
            }

        }




        /// <summary>
        /// The order of these updates matters where one model depends on another: localization
        /// before localized dictionaries, and level lists before custom level scores and user
        /// stars.
        /// </summary>
        private void RefreshConfigs()
        {
            // data
    

            localizationSource.Update("en", configService.configs["en"]);
            localizationSource.Update("jp", configService.configs["jp"]);
            localizationSource.Update("zh_hant", configService.configs["zh_hant"]);
            // The service takes the source for the language LocalFontContainer currently holds.
            // All three languages are loaded first so that any of them can be chosen.
            localizationService.SetDataFromConfig(localizationSource.GetSourceByLang(LocalFontContainer.Instance.language));

            // general also supplies configVersion, which is reported in the tracking event at the
            // end.
            general.Update(configService.configs["general"]);


            settings.Update(configService.configs["settings"]);


            gameConfig.Update(configService.configs["game"]);

            // The first normal level file goes through Update. All further normal, mini and event
            // level files go through UpdateLevelUnit on the same list.
            levelList.Update(configService.configs["normal_level_1"]);
            levelList.UpdateLevelUnit(configService.configs["normal_level_2"]);
            levelList.UpdateLevelUnit(configService.configs["normal_level_3"]);
            levelList.UpdateLevelUnit(configService.configs["normal_level_4"]);
            levelList.UpdateLevelUnit(configService.configs["normal_level_5"]);


            // Mini levels are added to the same list as normal levels.
            levelList.UpdateLevelUnit(configService.configs["mini_level_1"]);
            levelList.UpdateLevelUnit(configService.configs["mini_level_2"]);


            // Event levels are added to the same list as well.
            levelList.UpdateLevelUnit(configService.configs["event_level_1"]);
            levelList.UpdateLevelUnit(configService.configs["event_level_2"]);
            levelList.UpdateLevelUnit(configService.configs["event_level_3"]);
            levelList.UpdateLevelUnit(configService.configs["event_level_4"]);



            worlds.Update(configService.configs["worlds"]);

            // The ui flow is read from the bundled resource, not from configService, so it keeps
            // the shipped screen and transition definitions.
            uiFlow.Update(LoadBundleConfig("ui"));
            cornerAnimationList.Update(configService.configs["corner_anim"]);
            levelUnlocks.Update(configService.configs["level_lock"]);
            unlockConfig.Update(configService.configs["unlock_config"]);
            missionConfig.Update(configService.configs["missions_config"]);
            puzzleMissionConfigs.Update(configService.configs["puzzle_mission"]);
            loginActivityConfig.Update(configService.configs["login_activity_config"]);
            // This model is stored under the key "OldReBack".
            callBackActivityConfig.Update(configService.configs["OldReBack"]);
            mainLineRewardConfigList.Update(configService.configs["mainlinereward_config"]);
            // The activity list comes from the server data held by pitayaService; the map data is
            // then added from the config table.
            activityConfig.Update(pitayaService.activityArray);

            activityConfig.UpdateMapData(configService.configs["activity_config"]);

            officialrank.Update(configService.configs["rankinglist"]);

            // Each localized dictionary receives localizationService before its Update, here and
            // in the next four pairs.
            characterList.localizationService = localizationService;
            characterList.Update(configService.configs["characterinfo"]);

            avatarItemDic.localizationService = localizationService;
            avatarItemDic.Update(configService.configs["avatar_item"]);

            miniCharDic.localizationService = localizationService;
            miniCharDic.Update(configService.configs["minicharinfo"]);


            skillDic.localizationService = localizationService;
            skillDic.Update(configService.configs["skillconfig"]);




            buffDic.localizationService = localizationService;
            buffDic.Update(configService.configs["buff_config"]);

            animationList.Update(configService.configs["animation"]);

            gachaItemDic.Update(configService.configs["gachaconfig"]);
            themeLevelList.Update(configService.configs["themeconfig"]);

            customLeveDic.Update(configService.configs["levels_custom"]);
            // The custom levels are scored against levelList after all level units have been
            // loaded.
            customLeveDic.UpdateLevelListScore(levelList);
            diceBuffDic.Update(configService.configs["lucky_bonus"]);
            // Lucky bonus data is loaded first, then super bonus data is added through
            // UpdateBonus.
            diceBuffDic.UpdateBonus(configService.configs["super_bonus"]);

            // noticeList always receives the service, but its content changes only when the server
            // sent notice JSON, which is dated with the server's current date.
            noticeList.localizationService = this.localizationService;

            // web news
            if (pitayaService.jsonNoticeConfig != null)
            {
                noticeList.UpdateByServerDate(pitayaService.jsonNoticeConfig, pitayaService.nowDate);
            }

            adConfigDic.Update(configService.configs["adconfig"]);
            
            // The five mp_ dictionaries each load their own table and do not depend on one another
            // here.
            mp_bgDic.Update(configService.configs["mp_bg"]);
			mp_itemWeightDic.Update (configService.configs ["mp_item"]);
			mp_avatarWeightDic.Update (configService.configs ["mp_avatar"]);
			mp_posForbiden.Update (configService.configs ["mp_forbid"]);
            mp_recipeDic.Update(configService.configs["mp_recipe"]);

            rewardDic.Update(configService.configs["reward_config"]);
            continousLoginBonus.Update(configService.configs["continous_login_bonus_config"]);
            localMailDic.Update(configService.configs["local_mail"]);

            eventShopItemList.Update(configService.configs["event_shop"]);

            luckyBagItemList.Update(configService.configs["luckybag"]);

            pricing.Update(configService.configs["pricing"]);
            tutorials.Update(configService.configs["tutorials"]);
            boostsConfig.Update(configService.configs["boosts"]);

            treasureBoxList.Update(configService.configs["treasure"]);
            treasureBoxConstants.Update(configService.configs["treasure_box"]);

			treasureSpawnList.Update(configService.configs["treasurespawn"]);

            infiniteItemList.Update(configService.configs["infinite_config"]);

            diamondPackagesShopConfig.Update(configService.configs["diamondbag_config"]);

            longChallengeConfig.Update(configService.configs["longchallenge"]);


            // The pending flag is cleared only after every update above has succeeded.
            configService.updatePending = false;

            // update the stars in case something changed
            user.EnsureStars(levelList);

            // The applied config version is reported under the key "st1".
            trackingService.TrackEvent("new_config_applied", new Dictionary<string, object> { { "st1", general.configVersion } });
            Log.Info("APP : READ NEW CONFIG DATA FROM SERVICES");


        }

        /// <summary>
        /// Loads the resource at CONFIG_PATH plus path, through shaco's ResourcesEx, as text, and
        /// parses it into a JSON node.
        /// </summary>
        private Alsanor.Foundation.Json.JSONNode LoadBundleConfig(string path)
        {
            string json = shaco.ResourcesEx.LoadResourcesOrLocal(CONFIG_PATH + path).ToString();
            return Alsanor.Foundation.Json.JSON.Deserialize(json);
        }
    }

}
