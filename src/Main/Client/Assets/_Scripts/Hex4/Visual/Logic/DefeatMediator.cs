/*
 * Runs the defeat screen. On wire-up it subscribes to the view's retry and quit events and to the
 * quit-game signal, and it removes all three on tear-down. RefreshView fills in the screen from
 * the injected level list, user data and round stats: a title picked by level category, a retry
 * tip picked from stars and avatars, objective counters and any event-currency award. When the
 * round was lost it also dispatches the puzzle-mission signal. Quit sends a screen event chosen by
 * level type, and Restart dispatches the restart signal tagged with this screen's id.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class DefeatMediator : ManagedMediator<IDefeatView>
	{
		[Inject] public ILevelList levelList { get; set; }

		[Inject] public RestartLevelSignal restartLevel { get; set; }

		[Inject] public IUser user { get; set; }

		[Inject] public IMiniCharDic miniCharDic { get; set; }

		[Inject] public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs {get; set;}

		[Inject] public IUIState uiState {get; set;}

		[Inject] public ICustomLevelDic customLevelDic { get; set; }

		[Inject] public ICharacterInfoList characterInfoList { get; set; }

		[Inject] public PuzzleMissionDoneSignal puzzleMissionDone { get; set; }

		[Inject] public IRoundStats roundStats { get; set; }

		[Inject] public MissionDoneSignal missionDone { get; set; }

		[Inject] public IActivityConfig activity{get;set;}

		[Inject] public SaveUserSignal saveUser{get;set;}

		[Inject] public IEventShopItemList eventShopItemList{get;set;}

		[Inject] public QuitGameSignal quitGameSignal{get;set;}

		protected override void WireUp()
		{
			view.onRetry += Restart;
			view.onQuit += Quit;
			quitGameSignal.AddListener (QuitGameFromSignal);
		}

		protected override void TearDown()
		{
			view.onRetry -= Restart;
			view.onQuit -= Quit;
			quitGameSignal.RemoveListener (QuitGameFromSignal);
		}

		/// <summary>
		/// The quit signal's string is forwarded unchanged as a screen event, so the sender chooses
		/// the destination.
		/// </summary>
		void QuitGameFromSignal(string param){
			managedViewEvent.Dispatch (param);
		}

		protected override void OnEsc() {
			base.OnEsc();
			view.OnEsc ();
		}

		/// <summary>
		/// Writes each objective's text in place as "collected/target", so 3 of 10 gives "3/10".
		/// RefreshView calls this before view.Refresh so the texts are set before the view redraws;
		/// completionPercentage is not read here.
		/// </summary>
		void OnRefreshGameUI(IList<ObjectiveProgress> progress, float completionPercentage) {
			for ( int i = 0; i < progress.Count; ++i ) {
				ObjectiveProgress item = progress[i];
				item.displayText = string.Format("{0}/{1}", item.collected, item.target );
			}
		}

		public override void RefreshView()
		{
			// While a loading handler exists the screen is only hidden and nothing else is set, so
			// a later RefreshView call is needed to fill it in.
			if (LoadingHandler.CurrentInstance != null) {
				view.HideWhenLoading ();
				return;
			}

			view.ShowAfterLoading ();

			// The first matching category wins, so a level that is both an event level and a
			// serial level gets the event title.
			if (LevelType.IsEventLevel (levelList.currentLevelIndex)) {
				if(activity.eventMapId == 23){
					view.titleText = localizationService.GetText("new_year_stage_title");
				}else if(activity.eventMapId == 81){
					//find current level index
					int challengeIndex = levelList.currentLevelIndex - LevelType.EVENT_AREAR_START_LEVEL;
					// The offset from the event area start wraps every EVENT_LEVEL_COUNT levels
					// and becomes 1-based; with a count of 5 and an offset of 7 the title shows 7
					// % 5 + 1 = 3.
					view.titleText = localizationService.GetText("Serial_Level_title", challengeIndex % LevelType.EVENT_LEVEL_COUNT + 1);
				}else{
					// A 1-based position inside the event area: the first event level shows 1.
					view.titleText = localizationService.GetText("summer_event_stage_title", levelList.currentLevelIndex+1-LevelType.EVENT_AREAR_START_LEVEL);
				}
			} else if (LevelType.IsEventSpecialLevel (levelList.currentLevelIndex)) {
				view.titleText = localizationService.GetText("special_level_title_key");
			} else if (LevelType.IsSerialLevel (levelList.currentLevelIndex)) {
				// The shown number is the level's position in serialLevelLevels plus one.
				int challengeLevel = levelList.serialLevelLevels.IndexOf (levelList.currentLevelIndex) + 1;
				view.titleText = localizationService.GetText("Repeated_checkpoint_title", challengeLevel);
			}else if (LevelType.IsLongChallengeLevel(levelList.currentLevelIndex)){
				int eventMapid = ModelInstance.Instance.acitivtyConfigService.eventMapId;
				LongChallengeConfig.LongChallengeInfo configInfo = ModelInstance.Instance.longChallengeConfig.GetChallengeInfo(eventMapid,levelList.currentChallengeID);
				// A level equal to the challenge's minLevelID shows as 2, and each later level
				// adds one.
				int challengelv = levelList.currentLevelIndex - configInfo.minLevelID + 2;
				view.titleText = localizationService.GetText("longchallenge_level_prestart_title",challengelv);
			} else {
				view.titleText = localizationService.GetText("ui_defeat_title", levelList.currentLevelIndex + 1);

			}

			LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);

			// This overrides whichever title was set above. The mini level number is the count of
			// stored scores plus one, so two recorded scores give level 3.
			if (levelType == LevelType.TypeID.Mini) {
				int miniID = user.miniLevelData.currentMiniID;
				IMiniChar one = miniCharDic.getMiniCharByID(miniID);
				int miniLvl = user.miniLevelData.GetLevelScoresByID(one.id).Count + 1;
				view.titleText = localizationService.GetText("minivictory_title", miniLvl.ToString());
			}

			view.bubbleText = localizationService.GetText("ui_defeat_bubble");
			view.buttonText = localizationService.GetText("button_retry");
			int curAvatarType = user.avatarData.GetAvatarType(user.avatarData.currentFightAvatarID);
			// Integer division folds avatar variants into one base type; if CHARACTER_NUM_LIMIT
			// were 100, type 203 would give index 2.
			int avatarBaseType = curAvatarType / CharacterConstants.CHARACTER_NUM_LIMIT;
			view.avatar_index = avatarBaseType;
			OnRefreshGameUI(scoreAndObjectivesArgs.progress,scoreAndObjectivesArgs.completionPercentage);
			view.Refresh();

			if (levelType != LevelType.TypeID.Mini) {
				int oldStarts = user.GetStars (levelList.currentLevelIndex);
				// With 0 or 3 stars the tip depends on the level's best character; any other star
				// count gets the gacha tip.
				if (oldStarts == 0 || oldStarts == 3) {
					ICustomLevel newlvl = customLevelDic.GetItemByLevel (levelList.currentLevelIndex);
					int best_type = user.avatarData.GetAvatarType (newlvl.best_char);
					// A best_char that resolves to type 0 counts as matching the current avatar,
					// which leads into the mini/item branch below.
					if (best_type == 0) {
						best_type = curAvatarType;
					}

					if (best_type == curAvatarType) {
						ICharacterInfo chara = characterInfoList.GetCharacterByID (user.avatarData.currentFightAvatarID);
						int miniID = user.miniLevelData.GetMiniIDByAvatar (chara);
						// An avatar with a mini ID above zero gets the item tip; otherwise it is
						// told to use a mini.
						if (miniID > 0) {
							view.defeatTip = localizationService.GetText ("stage_fail_tips_item");
						} else {
							view.defeatTip = localizationService.GetText ("stage_fail_tips_mini");
						}
					} else {
						view.defeatTip = localizationService.GetText ("stage_fail_tips_avatar");
					}
				} else {
					view.defeatTip = localizationService.GetText ("stage_fail_tips_gacha");
				}
			} else {
				view.defeatTip = localizationService.GetText ("stage_fail_tips_item");
			}

			// The mission signal fires only for a Lost result, so a refresh after any other result
			// skips it.
			if(roundStats.result == RoundStats.Result.Lost){
				puzzleMissionDone.Dispatch();
			}

			SetEventAward ();
		}

		/// <summary>
		/// Only Activity levels with a positive event-shop id earn currency. The amount is read
		/// from the victory view's state and added both to the shop balance and to the drop count.
		/// The user is saved, and then the coin row is shown with the first shop item's icon, or
		/// with an empty icon name when there are no items.
		/// </summary>
		private void SetEventAward(){
			LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);;
			if(activity.eventShopEventID > 0 && type == LevelType.TypeID.Activity){
				int eventCurrencyCount = uiState.victoryView.eventCurreyCount;
				user.eventShopData.AddEventCurrency(activity.eventShopEventID,eventCurrencyCount);
				user.AddEventDropTimes(activity.eventMapId,eventCurrencyCount);

				saveUser.Dispatch(false);
				//show comlpite content
				string itemName = string.Empty;
				List<IEventShopItem> eventCurrency = eventShopItemList.GetItemsByEventID(activity.eventShopEventID,activity.eventShopEventnum);
				if(eventCurrency.Count > 0){
					itemName = eventCurrency[0].currencyIcon;
				}
				view.SetEventCoin(true,eventCurrencyCount,itemName);
			}else{
				view.SetEventCoin(false,0,string.Empty);
			}
		}

		/// <summary>
		/// Normal and Mini levels get their own quit events, and the four event-style types all
		/// return to the event world map. Any other type dispatches nothing here.
		/// </summary>
		void Quit()
		{
			audioService.Play(AudioId.NeutralButton, true);
			LevelType.TypeID levelType = LevelType.GetLevelType( levelList.currentLevelIndex );
			if (levelType == LevelType.TypeID.Normal) {
				managedViewEvent.Dispatch(_screenId+"!Quit");
			} else if (levelType == LevelType.TypeID.Mini) {
				managedViewEvent.Dispatch(_screenId+"!MiniQuit");
			}else if (levelType == LevelType.TypeID.Activity){
				managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");
			}else if (levelType == LevelType.TypeID.EventSpecial){
				managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");
			}else if (levelType == LevelType.TypeID.Serial){
				managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");
			}else if (levelType == LevelType.TypeID.LongChallenge){
				managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");
			}

		}

		/// <summary>
		/// The screen id goes with the restart so the handler knows which screen asked for it.
		/// </summary>
		void Restart ()
		{
			audioService.Play(AudioId.NeutralButton, true);
			restartLevel.Dispatch(_screenId);
		}
	}
}
