/*
 * Registers the mediator class that belongs to each app view interface in the injected
 * IMediatorMapping, in one pass over a fixed list. Strange injects the mapping before Execute
 * runs. The mapping is the MediatorMapping singleton that BindAppModels binds in this same
 * context, so that binding has to exist before this command is built. No mediator is created here:
 * each Register call only records which mediator type goes with which view interface. A new view
 * has to be added to this list for this command to pair a mediator with it.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	/// <summary>
	/// A Strange command whose whole job is done in a single Execute call; its only state is the
	/// injected mapping.
	/// </summary>
	public class BindAppMediators : Command
	{
		/// <summary>
		/// BindAppModels binds IMediatorMapping without CrossContext, so this is the mapping of the
		/// context that ran that binding, not one shared with other contexts.
		/// </summary>
		[Inject]
		public IMediatorMapping mediatorMap { get; set; }

		/// <summary>
		/// Each Register call takes the view interface as its first type argument and the mediator
		/// to pair with it as its second.
		/// </summary>
		public override void Execute ()
		{
			mediatorMap.Register<IAddCoinView,AddCoinMediator> ();
			mediatorMap.Register<IAddCurrencyView,AddCurrencyMediator> ();
			mediatorMap.Register<IAddEnergyView,AddEnergyMediator> ();
			mediatorMap.Register<IAddLivesView,AddLivesMediator> ();
			mediatorMap.Register<IAppHUDView,AppHUDMediator> ();
			// AppContextView implements IAppView, so this pairing is the one that covers the app's
			// root context view.
			mediatorMap.Register<IAppView,AppMediator> ();
			mediatorMap.Register<IAvatarDetailView,AvatarDetailMediator> ();
			mediatorMap.Register<IAvatarView,AvatarMediator> ();
			mediatorMap.Register<IAvatarUnlockView,AvatarUnlockMediator> ();
			mediatorMap.Register<IBackgroundView,BackgroundMediator> ();
			mediatorMap.Register<IBannerSettingView,BannerSettingMediator> ();
			mediatorMap.Register<IBoostButtonView,BoostButtonMediator> ();
			mediatorMap.Register<IBoostPurchaseView,BoostPurchaseMediator> ();
			mediatorMap.Register<IBoostShopView,BoostShopMediator> ();
			mediatorMap.Register<IBoostUnlockedView,BoostUnlockedMediator> ();
			mediatorMap.Register<IBottomAppHUDView,BottomAppHUDMediator> ();
			mediatorMap.Register<IChangeMapView,ChangeMapMediator> ();
			mediatorMap.Register<IClimberContinueView,ClimberContinueMediator> ();
			mediatorMap.Register<ICommonTutorialUIView,CommonTutorialUIMediator> ();
			mediatorMap.Register<ICommonView,CommonViewMediator> ();
			mediatorMap.Register<ICompanionPrefillView,CompanionPrefillMediator> ();
			mediatorMap.Register<IConfirmDeleteFriendView,ConfirmDeleteFriendMediator> ();
			mediatorMap.Register<IConfirmFriendAddView,ConfirmFriendAddMediator> ();
			mediatorMap.Register<IConnectButtonView,ConnectButtonMediator> ();
			mediatorMap.Register<IConnectView,ConnectMediator> ();
			mediatorMap.Register<IContinousLoginBonusView,ContinousLoginBonusMediator> ();
			mediatorMap.Register<ICornerTreasureView,CornerTreasureMediator> ();
			// The debug and editor views (DebugConnector, EditorHUD, GachaDebug) are registered
			// with no build condition around them, like every other view.
			mediatorMap.Register<IDebugConnectorView,DebugConnectorMediator> ();
			mediatorMap.Register<IDefeatView,DefeatMediator> ();
			mediatorMap.Register<IDiamondPackagesShopView,DiamondPackagesShopMediator> ();
			mediatorMap.Register<IEditorHUDView,EditorHUDMediator> ();
			mediatorMap.Register<IEventShopView,EventShopMediator> ();
			mediatorMap.Register<IEventSpecialLevelView,EventSpecialLevelMediator> ();
			mediatorMap.Register<IEventSpecialVictoryView,EventSpecialVictoryMediator> ();
			mediatorMap.Register<IEventWorldMapView,EventWorldMapMediator> ();
			mediatorMap.Register<IExtraMovesView,ExtraMovesMediator> ();
			mediatorMap.Register<IFacebookContainerView,FacebookContainerMediator> ();
			mediatorMap.Register<IGachaDebugView,GachaDebugMediator> ();
			mediatorMap.Register<IGachaView,GachaMediator> ();
			mediatorMap.Register<IGameContainerView,GameContainerMediator> ();
			mediatorMap.Register<IGameHUDView,GameHUDMediator> ();
			// IGetEnergyView, IHeartCDView, IHeartRequestView and IHelpView extend IWireableView,
			// while IAppView and INetScoutView extend IMediatableView; both kinds are registered
			// in the same way.
			mediatorMap.Register<IGetEnergyView,GetEnergyViewMediator> ();
			mediatorMap.Register<IGetNewPuzzleView,GetNewPuzzleMediator> ();
			mediatorMap.Register<IHeartCDView,HeartCDViewMediator> ();
			mediatorMap.Register<IHeartRequestView,HeartRequestViewMediator> ();
			mediatorMap.Register<IHelpView,HelpMediator> ();
			mediatorMap.Register<IHighscoreView,HighscoreMediator> ();
			mediatorMap.Register<IIdentityConflictView,IdentityConflictMediator> ();
			mediatorMap.Register<IInboxView,InboxMediator> ();
			mediatorMap.Register<IIntroView,IntroMediator> ();
			mediatorMap.Register<IIntroNewView,IntroNewMediator> ();
			mediatorMap.Register<IInviteCodeView,InviteCodeMediator> ();
			mediatorMap.Register<IItemShopView,ItemShopViewMediator> ();
			mediatorMap.Register<ILevelListView,LevelListMediator> ();
			mediatorMap.Register<ILevelSelectorView,LevelSelectorMediator> ();
			mediatorMap.Register<ILevelSettingsView,LevelSettingsMediator> ();
			mediatorMap.Register<ILevelUnlockView,LevelUnlockMediator> ();
			mediatorMap.Register<ILivesAddedView,LivesAddedMediator> ();
			mediatorMap.Register<IMFSView,MFSMediator> ();
			mediatorMap.Register<IMailView,MailMediator> ();
			mediatorMap.Register<IMiniLevelView,MiniLevelMediator> ();
			mediatorMap.Register<IMiniPreStartView,MiniPreStartMediator> ();
			mediatorMap.Register<IMiniResultView,MiniResultMediator> ();
			mediatorMap.Register<IMiniVictoryView,MiniVictoryMediator> ();
			mediatorMap.Register<IMissionAwardView,MissionAwardMediator> ();
			mediatorMap.Register<IMissionView,MissionMediator> ();
			mediatorMap.Register<IMypageView,MypageMediater> ();
			mediatorMap.Register<IMypageRecipeAniView,MypageRecipeAniMediator> ();
			mediatorMap.Register<IMypageRecipeView,MypageRecipeMediator> ();
			mediatorMap.Register<IMypageShareView,MypageShareMediator> ();
			mediatorMap.Register<INetScoutView,NetScoutMediator> ();
			mediatorMap.Register<INoticeView,NoticeMediator> ();
			mediatorMap.Register<IObjectivesBannerView,ObjectivesBannerMediator> ();
			mediatorMap.Register<IOfficialRankView,OfficialRankMediator> ();
			mediatorMap.Register<IPauseView,PauseMediator> ();
			mediatorMap.Register<IPopupCallBackOldPlayerView,PopupCallBackOldPlayerMediator> ();
			mediatorMap.Register<IPopupCheckInView,PopupCheckInMediator> ();
			mediatorMap.Register<IPopupCompleteView,PopupCompleteMediator> ();
			mediatorMap.Register<IPopupNoticeView,PopupNoticeMediator> ();
			mediatorMap.Register<IPreStartView,PreStartMediator> ();
			mediatorMap.Register<IPurchaseInProgressView,PurchaseInProgressMediator> ();
			mediatorMap.Register<IPurchaseSuccessfulView,PurchaseSuccessfulMediator> ();
			mediatorMap.Register<IPuzzleView,PuzzleMediator> ();
			mediatorMap.Register<IRankView,RankMediator> ();
			mediatorMap.Register<ISNSSelectSpecificView,SNSSelectSpecificMediator> ();
			mediatorMap.Register<ISchemeShopView,SchemeShopViewMediator> ();
			mediatorMap.Register<IScoreRankView,ScoreRankMediator> ();
			mediatorMap.Register<ISearchView,SearchMediator> ();
			mediatorMap.Register<ISelectBrushView,SelectBrushMediator> ();
			mediatorMap.Register<ISelectHeadView,SelectHeadMediator> ();
			mediatorMap.Register<ISendEnergyRequestView,SendEnergyRequestMediator> ();
			mediatorMap.Register<ISerialLevelView,SerialLevelMediator> ();
			mediatorMap.Register<ISettingsView,SettingsMediator> ();
			mediatorMap.Register<IShareView,ShareMediator> ();
			mediatorMap.Register<IStartDiceView,StartDiceMediator> ();
			mediatorMap.Register<IStartView,StartMediator> ();
			mediatorMap.Register<IStoryManagerView,StoryManagerMediator> ();
			mediatorMap.Register<ISurrenderView,SurrenderMediator> ();
			mediatorMap.Register<IThemeJumpView,ThemeJumpMediator> ();
			// These are two separate pairings, each keyed by its own interface:
			// UIAnimationMediator for IUIAnimation and UIAnimationMediator_UGUI for
			// IUIAnimation_UGUI.
			mediatorMap.Register<IUIAnimation,UIAnimationMediator> ();
			mediatorMap.Register<IUIAnimation_UGUI,UIAnimationMediator_UGUI> ();
			mediatorMap.Register<IVictoryView,VictoryMediator> ();
			mediatorMap.Register<IWonBannerView,WonBannerMediator> ();
			mediatorMap.Register<IWorldMapView,WorldMapMediator> ();
		}
	}
}
