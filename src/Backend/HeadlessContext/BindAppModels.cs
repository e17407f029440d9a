/*
 * Binds the app's models into Strange's injection binder so that every [Inject] of one of these
 * interfaces resolves to one shared instance. The two mediator services are bound as plain
 * singletons of this context. Every model goes through BindModel instead, which also marks its
 * binding CrossContext, so a context started later, such as the game context, resolves the very
 * same object. BindAppMediators relies on the IMediatorMapping binding made here.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class BindAppModels : Command
	{
		/// <summary>
		/// Only bindings are made here; since the singletons are created on first request, no model
		/// is built while this runs.
		/// </summary>
		public override void Execute ()
		{
			// Not CrossContext: the mediator mapping and cache stay local to the context that runs
			// this command.
			injectionBinder.Bind<IMediatorMapping> ().To<MediatorMapping> ().ToSingleton ();
			injectionBinder.Bind<IMediatorCache> ().To<MediatorCache> ().ToSingleton ();

			// Each model's single instance is created at its first injection and then reused by
			// every later injection, in this context or the game context.
			BindModel<IActivityConfig,ActivityConfig> ();
			BindModel<IAdConfigDic,AdConfigDic> ();
			BindModel<IAppFrameUpdate,AppFrameUpdate> ();
			BindModel<IAvatarAnimationList,AvatarAnimationList> ();
			BindModel<IAvatarItemDic,AvatarItemDic> ();
			BindModel<IBoostPurchase,BoostPurchase> ();
			BindModel<IBoostsConfig,BoostsConfig> ();
			BindModel<IBuffDic,BuffDic> ();
			BindModel<IBuyBoostsEnvironment,BuyBoostsEnvironment> ();
			BindModel<IBuyCoinEnvironment,BuyCoinEnvironment> ();
			BindModel<IBuyCurrencyEnvironment,BuyCurrencyEnvironment> ();
			BindModel<IBuyEnergyEnvironment,BuyEnergyEnvironment> ();
			BindModel<IBuyLivesEnvironment,BuyLivesEnvironment> ();
			BindModel<ICallBackActivityConfig,CallBackActivityConfig> ();
			BindModel<ICharacterInfoList,CharacterInfoList> ();
			BindModel<ICoin,Coin> ();
			BindModel<IColors,Colors> ();
			BindModel<ICommandQueue,CommandQueue> ();
			BindModel<ICommonArgs,CommonArgs> ();
			BindModel<ICommonConfirm,CommonConfirmContex> ();
			BindModel<IContinousLoginBonusConfig,ContinousLoginBonusConfig> ();
			BindModel<ICornerAnimList,CornerAnimList> ();
			BindModel<ICustomLevelDic,CustomLevelDic> ();
			BindModel<IDiamondPackagesShopConfig,DiamondPackagesShopConfig> ();
			BindModel<IDiceBuffDic,DiceBuffDic> ();
			BindModel<IEnergy,Energy> ();
			BindModel<IEventShopItemList,EventShopItemList> ();
			BindModel<IGachaItemDic,GachaItemDic> ();
			BindModel<IGame,Game> ();
			BindModel<IGameConfig,GameConfig> ();
			BindModel<IGameFrameUpdate,GameFrameUpdate> ();
			BindModel<IGeneral,General> ();
			BindModel<IInfiniteItemList,InfiniteItemList> ();
			BindModel<ILevelEditor,LevelEditor> ();
			BindModel<ILevelList,LevelList> ();
			BindModel<ILevelUnlockList,LevelUnlockList> ();
			BindModel<ILocalMailDic,LocalMailDic> ();
			BindModel<ILocalizationSource,LocalizationSource> ();
			BindModel<ILoginActivityConfigList,LoginActivityConfigList> ();
			BindModel<ILongChallengeConfig,LongChallengeConfig> ();
			BindModel<ILuckyBagItemList,LuckyBagItemList> ();
			BindModel<IMFS,MFS> ();
			BindModel<IMP_AvatarWeightDic,MP_AvatarWeightDic> ();
			BindModel<IMP_ItemWeightDic,MP_ItemWeightDic> ();
			BindModel<IMP_Position_ForbiddenDic,MP_Position_ForbiddenDic> ();
			BindModel<IMP_RecipeWeightDic,MP_RecipeWeightDic> ();
			BindModel<IMP_bgDic,MP_bgDic> ();
			BindModel<IMainLineRewardConfigList,MainLineRewardConfigList> ();
			BindModel<IMiniCharDic,MiniCharDic> ();
			BindModel<IMissionConfigList,MissionConfigList> ();
			BindModel<IMoveTime,MoveTime> ();
			BindModel<INoticeList,NoticeList> ();
			BindModel<IOfficialRankConfig,OfficialRankConfig> ();
			BindModel<IPassiveSkillDataPerRound,PassiveSkillDataPerRound> ();
			BindModel<IPricing,Pricing> ();
			BindModel<IPuzzleMissionConfigList,PuzzleMissionConfigList> ();
			BindModel<IRewardDic,RewardDic> ();
			BindModel<IRewardHelper,RewardHelper> ();
			BindModel<IRoundStats,RoundStats> ();
			// Args types such as CommonArgs, ScoreAndObjectivesUpdatedArgs and ScoreRankArgs are
			// singletons too, so every holder shares one instance, and a value one writes is what
			// the others read.
			BindModel<IScoreAndObjectivesUpdatedArgs,ScoreAndObjectivesUpdatedArgs> ();
			BindModel<IScoreRankArgs,ScoreRankArgs> ();
			BindModel<ISettings,Settings> ();
			BindModel<ISkillDic,SkillDic> ();
			BindModel<ISocial,Social> ();
			BindModel<IThemeLevelList,ThemeLevelList> ();
			BindModel<ITimeTicker,TimeTicker> ();
			BindModel<ITreasureBoxConstants,TreasureBoxConstants> ();
			BindModel<ITreasureBoxList,TreasureBoxList> ();
			BindModel<ITreasureSpawnList,TreasureSpawnList> ();
			BindModel<ITutorial,Tutorial> ();
			BindModel<ITutorialList,TutorialList> ();
			BindModel<IUIFlow,UIFlow> ();
			BindModel<IUIState,UIState> ();
			BindModel<IUITransitionState,UITransitionState> ();
			BindModel<IUnlockConfigList,UnlockConfigList> ();
			BindModel<IUser,User> ();
			BindModel<IWorlds,Worlds> ();
		}

		// the app's models are shared with the game context
		private void BindModel<TInterface,T>(){
			// With no ToValue, Strange constructs T itself when it is first requested;
			// CrossContext places the binding where other contexts can look it up.
			injectionBinder.Bind<TInterface> ().To<T> ().ToSingleton ().CrossContext ();
		}
	}
}
