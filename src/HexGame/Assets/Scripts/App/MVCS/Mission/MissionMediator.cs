/*
 * Mediates the main mission screen. OnMission re-checks goal progress, firing MissionDoneSignal
 * for goals it finds met, and marks the all-daily goal. It then fills the view's texts, list and
 * reward counts. Claims credit the user, are tracked and saved. Getting all awards stores the
 * award type in commonArgs and opens the award screen. needSave links OnMission and OnGetAward to
 * Cancel, which saves only when it is set.
 */
using System;
using Alsanor.Strange.Mediators;
using Pitaya.Services;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class MissionMediator : Mediator<IMissionView> {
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
		public TrackMissionSignal trackMissionSignal{get;set;}
		[Inject]
		public TrackFunnelSignal trackFunnel{get;set;}


		[Inject]
		public IAudioService audioService { get; set; }
		[Inject]
		public ILocalizationService localizationService { get; set; }
		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }

		[Inject]
		public UpdateEventShopCurrency updateEventCurrency { get; set; }
		[Inject]
		public EscSignal escSignal{ get; set; } 

		[Inject]
		public MissionDoneSignal missionDownSignal{ get; set; } 

		[Inject]
		public IGachaItemDic gachaItemDic { get; set; }


		public override void OnRegister() {
			view.onCancel += Cancel;
			view.onGetAward += OnGetAward;
			view.onRefreshMissionNum += OnRefreshMissionNum;
			view.onEnableMap += OnEnableMap;
			view.onMission += OnMission;
			view.onGetAllAward += OnGetAllAward;
			refreshMissionSignal.AddListener(RefreshViewMissionNum);
			escSignal.AddListener (OnEsc);
			base.OnRegister();
		}

		/// <summary>
		/// Undoes every subscription made in OnRegister, including both signal listeners.
		/// </summary>
		public override void OnRemove() {
			view.onCancel -= Cancel;
			view.onGetAward -= OnGetAward;
			view.onRefreshMissionNum -= OnRefreshMissionNum;
			view.onEnableMap -= OnEnableMap;
			view.onMission -= OnMission;
			view.onGetAllAward -= OnGetAllAward;
			refreshMissionSignal.RemoveListener(RefreshViewMissionNum);
			base.OnRemove();
			escSignal.RemoveListener (OnEsc);
		}

		/// <summary>
		/// Set by a claim or by the new-day check in OnMission, and cleared by Cancel.
		/// </summary>
		private bool needSave = false;
		private void OnEsc(){
			view.OnEsc ();
		}

		void OnEnableMap(bool value) {
			audioService.Play(AudioId.MissionOpen, true);
			forceWorldMapDragSignal.Dispatch(value,"Mission");
		}

		/// <summary>
		/// The stored type is popped by the award screen when it shows, and 1 there means daily
		/// missions.
		/// </summary>
		void OnGetAllAward(int type){
			commonArgs.AddArg ("AllAwardType", type);
			managedViewEvent.Dispatch("!MissionAwards");
			audioService.Play(AudioId.MissionAwardGet, true);
		}

		/// <summary>
		/// Only goal types 1, 2 and 9 are checked. Types 1 and 2 fire only while the stored mission
		/// value is below 1000. Type 9 ignores the stored value.
		/// </summary>
		void CheckMissionState(){
			var mcList = missionConfigs.MissionConfigs;
			for (int i = 0; i < mcList.Count; i++) {
				var mc = mcList [i];
				// Fires when the user has the mini level goalPara2 or has reached it. For example,
				// goalPara2 20 with maxLevelIndex 25 dispatches MissionVO(1, 20, 1).
				if (mc.goalType == 1) {
					int currV = user.missionData.GetMissionData (mc.id);
					if (currV < 1000) {
						bool hasMini = user.miniLevelData.HasMiniLevel (mc.goalPara2);
						if (hasMini) {
							missionDownSignal.Dispatch (new MissionVO (1, mc.goalPara2, 1));
						} else {
							if (user.maxLevelIndex >= mc.goalPara2) {
								missionDownSignal.Dispatch (new MissionVO (1, mc.goalPara2, 1));
							}
						}
					}

				} else if (mc.goalType == 2) {
					int currV = user.missionData.GetMissionData (mc.id);
					if (currV < 1000) {
						// For example, stars [3, 2, 3] sum to 8, so with goalPara1 8 it dispatches
						// MissionVO(2, 0, 8, true).
						int totalStars = GetStarNum();
							if (totalStars >= mc.goalPara1) {
							missionDownSignal.Dispatch (new MissionVO (2, 0, totalStars,true));
							}
					}

				
				}else if (mc.goalType == 9) { // gacha
					// Fires when the current gacha pool has no new item left, passing goalPara1.
					bool hasNew = user.gachaData.HasNewItemOfPool(gachaItemDic.GetGachaItemsByPoolID(user.gachaData.currentGachaPoolID));
					if (!hasNew) {
							missionDownSignal.Dispatch (new MissionVO (9, 0, mc.goalPara1));
					}
				}
			}
			CheckAllDailyMission ();
		}

		/// <summary>
		/// Once the all-done entry holds 1000 or more, the daily list is not checked again. Daily
		/// missions of missionType 2 are skipped. Any other daily mission below 1000 stops the
		/// check. If every counted mission passes, or none is counted, the entry is set to 1001.
		/// </summary>
		void CheckAllDailyMission(){
			MissionData md = user.missionData;
			int a = md.GetMissionData (missionConfigs.missionAllDoneId);
			if (a >= 1000) {
				return;
			}
			var dmc = missionConfigs.DailyMissionConfigs;
			foreach (var d in dmc) {
				if (d.missionType == 2)
					continue;
				a = md.GetMissionData (d.id);
				if (a < 1000) {
					return;
				}
			}
			md.SetMissionData (missionConfigs.missionAllDoneId, 1000+1);
		}


		/// <summary>
		/// Sums all level stars, giving 0 for an empty list.
		/// </summary>
		int GetStarNum(){
			int num = 0;
			for (int i = 0; i < user.levelStars.Count; i ++) {
				num += user.levelStars[i];
			}
			return num;
		}

		/// <summary>
		/// Goal checks run before the view is filled, so any data they change can be shown.
		/// </summary>
		public void OnMission() {
			CheckMissionState ();
			// Overwrites needSave rather than combining it, which drops an unsaved claim flag.
			needSave = user.missionData.CheckIsNewDay(missionConfigs);
			view.progressStr = localizationService.GetText("mission_progress", new object[]{});
			view.timeTitleStr = localizationService.GetText("mission_time", new object[]{});
			view.SetMissionList(missionConfigs, user.missionData, rewardDic, localizationService);
			view.RefreshMissionNum(user.missionData.GetRewardCount (missionConfigs.MissionConfigs));
			view.RefreshDailyMissionNum(user.missionData.GetRewardCount (missionConfigs.DailyMissionConfigs));
			view.missionAwardStr = localizationService.GetText("mission_getreward", new object[]{});

			// The funnel step is only tracked while maxLevelIndex is 36 or lower.
			if(user.maxLevelIndex <= 36)
			{
				trackFunnel.Dispatch(1252, "mission button pushed");
			}

		}

		/// <summary>
		/// Refreshes this view directly, then dispatches the signal. This mediator's own listener
		/// also receives it, so RefreshViewMissionNum runs twice.
		/// </summary>
		void OnRefreshMissionNum() {
			RefreshViewMissionNum ();
			refreshMissionSignal.Dispatch();
		}

		void RefreshViewMissionNum(){
			view.RefreshMissionNum(user.missionData.GetRewardCount (missionConfigs.MissionConfigs));
			view.RefreshDailyMissionNum(user.missionData.GetRewardCount (missionConfigs.DailyMissionConfigs));
		}

		/// <summary>
		/// Credits the reward just as the award screen does. The sound plays only with the confirm,
		/// and every claim is tracked as "completed" with the user's max level.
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
			if(showConfirm)
			{
				audioService.Play(AudioId.MissionAwardGet, true);
				ShowAwardConfirm(reward, mission);
			}

			TrackMission.TrackMissionData trackMissionData= new TrackMission.TrackMissionData{
				mission_id = mission.id,
				action_made = "completed",
				lvl = user.maxLevelIndex,
				mission_type = mission.missionType,
			};
			trackMissionSignal.Dispatch(trackMissionData);

			saveUser.Dispatch( false);
		}

		/// <summary>
		/// Unlike the award screen, this also sets an icon for gacha tickets, and event currencies
		/// use the reward's own icon.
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
			} else if (RewardType.GACHA_TICKET == reward.type ) {
				commonConfirmContext.icon = "hud_ga_icon";
			}
			else if (RewardType.GACHA_SKINCURRENCY == reward.type || RewardType.GACHA_LEVELCURRENCY == reward.type ||reward.type==RewardType.GACHA_AVATARCURRENCY ) {
				commonConfirmContext.icon = reward.icon;
			}
			commonConfirmContext.num = reward.GetMissionRewardNum(mission);
			commonConfirmContext.btnLabel = localizationService.GetText("code_ok", new object[]{});
			commonConfirmContext.state = CommonConfirmState.CLOSE_ONLY;
			managedViewEvent.Dispatch("!ShowCommonView");
		}

		/// <summary>
		/// Saves at most once per pending flag. Unlike the award screen, it sends no close event.
		/// </summary>
		void Cancel() {
			if (needSave) {
				saveUser.Dispatch(false);
				needSave = false;
			}
		}
	}
}
