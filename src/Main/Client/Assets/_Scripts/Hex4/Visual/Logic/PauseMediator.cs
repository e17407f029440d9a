/*
 * Runs the pause menu. On wire-up it subscribes to resume, quit and replay, and it attaches the
 * sound and music toggle handlers once. Quit and Replay first credit event currency on Activity
 * levels, cancel the running game, and then either navigate or restart. For serial levels that
 * work is deferred into a confirm dialog's callback, which is set on the shared confirm context
 * before the dialog is opened. The toggles store the user's audio preferences, apply them to the
 * audio service and write the local user data to disk.
 */
using System;

namespace Alsanor.Hex4
{
	public class PauseMediator : ManagedMediator<IPauseView>
	{
		[Inject] public ResumeGameSignal resumeGame { get; set; }

		[Inject] public ILevelList levelList { get; set; }

		[Inject] public IUser user { get; set; }

		[Inject] public IUserDataService userData { get; set; }

		[Inject] public RestartLevelSignal restartLevel { get; set; }

		[Inject] public IRoundStats roundStats { get; set; }

		[Inject] public SaveUserSignal saveUser { get; set; }

		[Inject] public CancelGameSignal cancelGame { get; set; }

		[Inject] public IActivityConfig activity { get; set; }

		[Inject] public IUIState uiState { get; set; }

		[Inject] public ICommonConfirm commonConfirmContext { get; set;}

		protected override void WireUp()
		{
			view.onResume += Resume;
			view.onQuit += Quit;
			view.onReplay += Replay;
            
			// Handlers are attached only here; RefreshView passes false, so refreshing the labels
			// does not register the toggle callbacks a second time.
			InitOptions (true);
			base.WireUp();
		}

		protected override void OnEsc() {
			base.OnEsc();
			// Escape behaves exactly like pressing Resume.
			Resume ();
		}

		protected override void TearDown()
		{
			view.onResume -= Resume;
			view.onQuit -= Quit;
			view.onReplay -= Replay;
            
			base.TearDown();
		}

		public override void RefreshView()
		{
			view.pausedTitleText = localizationService.GetText("ui_pause_title", levelList.currentLevelIndex + 1);
			view.buttonResumeText = localizationService.GetText("button_resume");
			view.buttonQuitText = localizationService.GetText("button_quit");
			view.buttonReplayText = localizationService.GetText("button_replay");

			InitOptions (false);
		}

		/// <summary>
		/// The cast to Action&lt;bool&gt; gives the conditional a single type, because a method
		/// group and null have no common type on their own.
		/// </summary>
		void InitOptions (bool withHandlers)
		{
			string textLeft = localizationService.GetText("ui_settings_left_option");
			string textRight = localizationService.GetText("ui_settings_right_option");
			string soundTitle = localizationService.GetText("ui_settings_sound_option");
			string musicTitle = localizationService.GetText("ui_settings_music_option");

			view.InitSoundOption (user.hasSound, soundTitle, textLeft, textRight,
				withHandlers ? OnSound : (Action<bool>)null);
			view.InitMusicOption (user.hasMusic, musicTitle, textLeft, textRight,
				withHandlers ? OnMusic : (Action<bool>)null);
		}

