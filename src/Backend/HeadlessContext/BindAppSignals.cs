/*
 * Binds each app signal type into the injection binder as a cross-context singleton. Every class
 * that injects a given signal, in the app context or the game context, therefore holds the same
 * Signal object, and a listener added through one injection point hears a Dispatch made through
 * any other. Only injection bindings are made here; no command is bound to any signal. One helper
 * applies the same binding to every type, including those whose names lack the Signal suffix.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// A Strange command with no injected state; Execute does all of its work.
	/// </summary>
	public class BindAppSignals : Command
	{
		/// <summary>
		/// Each call binds a different signal type, so no binding here replaces another.
		/// </summary>
		public override void Execute ()
		{
			BindSignal<ActivateCompanionSignal> ();
			BindSignal<ActivateEditorInputSignal> ();
			BindSignal<AddLifeSignal> ();
			BindSignal<AddMovesFlyUISignal> ();
			BindSignal<AddMovesSignal> ();
			BindSignal<AddNewLevelSignal> ();
			BindSignal<AwakeFromBackgroundSignal> ();
			BindSignal<BoostInputSignal> ();
			BindSignal<BuyBoostsSignal> ();
			BindSignal<BuyClimberContinueOKSignal> ();
			BindSignal<BuyClimberContinueSignal> ();
			BindSignal<BuyCoinSignal> ();
			BindSignal<BuyEnergySignal> ();
			BindSignal<BuyExtraMovesOKSignal> ();
			BindSignal<BuyExtraMovesSignal> ();
			BindSignal<BuyLivesSignal> ();
			BindSignal<CalculateObjectiveHitpointsSignal> ();
			BindSignal<CancelGameSignal> ();
			BindSignal<CheckLevelsForSanitySignal> ();
			BindSignal<ClearFinishedClimbersSignal> ();
			BindSignal<CloneLevelSignal> ();
			BindSignal<ComboSignal> ();
			BindSignal<CommonSignal> ();
			BindSignal<CommonTutorialSignal> ();
			BindSignal<CompanionSkilltInputSignal> ();
			BindSignal<CurrentLevelIndexChangedSignal> ();
			// DelayScreenFlow, InitCompanionFlyHead, SocialIDFirstLogin, UpdateEventShopCurrency
			// and UpdateWorldMapStartLevel are bound exactly like the Signal-suffixed types.
			BindSignal<DelayScreenFlow> ();
			BindSignal<DelayedExecutionSignal> ();
			BindSignal<EditorModeChangedSignal> ();
			BindSignal<EscSignal> ();
			BindSignal<ExecuteGMCommandSignal> ();
			BindSignal<FBLoginOKSignal> ();
			BindSignal<ForceWorldMapDragSignal> ();
			BindSignal<GameEndedSignal> ();
			BindSignal<GameLoadedSignal> ();
			BindSignal<GameStartedSignal> ();
			BindSignal<GatherAppTrackingDataSignal> ();
			BindSignal<GetLuckyBonusSignal> ();
			BindSignal<GetNewAvatarSignal> ();
			BindSignal<GoToBackgroundSignal> ();
			BindSignal<HandleGiveUpSignal> ();
			BindSignal<HandleMatchEndSignal> ();
			BindSignal<HideCommonTutorialSignal> ();
			BindSignal<HideHitMessageSignal> ();
			BindSignal<InitBoardFlyItemsSignal> ();
			BindSignal<InitCompanionFlyHead> ();
			BindSignal<InitManagedViewsSignal> ();
			BindSignal<InitScoreAndObjectivesSignal> ();
			BindSignal<InitUIAniScoreAndObjectivesSignal> ();
			BindSignal<JumpToLevelSignal> ();
			BindSignal<LevelToObjectivesSignal> ();
			BindSignal<LuckyBonusResultSignal> ();
			BindSignal<ManagedViewEventSignal> ();
			BindSignal<MissionDoneSignal> ();
			BindSignal<MissionStageCleanSignal> ();
			BindSignal<MoveEndCompanionSignal> ();
			BindSignal<MovesUpdatedSignal> ();
			BindSignal<PauseGameSignal> ();
			BindSignal<PlayOutMovesSignal> ();
			BindSignal<PlayStorySignal> ();
			BindSignal<PlayUIAnimationSignal> ();
			BindSignal<PostResumeGameSignal> ();
			BindSignal<PostSwapCompanionSignal> ();
			BindSignal<PurchaseFinishedSignal> ();
			BindSignal<PuzzleMissionDoneSignal> ();
			BindSignal<QuitGameSignal> ();
			BindSignal<RankBannerSetSignal> ();
			BindSignal<RefreshAddCurrencyListSignal> ();
			BindSignal<RefreshFromConfigSignal> ();
			BindSignal<RefreshGachaTipSignal> ();
			BindSignal<RefreshMissionSignal> ();
			BindSignal<RemoveGameSignal> ();
			BindSignal<RenameSignal> ();
			BindSignal<RestartLevelSignal> ();
			// ResumeGameSafelySignal and ResumeGameSignal are separate types and therefore
			// separate instances, so a listener on one never hears a dispatch of the other.
			BindSignal<ResumeGameSafelySignal> ();
			BindSignal<ResumeGameSignal> ();
			BindSignal<ResumeMypageDragSignal> ();
			BindSignal<SaveLevelSettingsSignal> ();
			BindSignal<SaveUserSignal> ();
			BindSignal<ScoreAndObjectivesUpdatedSignal> ();
			BindSignal<ServerCommunicationErrorSignal> ();
			BindSignal<ServerCommunicationSignal> ();
			BindSignal<SetBackgroundColorSignal> ();
			BindSignal<SetCompanionCharacterAnimationSignal> ();
			BindSignal<ShowBoostBubbleSignal> ();
			BindSignal<ShowBoostButtonDiscountSignal> ();
			BindSignal<ShowCommonTutorialStepSignal> ();
			BindSignal<ShowHintMessageSignal> ();
			BindSignal<ShowMessageSignal> ();
			BindSignal<ShowMypageRecipeAniSignal> ();
			BindSignal<ShowWaitNetworkSignal> ();
			BindSignal<SocialIDFirstLogin> ();
			BindSignal<SocialIDLoginStatusChangedSignal> ();
			BindSignal<SpeedUpBoostRefillSignal> ();
			// Nothing here binds a command to StartAppSignal or StartGameSignal; this only makes
			// the shared instance injectable.
			BindSignal<StartAppSignal> ();
			BindSignal<StartGameSignal> ();
			BindSignal<StartLastHurrahSignal> ();
			BindSignal<SubtractLifeSignal> ();
			BindSignal<SyncUserSignal> ();
			BindSignal<TrackBoostSignal> ();
			// TrackBoostSignal and TrackBoostSignalCrossContex are both bound CrossContext, so
			// they are two distinct shared signals, not one local signal and one shared one.
			BindSignal<TrackBoostSignalCrossContex> ();
			BindSignal<TrackCurrencyTransactionSignal> ();
			BindSignal<TrackForceUpdateSignal> ();
			BindSignal<TrackFunnelSignal> ();
			BindSignal<TrackGachaSignal> ();
			BindSignal<TrackLangSignal> ();
			BindSignal<TrackMissionSignal> ();
			BindSignal<TrackPaymentSignal> ();
			BindSignal<TrackPuzzleSignal> ();
			BindSignal<TrackSignal> ();
			BindSignal<TrackSocialSignal> ();
			BindSignal<TurnEndSignal> ();
			BindSignal<UITransitionSignal> ();
			BindSignal<UnlockEntrySignal> ();
			BindSignal<UnlockLevelSignal> ();
			BindSignal<UpdateAppUISignal> ();
			BindSignal<UpdateAvatarProfileSignal> ();
			BindSignal<UpdateBoostsUISignal> ();
			BindSignal<UpdateEventShopCurrency> ();
			BindSignal<UpdateFightAvatarSignal> ();
			BindSignal<UpdateGachaDataSignal> ();
			BindSignal<UpdateInviteFriendDataSignal> ();
			BindSignal<UpdateItemObjectiveSettingsSignal> ();
			BindSignal<UpdateMailSignal> ();
			BindSignal<UpdateWorldMapStartLevel> ();
			BindSignal<WorldMapDragSignal> ();
			BindSignal<WriteLevelsToDiskSignal> ();
		}

		// the app's signals are shared with the game context
		private void BindSignal<T>(){
			// Bind<T>() with no To binds the type to itself, so Strange constructs T; ToSingleton
			// keeps that one instance, created on first injection, and CrossContext lets other
			// contexts resolve it.
			injectionBinder.Bind<T> ().ToSingleton ().CrossContext ();
		}
	}
}
