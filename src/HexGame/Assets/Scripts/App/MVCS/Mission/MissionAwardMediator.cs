/*
 * Runs the mission award screen. On show it fills the view's mission list from the mission configs
 * and the user's mission data, then reads an "AllAwardType" argument to set daily mode. Claimed
 * rewards are added to the user model, diamond and coin results are synced through pitaya, and a
 * user save is dispatched. The needSave flag, set on any claim, makes Cancel dispatch one more
 * save before the close event.
 */
using System;
using Alsanor.Strange.Mediators;
using Pitaya.Services;

namespace Alsanor.Hex4 {
	public class MissionAwardMediator : ManagedMediator<IMissionAwardView> {
		[Inject]
		public ICommonArgs commonArgs { get; set; }
		[Inject]
		public IUser user{ get; set; }
		[Inject]
		public IPitayaService pitaya { get; set; }
		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }
		[Inject]
		public IMissionConfigList missionConfigs { get; set; }
		[Inject]
		public IRewardDic rewardDic { get; set; }
		[Inject]
		public SaveUserSignal saveUser { get; set; }
		[Inject]
		public RefreshMissionSignal refreshMissionSignal { get; set; }
		[Inject]
		public ForceWorldMapDragSignal forceWorldMapDragSignal { get ; set; }

		[Inject]
		public IBoostPurchase boostPurchase { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }
		[Inject]
		public ILocalizationService localizationService { get; set; }

		[Inject]
		public UpdateEventShopCurrency updateEventCurrency { get; set; }

		protected override void WireUp() {
			view.onCancel += Cancel;
			view.onGetAward += OnGetAward;
			view.onRefreshMissionNum += OnRefreshMissionNum;
			view.onEnableMap += OnEnableMap;
			base.WireUp();
		}

		protected override void TearDown() {
			view.onCancel -= Cancel;
			view.onGetAward -= OnGetAward;
			view.onRefreshMissionNum -= OnRefreshMissionNum;
			view.onEnableMap -= OnEnableMap;
			base.TearDown();
		}

		/// <summary>
		/// Set by OnGetAward and cleared by Cancel, so the closing save only happens when something
		/// was claimed since the last cancel.
		/// </summary>
		bool needSave=false;


		protected override void OnShow() {
			OnMission ();
    		// The list is already filled when the flag is read. A stored 1 sets daily mode, any
    		// other number clears it, and no argument leaves isDailyMission unchanged.
    		object i = commonArgs.PopArg("AllAwardType");
    		if (i != null) {
    			view.isDailyMission = (int)i == 1;
    		}
			base.OnShow();
		}


		void OnEnableMap(bool value) {
			forceWorldMapDragSignal.Dispatch(value,"MissionAward");
		}

		public void OnMission() {
			view.SetMissionList(missionConfigs, user.missionData, rewardDic, localizationService);
		}

		void OnRefreshMissionNum() {
			refreshMissionSignal.Dispatch();
		}

		/// <summary>
		/// The amount comes from the reward for this mission. Diamond and coin go through user
		/// handlers, and their results are synced under "MissionR" plus the reward id, so id 7
		/// gives "MissionR7". Hearts and tickets are added directly, and event currencies also
		/// refresh the shop. Any other type grants nothing but still saves.
		/// </summary>
		void OnGetAward(IReward reward, Boolean showConfirm, IMissionConfig mission) {
			needSave = true;
			int num = reward.GetMissionRewardNum(mission);
			if (reward.type == RewardType.DIAMOND) {
				pitaya.syncEcnomicLaw(user.HandleCurrency (num, false), "MissionR" + reward.id);
			} else if (reward.type == RewardType.HEART) {
				user.energy += num;
			} else if (reward.type == RewardType.COIN) {
				pitaya.syncEcnomicLaw(user.HandleCoin (0, 0, num), "MissionR" + reward.id);
			} else if (reward.type == RewardType.GACHA_TICKET) {
				user.gachaData.gachaTicket += num;
			}
			else if (RewardType.GACHA_SKINCURRENCY == reward.type || RewardType.GACHA_LEVELCURRENCY == reward.type ||reward.type==RewardType.GACHA_AVATARCURRENCY ) {
				user.eventShopData.AddEventCurrency (reward.type, num);
				updateEventCurrency.Dispatch ();
			}
			if(showConfirm) {
				ShowAwardConfirm(reward, mission);
			}
			saveUser.Dispatch( false);
		}
		/// <summary>
		/// Fills the shared confirm context and opens it as a close-only dialog. Only diamond,
		/// heart and coin set an icon here.
		/// </summary>
		private void ShowAwardConfirm(IReward reward, IMissionConfig mission) {
			commonConfirmContext.Reset();
			int num = reward.GetMissionRewardNum(mission)*reward.GetMissionRewardNum(mission);
			commonConfirmContext.descLabel = mission.missionName;
			if (reward.type == RewardType.DIAMOND) {
				commonConfirmContext.icon = "hud_d_icon";
			} else if(reward.type == RewardType.HEART) {
				commonConfirmContext.icon = "hud_h_icon";
			} else if(reward.type == RewardType.COIN) {
				commonConfirmContext.icon = "hud_c_icon";
			}
			commonConfirmContext.num = reward.GetMissionRewardNum(mission);
			commonConfirmContext.btnLabel = localizationService.GetText("code_ok", new object[]{});
			commonConfirmContext.state = CommonConfirmState.CLOSE_ONLY;
			managedViewEvent.Dispatch("!ShowCommonView");
		}

		/// <summary>
		/// Saves first, if a claim is pending, and then dispatches the close event.
		/// </summary>
		void Cancel() {
			if (needSave) {
				saveUser.Dispatch(false);
				needSave = false;
			}
			managedViewEvent.Dispatch("!Cancel");
		}
	}
}
