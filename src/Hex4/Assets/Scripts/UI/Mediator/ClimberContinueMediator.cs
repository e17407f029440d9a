/*
 * Runs a level-lost screen where the player may pay to continue or give up. RefreshView fades out
 * the game music, plays the loss sound, builds a title that depends on the kind of level, and
 * shows the continue price. A paid continue is requested through BuyClimberContinueSignal, and the
 * view restarts only when BuyClimberContinueOKSignal fires. Giving up dispatches
 * HandleGiveUpSignal and then a quit event. Listeners attached in WireUp are detached in TearDown.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class ClimberContinueMediator : ManagedMediator<IClimberContinueView> {
		
		public ClimberContinueMediator () {
		}
		
		#region signal
		[Inject] public ISettings settings { set; get; }
		[Inject] public HandleGiveUpSignal handleGiveUp { set; get; }
		[Inject] public BuyClimberContinueSignal buyClimberContinue{set;get;}
		[Inject] public IBuyCurrencyEnvironment buyCurrencyEnvironment {set;get;}
		[Inject] public IBoostsConfig boostsConfig {set;get;}
		[Inject] public BuyClimberContinueOKSignal buyClimberContinueOK { set; get; }
		[Inject] public ILevelList levelList {set;get;}
		[Inject] public IUser user {set;get;}
		[Inject] public IMiniCharDic miniCharDic {set;get;}
		[Inject] public IActivityConfig activityConfig {set;get;}
		[Inject] public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs { set; get; }
		[Inject] public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation{ set; get; }
		[Inject] public ClearFinishedClimbersSignal clearFinishedClimbers { set; get; }
		#endregion
		
		protected override void WireUp () {
			view.onBuyContinue += BuyContinue;
			view.onContinue += Continue;
			view.onResumeGame += OnResumeGame;
			buyClimberContinueOK.AddListener(OnBuyContinueOK);
			
			base.WireUp();
		}
		
		protected override void OnEsc() {
			base.OnEsc();
			view.OnEsc();
		}
		
		protected override void TearDown () {
			view.onBuyContinue -= BuyContinue;
			view.onContinue -= Continue;
			view.onResumeGame -= OnResumeGame;
			buyClimberContinueOK.RemoveListener(OnBuyContinueOK);
			base.TearDown();
		}
		
		protected override void OnHide() {
			// Hiding plays the Hide animation first and deactivates the GameObject 0.5 later, so
			// the animation can run before the object disappears; the current view is looked up
			// again when the deferred call runs.
			view.Remove();
			_managedView.TriggerAnimation("Hide");
			worldMapDragSignal.Dispatch();
			Loom.QueueOnMainThread(() => {
				var view = (WireableView)_managedView.currentView;
				view.gameObject.SetActive(false);
			}, 0.5f);
		}
		
		public override void RefreshView () {
			// Event maps may use a replacement track, so the stream to fade out is chosen from
			// eventReplaceMusic; every other case fades the regular game music.
			if(ModelInstance.Instance.levelListService.isInEventMap){
				if(activityConfig.eventReplaceMusic){
					audioService.FadeOut(MusicStreamId.Chrismas_Game);
				} else {
					audioService.FadeOut(MusicStreamId.Game);
				}
			} else {
				audioService.FadeOut(MusicStreamId.Game);
			}
			audioService.Play(AudioId.LevelLost, true);
			// The discounted continue price applies whenever the activity config enables
			// discounted revives.
			int cost = activityConfig.discountRevive ? boostsConfig.climberDiscountContinuePrice : boostsConfig.climberContinuePrice;
			
			if (LevelType.IsEventLevel(levelList.currentLevelIndex))
			{
				// Event stages are numbered from the event area's first level, so the level index
				// equal to EVENT_AREAR_START_LEVEL is stage 1; normal levels show index + 1, so
				// index 0 is level 1.
				view.titleText = localizationService.GetText("summer_event_stage_title", levelList.currentLevelIndex + 1 - LevelType.EVENT_AREAR_START_LEVEL);
			}
			else
			{
				view.titleText = localizationService.GetText("ui_defeat_title", levelList.currentLevelIndex + 1);
			}
			
			var levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
			if(levelType == LevelType.TypeID.Mini)
			{
				int miniID = user.miniLevelData.currentMiniID;
				IMiniChar middleChar = miniCharDic.getMiniCharByID(miniID);
				// For mini levels the title is overridden with the current mini character's next
				// level number: with two recorded scores it reads level 3.
				var currLevel = user.miniLevelData.GetLevelScoresByID(middleChar.id).Count + 1;
				view.titleText = localizationService.GetText("minivictory_title", currLevel.ToString());
			}
			
			// A user whose reviveTimes is at or below zero is shown a price of 0, while the
			// discount flag is still passed.
			view.SetPrice(user.reviveTimes <= 0 ? 0 : cost, activityConfig.discountRevive);
			view.Init(scoreAndObjectivesArgs.progress);
			view.Refresh ();
			
			
		}
		
		/// <summary>
		/// Runs only on the buy-continue success signal; it restarts the view and returns the
		/// companion character to its idle animation.
		/// </summary>
		void OnBuyContinueOK()
		{
			view.Restart ();
			setCompanionCharacterAnimation.Dispatch("idle", true);
		}
		void OnResumeGame()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch("!Resume");
		}
		
		void Continue () {
			audioService.Play(AudioId.NeutralButton, true);
			// The give-up signal is dispatched before the quit event that leaves this screen.
			handleGiveUp.Dispatch();
			LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
			managedViewEvent.Dispatch(_screenId + "!Quit");
		}
		
		void BuyContinue () {
			audioService.Play(AudioId.NeutralButton, true);
			buyClimberContinue.Dispatch(true);
		}
	}
}
