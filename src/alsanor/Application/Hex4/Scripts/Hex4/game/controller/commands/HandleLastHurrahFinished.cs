/*
 * Finishes a won round after the last hurrah. It applies activity score bonuses, computes stars,
 * saves the best score and stars for the level type, and signals the match end. It then enters the
 * Winning phase and starts the victory screen flow. Bonuses are applied before stars are computed,
 * so they affect the star rating. The toys bonus is added to score.amount before the theme
 * multiplier runs, so the theme rate also multiplies it. The victory view receives the final score
 * and stars last.
 */
using UnityEngine;
using Alsanor.Hex4;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleLastHurrahFinishedSignal : Signal
    {
    }

    public class HandleLastHurrahFinished : HandleScreenFlow
    {
        [Inject] public IScore score { get; set; }
        [Inject] public HandleMatchEndSignal handleMatchEnd { get; set; }
        [Inject] public TrackFunnelSignal trackFunnel { get; set; }
        [Inject] public ILevelList levelList { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public IMiniCharDic miniCharDic { get; set; }
        [Inject] public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

        [Inject] public DelayScreenFlow delayScreenFlow { get; set; }

        [Inject] public PlayUIAnimationSignal playUIAnimationSignal { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IUIState uiState { get; set; }
        [Inject] public IActivityConfig activity { get; set; }

        public override void Execute()
        {
            if (LevelType.IsSerialLevel(levelList.currentLevelIndex))
            {
                uiState.serialLevel.SetSerialLevelData(levelList.currentLevelIndex, true);
            }
            passiveSkillDataPerRound.AddScore(score);

            // The flag is cleared first, so it is true only when the bonus applies in this round.
            activity.toysScoreUp = false;
            if( activity.toysScoreUpRate > 1)
            {
                // An avatar setting of 0 matches any avatar. Otherwise it is compared with the
                // fight avatar id divided by 1000; this is integer division, so 3005 gives 3.
                if( activity.toysScoreUpAvatar == 0 || activity.toysScoreUpAvatar == user.avatarData.currentFightAvatarID / 1000)
                {
                    // The level range is compared 1-based: index 4 is level 5.
                    int levelIndex = levelList.currentLevelIndex + 1;
                    if(levelIndex >= activity.toysScoreupLevelMin && levelIndex <= activity.toysScoreupLevelMax)
                    {
                        // Only the part above 1x is added, and it is truncated. Happiness 200 at
                        // rate 1.5 adds 100 to both the happiness score and the total score.
                        int addscore = (int)(uiState.victoryView.happinessScore * (activity.toysScoreUpRate - 1));
                        uiState.victoryView.happinessScore += addscore;
                        score.amount += addscore;
                        uiState.victoryView.happinessScoreUpRate = activity.toysScoreUpRate;
                        activity.toysScoreUp = true;
                    }
                }
            }

            activity.themeScoreUp = false;
            if(activity.themeScoreUpRate > 1)
            {
                if( activity.themeScoreUpAvatar == 0 || activity.themeScoreUpAvatar == user.avatarData.currentFightAvatarID / 1000)
                {
                    if(activity.themeScoreUpLevel <= levelList.currentLevelIndex + 1)
                    {
                        // Multiplies the whole score, including the toys bonus, and truncates:
                        // 1234 at rate 1.2 becomes 1480.
                        score.amount = (int)(score.amount * activity.themeScoreUpRate);
                        activity.themeScoreUp = true;
                    }
                }
            }

            // A win always yields at least one star, even when the score is below the first star
            // threshold.
            int stars = levelList.level.GetStarsForScore(score.amount);
            if (stars < 1) {
                stars = 1;
            }
            roundStats.score = score.amount;
            roundStats.stars = stars;
            roundStats.result = RoundStats.Result.Won;
            // Cleared here and set again below only for newly improved levels of the normal-like
            // types.
            user.newLevelIndex = 0;
            user.newLevelStars = 0;

            bool isNewMyAllTimeHighScore = false;
            bool isNewMyAllTimeHighStar = false;
            //保存数据
            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            if (levelType == LevelType.TypeID.Mini)
            {
                // Mini levels store the score by mini character id but the stars by level index.
                IMiniChar miniChar = miniCharDic.GetMiniCharByLevel(levelList.currentLevelIndex);
                isNewMyAllTimeHighScore = user.miniLevelData.AddMiniLevelScore(miniChar.id, score.amount, -1);
                isNewMyAllTimeHighStar = user.miniLevelData.AddMiniLevelStar(levelList.currentLevelIndex, stars, -1);
            }
            else if (levelType == LevelType.TypeID.Normal ||
                        levelType == LevelType.TypeID.Activity ||
                        levelType == LevelType.TypeID.Treasure ||
                        levelType == LevelType.TypeID.EventSpecial ||
                        levelType == LevelType.TypeID.Test ||
			            levelType == LevelType.TypeID.LongChallenge)
            {
                // GetStars runs before SetStars. This marks the next level as new only when this
                // level had no stars yet and is the furthest reached; for example, a first clear
                // of index 7 sets 8.
                user.newLevelIndex = ((user.GetStars(levelList.currentLevelIndex) == 0)
                                            && (user.maxLevelIndex <= levelList.currentLevelIndex)) ? levelList.currentLevelIndex + 1 : 0;
                isNewMyAllTimeHighScore = user.SetScore(levelList.currentLevelIndex, score.amount);

                // Stars are read before and after saving so that a first-time clear can be
                // detected below.
                int oldstar = user.GetStars(levelList.currentLevelIndex);
                isNewMyAllTimeHighStar = user.SetStars(levelList.currentLevelIndex, stars);
                int newstar = user.GetStars(levelList.currentLevelIndex);
                // Without a new star record, neither a new level nor new stars are reported.
                if (isNewMyAllTimeHighStar)
                {
                    user.newLevelStars = user.GetStars(levelList.currentLevelIndex);
                }
                else
                {
                    user.newLevelIndex = 0;
                    user.newLevelStars = 0;
                }
				//刷关
				if (levelType == LevelType.TypeID.Activity && activity.eventJumpLevel && oldstar == 0 && newstar > 0) {
					uiState.victoryView.isNewLevel = true;
				}
            }

            // The match end is dispatched before the phase switch and the victory screen flow.
            handleMatchEnd.Dispatch(RoundStats.Result.Won);

			LevelType.TypeID levelType1 = LevelType.GetLevelType (levelList.currentLevelIndex);
			if (levelType1 == LevelType.TypeID.Mini) {
				SwitchToPhase (PhaseType.Winning, GAME_SCREEN_ID, "ShowMiniVictory");
			} else if (levelType1 == LevelType.TypeID.Normal ||
			           levelType1 == LevelType.TypeID.Activity ||
			           levelType1 == LevelType.TypeID.Treasure ||
			           levelType1 == LevelType.TypeID.EventSpecial ||
			           levelType == LevelType.TypeID.Test ||
                       levelType == LevelType.TypeID.Serial ||
			           levelType == LevelType.TypeID.LongChallenge) {
				SwitchToPhase (PhaseType.Winning, GAME_SCREEN_ID, "RoundFinished");
            }

            TrackFunnel();
            uiState.victoryView.totalScore = score.amount;
            uiState.victoryView.totalStars = stars;
        }

        private void TrackFunnel()
        {
        }

        /// <summary>
        /// Enters the phase, then either queues the screen event on the main thread or plays the
        /// banner animation and delays the screen flow. The event name joins the screen id and
        /// transition id with '!'.
        /// </summary>
        protected void SwitchToPhase(PhaseType type, string screenId, string transitionId)
        {
            phases.Enter(type);

            if (settings.skipFlyBanner) {
                // Retain keeps the command alive until the queued callback has dispatched the
                // screen event and called Release.
                Retain();
                Loom.QueueOnMainThread(()=>{
                    managedViewEvent.Dispatch(screenId + "!" + transitionId);
                    Release();
                }, 1);
                return;
            }

            // Without the skip setting, nothing is dispatched when either id is null.
            if (screenId != null && transitionId != null) {
                playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_FLY_BANNER);
                delayScreenFlow.Dispatch(screenId + "!" + transitionId);
            }
        }
    }
}
