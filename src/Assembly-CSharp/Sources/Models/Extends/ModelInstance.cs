/*
 * Gathers many [Inject]-marked services, signals and config lists as properties of one class. A
 * static Instance property gives other code, such as GachaData, a single shared object to read
 * them from.
 */
using Alsanor.Hex4;




namespace Alsanor.Hex4
{
    public class ModelInstance
    {

        /// <summary>
        /// Each [Inject] property is public with a setter, so an injector or any other code can
        /// assign it; nothing in this class sets them.
        /// </summary>
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IThemeLevelList themeLevelList { get; set; }

        [Inject]
        public ILevelList levelListService { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public IActivityConfig acitivtyConfigService { get; set; }

        [Inject]
        public IGachaItemDic gachaItemDic { get; set; }

        [Inject]
        public ICharacterInfoList characterInfoList { get; set; }

		[Inject]
        public IMissionConfigList missionConfigs {get;set;}

        [Inject]
        public IInfiniteItemList infiniteItemList { get; set; }

        [Inject]
        public ICornerAnimList cornerAnimationList { get; set; }

        [Inject]
        public IUnlockConfigList unlockConfigList { get; set; }

        [Inject]
        public UpdateMailSignal updateMail { get; set; }

        [Inject]
        public IUIState uIState { get; set; }

		[Inject]
		public IRewardDic rewardDic {get;set;}

        [Inject]
        public IContinousLoginBonusConfig continousLoginBonus{ get; set; }

		[Inject]
		public IRewardHelper rewardHelper{ get; set; }
		[Inject]
		public IBuyCurrencyEnvironment buyCurrencyEnvironment{ get; set; }
		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public UpdateEventShopCurrency updateEventCurrency { get; set; }

		[Inject]
		public IBoostPurchase boostPurchase { get; set; }

		[Inject]
		public BuyBoostsSignal buyBoost { get; set; }

		[Inject]
		public IBuyBoostsEnvironment buyBoostsEnvironment { get; set; }

		[Inject]
		public ILocalMailDic localMailDic { get; set; }

		[Inject]
		public ILongChallengeConfig longChallengeConfig { get; set; }

        /// <summary>
        /// Backing field for the lazily created shared object.
        /// </summary>
        private static ModelInstance _instance;

        /// <summary>
        /// Creates the object with new on first read and returns that same object afterwards. An
        /// object made this way has every property null until something assigns them on this exact
        /// instance, so callers such as GachaData need that assignment to have happened first.
        /// </summary>
        public static ModelInstance Instance 
        {
            get 
            {
                if (_instance == null)
                {
                    _instance =  new ModelInstance();
                }
                return _instance;
            }
        }
    }
}
