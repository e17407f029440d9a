/*
 * Shared helpers for tracking commands that copy user, level, round and skill statistics into a
 * TrackingCall. Each Fill method wraps its work in one try/catch that logs a fixed message. A
 * throw midway therefore keeps the fields assigned before it, leaves the rest untouched, and the
 * caller still gets a partly filled call. The helpers do not depend on one another, so callers can
 * use any subset in any order.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class TrackBase : Command
	{
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public ITrackingService trackingService { get; set; }
        [Inject]
        public GatherAppTrackingDataSignal gatherAppTrackingData { get; set; }
        [Inject]
        public IRoundStats roundStats { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }
        [Inject]
        public IMissionConfigList missionConfigs { get; set; }
        [Inject]
        public ICharacterInfoList avatarDic { get; set; }
        [Inject]
        public ICustomLevelDic customLevels { get; set; }
        [Inject]
        public IUIState uiState { get; set; }

        //-------tool function -------------------//
        protected void FillUserData(TrackingCall trackingCall)
        {
            try
            {
                // The call's appTracking object is handed to the signal; whatever handles the
                // signal decides what goes into it.
                gatherAppTrackingData.Dispatch(trackingCall.appTracking);
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError(" TrackBase  FillUserData error");
            }
        }
        protected void FillLevelData(TrackingCall trackingCall)
        {
            try
            {
                // Reported level numbers are 1-based: index 0 becomes level 1.
                trackingCall.currentLevel = levelList.currentLevelIndex + 1;
                // Outside the level list, the name becomes "OutOfRange" plus the number and
                // maxMoves and objective stay unset. For example, index 120 with 100 levels gives
                // "OutOfRange121", and index -1 gives "OutOfRange0".
                if (levelList.currentLevelIndex < levelList.levels.Count && levelList.currentLevelIndex >= 0)
                {
                    ILevel level = levelList.level;
                    trackingCall.currentLevelName = level.name;
                    trackingCall.maxMoves = level.maxMoves;
                    // currentLevel - 1 is again the 0-based index, used for the custom level
                    // lookup.
                    ICustomLevel customLevel = customLevels.GetItemByLevel(trackingCall.currentLevel - 1);
                    trackingCall.level_objective = customLevel.level_target;
                }
                else
                {
                    trackingCall.currentLevelName = "OutOfRange" + trackingCall.currentLevel;
                }
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError(" TrackBase  FillLevelData error");
            }
        }

        protected void FillSumikkoData(TrackingCall trackingCall)
        {
            try
            {
                // ToArray copies the lists, so later changes to the models do not change the
                // tracking call.
                trackingCall.preStageItemID = passiveSkillDataPerRound.passiveSkillID.ToArray();
                trackingCall.allStars = GetStarsOfLevelRange();
                trackingCall.allDiamonds = user.currency;
                trackingCall.allCoins = user.coin;
                trackingCall.allAvatarItemNum = user.gachaData.GetAllItemNum();
                trackingCall.allMiniNum = user.miniLevelData.GetAllMini().Count;
                // GetAllMini returns the same live list both times, never null.
                trackingCall.allMiniID = user.miniLevelData.GetAllMini().ToArray();
                trackingCall.dailyMissionNum = user.missionData.GetDoneMissionNum(missionConfigs.DailyMissionConfigs);
                trackingCall.normalMissionNum = user.missionData.GetDoneMissionNum(missionConfigs.MissionConfigs);
                ILevel level = levelList.level;
                trackingCall.companionSkill = (int)level.companionType;
                // lucky_bonus is 0 when there is no bonus item.
                trackingCall.lucky_bonus = passiveSkillDataPerRound.bonusItem == null ? 0 : passiveSkillDataPerRound.bonusItem.item_id;
                trackingCall.isGoldBonus = passiveSkillDataPerRound.isGoldBonus;
                trackingCall.avatarID = user.avatarData.currentFightAvatarID;
                trackingCall.itemIDofAvatar = user.avatarData.GetItemIDOfAvatar(trackingCall.avatarID).ToArray();
                trackingCall.skill_times = roundStats.companionUsed;
                // Yields 0 when the character lookup gives null or the avatar's mini has not been
                // obtained.
                trackingCall.miniID = user.miniLevelData.GetMiniIDByAvatar(avatarDic.GetCharacterByID(trackingCall.avatarID));
                trackingCall.saveVer = user.saveVer;
                trackingCall.frinedCount = uiState.rankState.rankFriendsNum;
                trackingCall.inviteFriendCount = uiState.rankState.inviteFriendsNum;
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError(" TrackBase FillSumikkoData error");
            }
        }

        /// <summary>
        /// Sums every entry of user.levelStars; for example [3, 2, 0] gives 5.
        /// </summary>
        int GetStarsOfLevelRange()
        {
            System.Collections.Generic.List<int> allStars = user.levelStars;
            int count = 0;
            for (int i = 0; i < allStars.Count; i++)
            {
                count += allStars[i];
            }
            return count;
        }
        protected void FillRoundStats(TrackingCall trackingCall)
        {
            try
            {
                trackingCall.moves = roundStats.moves;
                trackingCall.score = roundStats.score;
                trackingCall.stars = roundStats.stars;
                trackingCall.extraMovesBought = roundStats.extraMovesBought;
                trackingCall.itemsBought = roundStats.itemsBought;
                trackingCall.boostsUsed = roundStats.boostsUsed;
                trackingCall.purchasedBoostsUsed = roundStats.purchasedBoostsUsed;
                trackingCall.result = roundStats.result;

                trackingCall.objectiveItemsRequired = roundStats.objectiveItemsRequired;
                // Collected is capped at required, so 14 collected of 10 required is reported as
                // 10.
                trackingCall.objectiveItemsCollected = System.Math.Min(roundStats.objectiveItemsCollected, roundStats.objectiveItemsRequired);
                trackingCall.singleMovesCreated = roundStats.singleMovesCreated;
                trackingCall.doubleMovesCreated = roundStats.doubleMovesCreated;
                trackingCall.bulletsCreated = roundStats.bulletsCreated;
                trackingCall.bombsCreated = roundStats.bombsCreated;
                trackingCall.rainbowsCreated = roundStats.rainbowsCreated;
                trackingCall.supersMerged = roundStats.supersMerged;
                trackingCall.companionUsed = roundStats.companionUsed;
                trackingCall.prechargeFriends = roundStats.companionPrechargeHelpersAmount;
                // Negative charge counts are reported as 0.
                trackingCall.movesCompanionCharged = roundStats.movesCompanionCharged <= 0 ? 0 : roundStats.movesCompanionCharged;
                // The count check avoids dividing by zero; with an empty history the average field
                // keeps its prior value.
                if (roundStats.movesCompanionChargedHistory.Count > 0)
                {
                    trackingCall.averageAmountMovesBeforeCompanion = System.Linq.Enumerable.Sum(roundStats.movesCompanionChargedHistory) / roundStats.movesCompanionChargedHistory.Count;
                }
                // Guarded the same way; with a required charge of 0, the field is left as it was.
                if (roundStats.companionRequiredCharge > 0)
                {
                    trackingCall.possibleAmountCompanionCharges = roundStats.companionTotalCharge / roundStats.companionRequiredCharge;
                }

                trackingCall.cascadesStats = new TrackingCall.Stats(roundStats.cascadesHistory);
                trackingCall.possibleMovesStats = new TrackingCall.Stats(roundStats.possibleMovesHistory);
                Custem_Level_Item customItem = passiveSkillDataPerRound.bonusItem;
                // Without a bonus item, the name is empty and the rarity is 0.
                trackingCall.bonus_name = customItem != null ? customItem.tracking_name : string.Empty;
                trackingCall.bonus_rarity = customItem != null ? customItem.rare : 0;
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError(" TrackBase FillRoundStats error");
            }
        }
    }
}
