/*
 * Maps each of the app's signals to the command the command binder runs when that signal is
 * dispatched. It runs as one step of AppContext's async init chain, after models and signals are
 * bound and before mediators and services. Every binding here is Pooled, so command instances are
 * reused across dispatches instead of being created each time.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class BindAppCommands : Command
	{
		public override void Execute ()
		{
			// A pooled command goes back to the pool after running and serves later dispatches, so
			// a command must not rely on fields left over from an earlier run.
			commandBinder.Bind<MediateViewSignal> ().To<MediateView> ().Pooled ();
			commandBinder.Bind<AddNewLevelSignal> ().To<AddNewLevel> ().Pooled ();
			commandBinder.Bind<BuyBoostsSignal> ().To<BuyBoosts> ().Pooled ();
			commandBinder.Bind<BuyClimberContinueSignal> ().To<BuyClimberContinue> ().Pooled ();
			commandBinder.Bind<BuyCoinSignal> ().To<BuyCoin> ().Pooled ();
			commandBinder.Bind<BuyEnergySignal> ().To<BuyEnergy> ().Pooled ();
			commandBinder.Bind<BuyExtraMovesSignal> ().To<BuyExtraMoves> ().Pooled ();
			commandBinder.Bind<BuyLivesSignal> ().To<BuyLives> ().Pooled ();
			commandBinder.Bind<CheckLevelsForSanitySignal> ().To<CheckLevelsForSanity> ().Pooled ();
			commandBinder.Bind<CloneLevelSignal> ().To<CloneLevel> ().Pooled ();
			commandBinder.Bind<CommonTutorialSignal> ().To<CommonTutorial> ().Pooled ();
			// DelayedExecution receives the float and the Action dispatched with this signal.
			commandBinder.Bind<DelayedExecutionSignal> ().To<DelayedExecution> ().Pooled ();
			commandBinder.Bind<GatherAppTrackingDataSignal> ().To<GatherAppTrackingData> ().Pooled ();
			commandBinder.Bind<GetLuckyBonusSignal> ().To<GetLuckyBonus> ().Pooled ();
			commandBinder.Bind<GoBackToEditorSignal> ().To<GoBackToEditor> ().Pooled ();
			commandBinder.Bind<HandleGiveUpSignal> ().To<HandleGiveUp> ().Pooled ();
			commandBinder.Bind<HandleMatchEndSignal> ().To<HandleMatchEnd> ().Pooled ();
			commandBinder.Bind<InitManagedViewsSignal> ().To<InitManagedViews> ().Pooled ();
			// The signal and command names differ here; the string dispatched with
			// ManagedViewEventSignal reaches HandleManagedViewEvent.
			commandBinder.Bind<ManagedViewEventSignal> ().To<HandleManagedViewEvent> ().Pooled ();
			commandBinder.Bind<LevelToObjectivesSignal> ().To<LevelToObjectives> ().Pooled ();
			commandBinder.Bind<MissionDoneSignal> ().To<MissionDone> ().Pooled ();
			// PurchaseFinishedSignal runs HandlePurchaseFinished, another pair whose names do not
			// match.
			commandBinder.Bind<PurchaseFinishedSignal> ().To<HandlePurchaseFinished> ().Pooled ();
			commandBinder.Bind<RedirectToUpdateSiteSignal> ().To<RedirectToUpdateSite> ().Pooled ();
			// RefreshFromConfig also runs directly in AppContext's async init chain; this binding
			// lets it run again whenever RefreshFromConfigSignal is dispatched.
			commandBinder.Bind<RefreshFromConfigSignal> ().To<RefreshFromConfig> ().Pooled ();
			commandBinder.Bind<RestartLevelSignal> ().To<RestartLevel> ().Pooled ();
			commandBinder.Bind<SetNotificationsSignal> ().To<SetNotifications> ().Pooled ();
			// Each tracking signal has its own command; note that TrackLangSignal maps to
			// TrackChangeLan and TrackBoostSignal to TrackBoosts.
			commandBinder.Bind<TrackSignal> ().To<Track> ().Pooled ();
			commandBinder.Bind<TrackBoostSignal> ().To<TrackBoosts> ().Pooled ();
			commandBinder.Bind<TrackLangSignal> ().To<TrackChangeLan> ().Pooled ();
			commandBinder.Bind<TrackCurrencyTransactionSignal> ().To<TrackCurrencyTransaction> ().Pooled ();
			commandBinder.Bind<TrackForceUpdateSignal> ().To<TrackForceUpdate> ().Pooled ();
			commandBinder.Bind<TrackFunnelSignal> ().To<TrackFunnel> ().Pooled ();
			commandBinder.Bind<TrackGachaSignal> ().To<TrackGacha> ().Pooled ();
			commandBinder.Bind<TrackMissionSignal> ().To<TrackMission> ().Pooled ();
			commandBinder.Bind<TrackPaymentSignal> ().To<TrackPayment> ().Pooled ();
			commandBinder.Bind<TrackPuzzleSignal> ().To<TrackPuzzle> ().Pooled ();
			commandBinder.Bind<TrackSocialSignal> ().To<TrackSocial> ().Pooled ();
			// UpdateGachaDataSignal maps to UpdateGachaDataCommand, the only command name here
			// with a Command suffix.
			commandBinder.Bind<UpdateGachaDataSignal> ().To<UpdateGachaDataCommand> ().Pooled ();
			commandBinder.Bind<UpdateItemObjectiveSettingsSignal> ().To<UpdateItemObjectiveSettings> ().Pooled ();
			commandBinder.Bind<WriteLevelsToDiskSignal> ().To<WriteLevelsToDisk> ().Pooled ();
		}
	}
}