		void Resume()
		{
			audioService.Play(AudioId.NeutralButton, true);
			resumeGame.Dispatch();
			// The game is resumed first, and then the screen event closes the menu.
			managedViewEvent.Dispatch(_screenId+"!Resume");
		}
		void Quit()
		{
			audioService.Play(AudioId.NeutralButton, true);

			int curLvl = levelList.currentLevelIndex;
			LevelType.TypeID levelType = LevelType.GetLevelType (curLvl);

			// The confirm context's labels and callback must all be set before "!ShowCommonView"
			// is dispatched, since the dialog reads them from the shared context. The quit itself
			// runs only if the player confirms.
			if (levelType == LevelType.TypeID.Serial) {
				commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
				commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
				commonConfirmContext.descLabel = localizationService.GetText("Christmas2017_challenge_tips");
				commonConfirmContext.titleLabel = string.Empty;
				commonConfirmContext.callback = () => {
					SetEventAward ();
					cancelGame.Dispatch ();
					// Marks the current serial level's data false before returning to the event
					// map.
					uiState.serialLevel.SetSerialLevelData(levelList.currentLevelIndex,false);
					managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");
				};
				commonConfirmContext.state = 0;
				managedViewEvent.Dispatch ("!ShowCommonView");
			} else {
				// The award is credited and the game cancelled before any navigation, whatever the
				// level type.
				SetEventAward ();
				cancelGame.Dispatch ();
				if (levelType == LevelType.TypeID.Normal) {
					// When no move has been made, the player goes straight to the world map and
					// skips this screen's Quit event; Test levels follow the same rule.
					if (roundStats.moves > 0) {
						managedViewEvent.Dispatch(_screenId+"!Quit");
					} else {
						managedViewEvent.Dispatch("!ShowWorldMap");
					}
				} else if (levelType == LevelType.TypeID.Test) {
					if (roundStats.moves > 0) {
						managedViewEvent.Dispatch(_screenId+"!Quit");
					} else {
						managedViewEvent.Dispatch("!ShowWorldMap");
					}
				} else if (levelType == LevelType.TypeID.Mini) {
					managedViewEvent.Dispatch(_screenId+"!ShowMiniLevel");	
				} else if (levelType == LevelType.TypeID.Activity) {
					managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");	
				} else if (levelType == LevelType.TypeID.Treasure) {
					// Treasure levels return to whichever map they were entered from, as reported
					// by the level list service.
					if (ModelInstance.Instance.levelListService.isInEventMap) {
						managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");	
					} else {
						managedViewEvent.Dispatch("!ShowWorldMap");	
					}
				} else if (levelType == LevelType.TypeID.EventSpecial) {
					managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");	
				} else if (levelType == LevelType.TypeID.LongChallenge) {
					managedViewEvent.Dispatch(_screenId+"!ShowEventWorldMap");	
				} else {
                    // For any unlisted type the award and cancel have already run, but no
                    // navigation happens.
                    UnityEngine.Debug.LogError("Quit Game error: unsupport type=" + levelType);
				}
			}		
		}

		/// <summary>
		/// Gives the same Activity-level currency credit and save as on the defeat screen, without
		/// updating any view.
		/// </summary>
		private void SetEventAward(){
			LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
			if(activity.eventShopEventID > 0 && type == LevelType.TypeID.Activity){
				int eventCurrencyCount = uiState.victoryView.eventCurreyCount;
				user.eventShopData.AddEventCurrency(activity.eventShopEventID,eventCurrencyCount);
				user.AddEventDropTimes(activity.eventMapId,eventCurrencyCount);
				saveUser.Dispatch(false);
			}
		}
		void Replay ()
		{
			audioService.Play(AudioId.NeutralButton, true);
			// For serial levels the callback resets the serial data first, then credits the award,
			// cancels the game and restarts with this screen's id.
			if(LevelType.IsSerialLevel(levelList.currentLevelIndex)){
				commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
				commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
				commonConfirmContext.descLabel = localizationService.GetText("Christmas2017_challenge_tips");
				commonConfirmContext.titleLabel = string.Empty;
				commonConfirmContext.callback = ()=>{
					uiState.serialLevel.SetSerialLevelData(levelList.currentLevelIndex,false);
					SetEventAward ();
					cancelGame.Dispatch ();
					restartLevel.Dispatch (_screenId);
				};
				commonConfirmContext.state = 0;
				managedViewEvent.Dispatch ("!ShowCommonView");
			}else{
				SetEventAward ();
				cancelGame.Dispatch ();
				restartLevel.Dispatch (_screenId);
			}
		}

		void OnSound (bool isOn)
		{
			// Each toggle change is saved to disk immediately.
			user.hasSound = isOn;
			SaveLocal ();
		}

		void OnMusic (bool isOn)
		{
			user.hasMusic = isOn;
			SaveLocal ();
		}

		void SaveLocal ()
		{
			// Both preferences are pushed together, so the audio service always gets the current
			// pair, not just the one that changed.
			audioService.SetUserPreferences(user.hasMusic, user.hasSound);
			userData.WriteToDisk(user.ExportLocal());
		}
	}
}
