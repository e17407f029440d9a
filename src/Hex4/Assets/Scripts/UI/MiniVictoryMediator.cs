/*
 * Runs the level result screen. RefreshView grants the level award, fills the view in DoShow,
 * syncs stars and player data with the Pitaya service, and raises mission events. DoShow sets
 * _screenId to "MiniVictory" or "Victory", and OnMiniQuit prefixes its events with that value. The
 * next, quit, retry, mini-quit and quit-game signal paths each save the user before navigating.
 * Next and quit both go through AdvanceToNextLevel, which chooses between quitting, advancing the
 * avatar and restarting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class MiniVictoryMediator : ManagedMediator<IMiniVictoryView>
	{
		/// <summary>
		/// Indexed by PlayStarAudio's argument, so only 0 to 2 are valid.
		/// </summary>
		private IList<AudioId> _starSounds = new List<AudioId>() { AudioId.VictoryStar1, AudioId.VictoryStar2, AudioId.VictoryStar3 };

		public MiniVictoryMediator() : base() {}

		[Inject] public ILevelList levels { get; set; }
		[Inject] public IUser user { get; set; }
		[Inject] public ILevelList levelList { get; set; }
		[Inject] public RestartLevelSignal restartLevel { get; set;}
		[Inject] public UpdateAppUISignal updateAppUI { get; set; }
		[Inject] public RemoveGameSignal removeGame { get; set; }
		[Inject] public TrackFunnelSignal trackFunnel { get; set; }

		[Inject] public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set; }
		[Inject] public ISettings settings { get; set; }
		[Inject] public IFacebookService facebookService { get; set; }
		[Inject] public ShowMessageSignal showMessage{ get; set; }
		[Inject] public IPitayaService pitaya { get; set; }
		[Inject] public ICustomLevelDic customLevelDic { get; set; }
		[Inject] public IMiniCharDic miniCharDic { get; set; }
		[Inject] public MissionDoneSignal missionDone { get; set; }
		[Inject] public SaveUserSignal saveUser { get; set; }
		[Inject] public ScoreAndObjectivesUpdatedSignal scoreAndObjectivesUpdated { get; set; }
		[Inject] public ICharacterInfoList avatar_dic { get; set; }
		[Inject] public IScoreRankArgs scoreRankArgs { get; set; }
		[Inject] public IUIState uiState { get; set; }
		[Inject] public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs { get; set; }
		[Inject] public IUnlockConfigList unlockConfigList { get; set; }
		[Inject] public PuzzleMissionDoneSignal puzzleMissionDone{ get; set;}

        [Inject] public QuitGameSignal quitGameSignal { get; set; }

		protected override void WireUp()
		{
			view.onNext += StartNextLevel;
			view.onRetry += Restart;
			view.onQuit += Quit;
			view.playVictorySound += PlayVictorySound;
			view.playStarAudio += PlayStarAudio;
			view.onMiniQuit += OnMiniQuit;

            quitGameSignal.AddListener(QuitGameFromSignal);
		}

        protected override void OnEsc()
        {
            // The back key behaves like the quit button.
            base.OnEsc ();
            Quit ();
        }

		protected override void TearDown()
		{
			view.onNext -= StartNextLevel;
			view.onRetry -= Restart;
			view.onQuit -= Quit;
			view.playVictorySound -= PlayVictorySound;
			view.playStarAudio -= PlayStarAudio;
			view.onMiniQuit -= OnMiniQuit;

            quitGameSignal.RemoveListener(QuitGameFromSignal);
		}

		private void ShowScoreRank(int stars)
		{
			scoreRankArgs.showNPCScore = false;
			// Three-star results delay the rank screen by 5 seconds; fewer stars show it without
			// delay.
			scoreRankArgs.delayShow = stars >= 3 ? 5.0f : 0.0f;
			scoreRankArgs.refreshSelf = true;

			// The rank screen is dispatched through Loom.QueueOnMainThread rather than directly.
			Loom.QueueOnMainThread(delegate(){ managedViewEvent.Dispatch("!ShowScoreRank"); }, 0.1f);
		}

		public override void RefreshView()
		{
			if (LoadingHandler.CurrentInstance != null){
				view.HideWhenLoading();
				return;
			}
			view.SetLevelNum(user.maxLevelIndex, levelList.currentLevelIndex, settings.forceToNextLevel);
			view.ShowAfterLoading();
			// Funnel ids are (level number × 100) + 49 for this screen, e.g. index 4 gives 549;
			// pressing Next logs 550.
			int funnelNum = (levelList.currentLevelIndex+1) * 100 + 49;
			trackFunnel.Dispatch(funnelNum, "result screen of level "+(levelList.currentLevelIndex+1));

			updateAppUI.Dispatch();

			// Must run before DoShow so the award shown and the energy added are in place when the
			// view is filled.
			GetLevelAward();

			DoShow();

			if (TapjoyUnity.Tapjoy.IsConnected) {
				TapjoyUnity.Tapjoy.SetUserLevel (levelList.currentLevelIndex + 1);
			}
		}
        /// <summary>
        /// The signal's parameter is the screen event dispatched after the game is removed and the
        /// user saved.
        /// </summary>
        private void QuitGameFromSignal(string param){
            removeGame.Dispatch();
            saveUser.Dispatch(false);

            managedViewEvent.Dispatch(param);
        }
		protected void DoShow()
		{
			if(LevelType.IsEventLevel(levelList.currentLevelIndex)){
				// Event stages are numbered from the event area's start level, so their titles
				// restart at a low stage number.
				view.titleText = localizationService.GetText("summer_event_stage_title", levelList.currentLevelIndex + 1 - LevelType.EVENT_AREAR_START_LEVEL);
			}else{
				view.titleText = localizationService.GetText("ui_defeat_title", levelList.currentLevelIndex + 1);
			}
            RefreshSumikkoAnimation();

			var score_str = localizationService.GetText("ui_score");
			var score_sep = localizationService.GetText("thousands_separator");
			int level_stars = user.GetStars(levelList.currentLevelIndex);

			int total_score=uiState.victoryView.totalScore;

			bool isStarsNew = user.isStarsNew;

			view.SetStars(level_stars, isStarsNew);
			view.SetScore(total_score, score_str, score_sep, isStarsNew, level_stars);
			view.SetHappinessScore(uiState.victoryView.happinessScore, score_sep);
			view.SetRefillBadge(ShouldShowRefillBadge());

			// Sharing is offered only for a three-star result.
			if (level_stars < 3) {
				view.SetShareButton(false);
			} else {
				view.SetShareButton(true);
			}

			syncUserStars(levelList.currentLevelIndex+1, level_stars, total_score);

			LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
			// For mini levels, stars and score are replaced with the mini-level data, whose score
			// list's last entry is the newest run.
			if (type == LevelType.TypeID.Mini)
			{
				_screenId = "MiniVictory";
				var curMiniID = user.miniLevelData.currentMiniID;
				if (curMiniID > 0)
				{
					level_stars = user.miniLevelData.GetLevelStarByLevel(levelList.currentLevelIndex);
					view.SetStars(level_stars, isStarsNew);

                    var levelScores = user.miniLevelData.GetLevelScoresByID(curMiniID);
                    int lastLevelIndex = levelScores.Count - 1;
                    if (lastLevelIndex >= 0)
                    {
                        total_score = levelScores[lastLevelIndex];
                        view.SetScore(total_score, score_str, score_sep, isStarsNew, level_stars);
                        view.SetHappinessScore(uiState.victoryView.happinessScore, score_sep);
                    }

					IMiniChar temp = miniCharDic.getMiniCharByID(curMiniID);
					// The title uses the count of recorded scores for the current mini character.
					string title = localizationService.GetText("minivictory_title", levelScores.Count.ToString());
					view.SetStr(title, temp.detail);
				}

				RefreshLevelProgress();
			}
			else
			{
				_screenId = "Victory";
			}

			// Mission 1 fires for every finished level, mission 3 adds boss levels, and mission 8
			// fires only for indices below 999.
			missionDone.Dispatch(new MissionVO(1, levelList.currentLevelIndex + 1));
			if (levelList.level.hasBoss) {
				missionDone.Dispatch (new MissionVO (3, levelList.currentLevelIndex + 1));
			}
			if (levelList.currentLevelIndex < 999) {
				missionDone.Dispatch (new MissionVO (8));
			}

			// level_stars may have been replaced with mini-level stars above, which changes the
			// rank screen delay.
			ShowScoreRank(level_stars);
			RefreshNextGoal();
			view.Refresh();

			OnRefreshGameUI(scoreAndObjectivesArgs.progress, scoreAndObjectivesArgs.completionPercentage);
			puzzleMissionDone.Dispatch();
		}

		bool ShouldShowRefillBadge(){
            // A level counts as newly reached when the next level number equals maxLevelIndex and
            // the user's isMaxLevelNew flag is still set.
            bool isNewLevelReached = levelList.currentLevelIndex + 1 == user.maxLevelIndex && user.isMaxLevelNew;			
			return settings.useEnergySystem && levelList.level.hasBoss && isNewLevelReached;
		}

		private void RefreshSumikkoAnimation(){
			LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
			if (type == LevelType.TypeID.Mini) {
				int curMiniID = user.miniLevelData.currentMiniID;
				ICharacterInfo chara = avatar_dic.GetCharacterByMiniID (curMiniID);
				view.currentFightAvatar = chara.GetAvatarType ();
			} else {
				ICharacterInfo avatar = avatar_dic.GetCharacterByID (user.avatarData.currentFightAvatarID);
				view.currentFightAvatar = avatar.GetAvatarType ();

			}

		}

		private void GetLevelAward(Action doneAction = null)
		{
			bool isNewLevelReached = levelList.currentLevelIndex + 1 == user.maxLevelIndex && user.isMaxLevelNew;
			ICustomLevel tempCustomLevel=customLevelDic.GetItemByLevel(levelList.currentLevelIndex);

			// Levels without a custom config show a zero award and grant nothing.
			if (tempCustomLevel == null) {
				view.SetAward (0, 0, 0,0);
				return;
			}

			int coin_award = tempCustomLevel.coin_award;
			int best_award = 0;
			int first_award = 0;

			// One energy point is granted only when this win opened a new level.
			int live_award = isNewLevelReached ? 1 : 0;
			first_award = tempCustomLevel.first_award;	

			// Rounds the avatar id down to a multiple of 1000, e.g. 2345 becomes 2000.
			int avatarID = user.avatarData.currentFightAvatarID / 1000 * 1000;
			// && binds before ||, so the best award is paid when the avatar matches best_char or
			// when best_char is 0.
			if (avatarID > 0 && avatarID == tempCustomLevel.best_char || tempCustomLevel.best_char == 0) {
				best_award = tempCustomLevel.best_award;
			}

			user.energy += live_award;
			// The view gets best_char divided by 1000, e.g. 3000 gives 3; no best character gives
			// 0.
			int new_avatar_id = tempCustomLevel.best_char > 0 ? tempCustomLevel.best_char / 1000 : 0;

			view.SetAward (coin_award + first_award , best_award, live_award, new_avatar_id);	
			missionDone.Dispatch(new MissionVO (7, avatarID));

			// doneAction runs only from the sync callback, after the coin change is reported.
			pitaya.syncEcnomicLaw(user.HandleCoin(0, coin_award + first_award, best_award), "Vict"+(levelList.currentLevelIndex+1), delegate (string json) {
				if (doneAction != null) {
					doneAction ();
				}
			});
		}

		private void StartNextLevel()
		{
			audioService.Play(AudioId.NeutralButton, true);
			int funnelNum = (levelList.currentLevelIndex+1) * 100 + 50;
			trackFunnel.Dispatch(funnelNum, "pushed Go to Next of level   "+(levelList.currentLevelIndex+1));

			AdvanceToNextLevel(true);
		}

		private void Quit()
		{
			audioService.Play(AudioId.NeutralButton, true);
			AdvanceToNextLevel(false);
		}

		private void Restart()
		{
            saveUser.Dispatch(false);
			audioService.Play(AudioId.NeutralButton, true);
			updateAppUI.Dispatch();
			restartLevel.Dispatch(string.Empty);
		}

		private void PlayVictorySound()
		{
			audioService.Play(AudioId.LevelWon, true);
		}

		private void PlayStarAudio(int num)
		{
			AudioId audio = _starSounds [num];
			audioService.Play (audio, true);
		}

		private void AdvanceToNextLevel(bool autoStartNextLevel)
		{
			removeGame.Dispatch();
            saveUser.Dispatch(false);

			int nextLevelIndex = levelList.currentLevelIndex + 1;
			// Past the last level the map is told to reopen at maxLevel without auto-start, and
			// the screen quits.
			if (nextLevelIndex >= settings.maxLevel)
			{
				uiState.worldMap.autoStartNextLevel = false;
				uiState.worldMap.retryLevel = settings.maxLevel;
				managedViewEvent.Dispatch("!Quit");
			}
			else
			{
				// The level index advances before isNewLevelReached is checked, so that check
				// compares the new index with maxLevelIndex.
				levelList.currentLevelIndex = nextLevelIndex;
				currentLevelIndexChanged.Dispatch();

				bool isNewLevelReached = levelList.currentLevelIndex == user.maxLevelIndex && user.isMaxLevelNew;

				if (isNewLevelReached)
				{
					// The flag is cleared so the avatar advance is shown only once per new level.
					user.isMaxLevelNew = false;
					uiState.worldMap.autoStartNextLevel = autoStartNextLevel;
					uiState.worldMap.retryLevel = nextLevelIndex;
					managedViewEvent.Dispatch("!AdvanceAvatar");
				}
				else if (autoStartNextLevel)
				{
					// With auto-start on, the screen quits if newLevelStars is positive; otherwise
					// it cleans up and restarts the game on the new index.
					if (user.newLevelStars > 0)
					{
						managedViewEvent.Dispatch("!Quit");
					}
					else
					{
						managedViewEvent.Dispatch("!RestartCleanup");
						managedViewEvent.Dispatch("!Restart");
					}
				}
				else
				{
					managedViewEvent.Dispatch("!Quit");
				}
			}
		}

		public void TrackFunnel(){
			if (levelList.currentLevelIndex - 1 <= 36) {
				// Equals currentLevelIndex, so index 5 gives funnel 119 and "level5_next_button";
				// indices above 37 are not logged.
				int levelIndex = (levelList.currentLevelIndex - 1) + 1;
				int funnelNum = (levelIndex + 1) * 20 - 1;
				string def = "level" + levelIndex + "_next_button";
				trackFunnel.Dispatch(funnelNum, def);
			}
		}


		private void syncUserStars(int current_level, int level_stars, int level_score)
		{
			// Total stars are the sum of the normal and event level lists.
			List<int> level_starss = user.levelStars;
			int stars = 0;
			foreach (int item in level_starss)
			{
				stars += item;
			}

			level_starss = user.eventLevelStars;
			foreach (int item in level_starss)
			{
				stars += item;
			}

			// An empty name is replaced with the localized default and stored on the user before
			// syncing.
			if (string.IsNullOrEmpty (user.userName)) {
				user.userName = localizationService.GetText ("common_new_defaultname");
			}
			pitaya.syncPlayerData(user.userName, user.avatar, stars, user.levelStars.Count, current_level, level_stars, level_score, user.recieve_heart, user.eventLevelScores.Count, user.currentBanner, null, false);
			missionDone.Dispatch (new MissionVO (2, 0, stars, true));

		}

		private void OnMiniQuit()
		{
			audioService.Play(AudioId.NeutralButton, true);
			saveUser.Dispatch(false);

			LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
			if (type == LevelType.TypeID.Mini)
			{
				var curMiniID = user.miniLevelData.currentMiniID;
				if (curMiniID > 0)
				{
					IMiniChar temp = miniCharDic.getMiniCharByID(curMiniID);
					var levelScores = user.miniLevelData.GetLevelScoresByID(curMiniID);

					// Three or more recorded scores for the current mini character lead to the
					// mini result screen; otherwise the screen is cancelled.
					if (levelScores.Count >= 3)
					{
						managedViewEvent.Dispatch(_screenId + "!ShowMiniResult" );
						return;
					}
				}
			}
			managedViewEvent.Dispatch(_screenId + "!Cancel" );
		}

		private void OnRefreshGameUI(IList<ObjectiveProgress> progress, float completionPercentage)
		{
			foreach (ObjectiveProgress p in progress)
			{
				
				// Shows each objective as collected over target, e.g. "3/10".
				p.displayText = string.Format("{0}/{1}", p.collected, p.target);
			}
			view.InitIcons(progress);
		}
		private void  RefreshLevelProgress()
		{
			var curMiniID = user.miniLevelData.currentMiniID;
			List<int> levelScores = user.miniLevelData.GetLevelScoresByID(curMiniID);
			List<int> progressData = GetLevelScoreState(levelScores);
			view.SetMiniLevelsProgress(progressData);
		}

		List<int> GetLevelScoreState(List<int> miniLevelScore)
		{
			List<int> result = new List<int>(); 
			// Always returns three entries: 1 for finished, 0 for the next one to play, and -1 for
			// locked. One score gives [1, 0, -1], and three or more give [1, 1, 1].
			for (int i = 0; i < 3; ++i)
			{
				int status = -1;
				if (i < miniLevelScore.Count) {
					status = 1;	// finish
				} else if(i == miniLevelScore.Count) {
					status = 0;	// current
				} else {
					status = -1;	// lock
				}
				result.Add(status);
			}
			return result;
		}

		void RefreshNextGoal(){
			var begin = 0;
			var end = 1;
			var currCorner = user.maxLevelIndex;
			var cornerDic = unlockConfigList.unlockCornerDic;
			var avatorDic = unlockConfigList.unlockAvatarDic;
			// Uses the first corner key, in enumeration order, that is at least maxLevelIndex.
			// Progress is measured from the previous key, e.g. keys 10 and 20 with max 15 give
			// 0.5.
			foreach(var cfg in cornerDic){
				end = cfg.Key;
				if(end >= currCorner){
					view.SetNextCorner(cfg.Value.pic, localizationService.GetText(cfg.Value.desc, end-currCorner), (float)(currCorner - begin)/(float)(end - begin));
					break;
				}
				begin = end;
			}
			foreach(var cfg in avatorDic){
				end = cfg.Key;
				// The next avatar needs a key strictly above maxLevelIndex; if no key matches,
				// that goal is left unset.
				if(end > currCorner){
					view.SetNextAvatar(cfg.Value.pic, localizationService.GetText(cfg.Value.desc, end));
					break;
				}
			}

		}
	}
}
