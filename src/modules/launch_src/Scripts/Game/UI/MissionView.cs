/*
 * Mission panel with a daily tab and a normal tab. OnMission slides it open or shut,
 * SetMissionList builds one row per listed mission into the two grids, and the rows report claims
 * back through OnGetAward. Mission state codes from missionData decide everything: 2000 or more is
 * left out, 1000 to 1999 counts as claimable for GetAllAward, and lower values are shown with
 * progress text. Counts arriving through RefreshDailyMissionNum and RefreshMissionNum drive the
 * tab badges and the claim-all button, and ShowDailyList or ShowNormalList re-run them whenever
 * the tab changes. Daily rows also show a countdown that refreshes while the daily tab is visible.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using shaco.Base;

namespace Alsanor.Hex4
{
	public class MissionView : WireableView, IMissionView
	{
		public GameObject missionPrefab;
		public UIGrid normalGrid;
		public UIGrid dailyGrid;

		public GameObject tab1;
		public GameObject tab2;

		public GameObject tabBg1;
		public GameObject tabBg2;

		public GameObject missionNode;

		public UIScrollView scrollView;
		public Animation animationController;

		public UILabel num_label1;
		public GameObject num_tip1;
		public GameObject ten_plus1;

		public UILabel num_label2;
		public GameObject num_tip2;
		public GameObject ten_plus2;

		/// <summary>
		/// Collider x position used while the panel is open; closing sets it back to 0.
		/// </summary>
		int OFFSET_X = 1100;

		public GameObject colliderObj;
		public GameObject getAllBt;

		public UILabel timeLabel;
		public GameObject bg;
		public string timeTitleStr {private get; set;}
		public string progressStr {private get; set;}
		public string missionAwardStr {private get; set;}

		private IMissionConfigList missionConfigs;
		private MissionData missionData;
		private IRewardDic rewardDic;


		public event System.Action onCancel;
		public event Action<IReward ,bool,IMissionConfig> onGetAward;
		public event Action onRefreshMissionNum;
		public event Action onMission;
		public event Action<bool> onEnableMap;
		public event Action<int> onGetAllAward;

		/// <summary>
		/// Maps each mission id to its row object. SetMissionList fills it, and it is used to hide
		/// rows when rewards are claimed.
		/// </summary>
		Dictionary<int ,GameObject> missionDic = null;

		List<MissionItemView> freshList = null;

		GameObject currentNode = null;

		GameObject lastNode = null;

		float lastFreshTime = 0;

		/// <summary>
		/// True only while the daily tab is shown; it gates the countdown refresh in FixedUpdate.
		/// </summary>
		bool doFresh = false;
		int normalMissionNum = 0;
		bool isNormalMission = false;
		int dailyMissionNum = 0;

		ILocalizationService localService;

		void Start()
		{
			bg.SetActive(false);
			colliderObj.SetActive(false);
		}

		bool isOpen = false;

		/// <summary>
		/// The last counts passed to the badge refresh methods, clamped to zero. They decide
		/// whether the claim-all button shows.
		/// </summary>
		int DailyMissionNum = 0;
		int MissionNum = 0;

		void Init()
		{
			ShowDailyList();

			missionNode.SetActive(true);

			doFresh = false;
			lastFreshTime = 0;
		}
		void Clear()
		{
			normalMissionNum = 0;
			dailyMissionNum = 0;
			// The counters are reset even when the lock fails, but onCancel runs only if the lock
			// succeeds.
			if(LockUI(0.4f) == false) return;

			doFresh = false;
			onCancel();
		}

		public void OnEsc()
		{
			if (LockUI(0.4f) == false) {
				return;
			}

			// Closing plays the open clip backwards from its end, so the slide-out mirrors the
			// slide-in.
			if(isOpen)
			{
				animationController["Mission"].speed = -1;
				animationController["Mission"].time = animationController["Mission"].length;
				animationController.wrapMode = WrapMode.Once;

				animationController.Play("Mission");
				isOpen = false;
				colliderObj.transform.localPosition = new Vector3(0, colliderObj.transform.localPosition.y, colliderObj.transform.localPosition.z);
				colliderObj.SetActive(false);

				Clear();
				StartCoroutine(DelayInvoke(()=>{
					bg.SetActive(false);
				}, 0.5f));
				Loom.QueueOnMainThread(()=>{
					onEnableMap(true);
				},0.3f);
			}
		}

		public void OnMission()
		{
			if (LockUI(0.8f) == false) {
				return;
			}

			// The toggle runs 0.5 s later on the main thread and chooses open or close from isOpen
			// at that moment.
			Loom.QueueOnMainThread(()=>{
				if(isOpen)
				{
					onEnableMap(true);

					animationController["Mission"].speed = -1;
					animationController["Mission"].time = animationController["Mission"].length;
					animationController.wrapMode = WrapMode.Once;

					animationController.Play("Mission");
					isOpen = false;
					colliderObj.transform.localPosition = new Vector3(0, colliderObj.transform.localPosition.y, colliderObj.transform.localPosition.z);
					colliderObj.SetActive(false);

					Clear();

					StartCoroutine(DelayInvoke(()=>{
						bg.SetActive(false);
					}, 0.5f));
				}
				else
				{
					// Opening always lands on the daily tab through Init, before the map is
					// disabled and onMission is raised.
					bg.SetActive(true);

					Init();
					onEnableMap(false);
					onMission();

					animationController["Mission"].speed = 1;
					animationController["Mission"].time = 0;
					animationController.wrapMode = WrapMode.Once;

					animationController.Play("Mission");
					isOpen = true;

					scrollView.ResetPosition();

					colliderObj.transform.localPosition = new Vector3(OFFSET_X, colliderObj.transform.localPosition.y, colliderObj.transform.localPosition.z);
					colliderObj.SetActive(true);
				}
			},0.5f);
		}

		public void SetMissionList(IMissionConfigList missionConfigs, MissionData missionData, IRewardDic rewardDic, ILocalizationService localServiceParam)
		{
			// Both grids are cleared and rebuilt on every call, so no rows from an earlier list
			// remain.
			missionDic = new Dictionary<int, GameObject>();
			freshList = new List<MissionItemView>();

			this.missionConfigs = missionConfigs;
			this.missionData = missionData;
			this.rewardDic = rewardDic;


			localService = localServiceParam;
			NGUITools.DestroyChildren(normalGrid.transform);

			IList<IMissionConfig> configs = missionConfigs.MissionConfigs;

			int state = 0;
			List<int>  normalMissionids = new List<int>();
			List<int> invalidIds = new List<int>();

			// Walks mission chains in config order. A mission whose state is 1000 or more adds its
			// nextMission to the list, and one below 1000 marks its nextMission invalid. An id
			// that is already invalid is skipped but still invalidates its own successor. Example:
			// A(next B) at 1000, B(next C) at 500 and C(next 0) list A and B, while C and 0 end up
			// invalid.
			foreach (IMissionConfig config in configs)
			{
				state = missionData.GetMissionData(config.id);
				// Missions at 2000 or more are skipped here, so their successors are listed only
				// through their own entries.
				if (state >= 2000) {
					continue;
				}

				if (normalMissionids.Contains(config.id) == false && invalidIds.Contains(config.id) == false) {
					normalMissionids.Add(config.id);
					if (state >= 1000) {
						if(normalMissionids.Contains(config.nextMission) == false)
						{
							normalMissionids.Add(config.nextMission);
						}
						if(invalidIds.Contains(config.nextMission))
						{
							invalidIds.Remove(config.nextMission);
						}
					} else {
						if (invalidIds.Contains(config.nextMission) == false) {
							invalidIds.Add(config.nextMission);
						}

						if(normalMissionids.Contains(config.nextMission))
						{
							normalMissionids.Remove(config.nextMission);
						}
					}
				} else {
					if (normalMissionids.Contains(config.id)) {
						if (state >= 1000) {
							if(normalMissionids.Contains(config.nextMission) == false)
							{
								normalMissionids.Add(config.nextMission);
							}
							if(invalidIds.Contains(config.nextMission))
							{
								invalidIds.Remove(config.nextMission);
							}
							continue;
						} else {
							if (invalidIds.Contains(config.nextMission) == false) {
								invalidIds.Add(config.nextMission);
							}

							if(normalMissionids.Contains(config.nextMission))
							{
								normalMissionids.Remove(config.nextMission);
							}
						}
					} else {
						if (invalidIds.Contains(config.nextMission) == false) {
							invalidIds.Add(config.nextMission);
						}

						if(normalMissionids.Contains(config.nextMission))
						{
							normalMissionids.Remove(config.nextMission);
						}
					}
				}
			}

			List<int> normalMissionidResult = new List<int>();

			for (int i = 0; i < normalMissionids.Count; i++) {
				int missionId = normalMissionids[i];
				// Drops duplicates and ids of 0 or below, so a chain end with nextMission 0 adds
				// no row.
				if (missionId > 0 && normalMissionidResult.Contains(missionId) == false) {
					normalMissionidResult.Add(missionId);
				}
			}

			for (int i = 0; i < normalMissionidResult.Count; i++) {

				state = missionData.GetMissionData(normalMissionidResult[i]);
				if (state >= 2000) {

					continue;
				}
				IMissionConfig mission = missionConfigs.GetMission (normalMissionidResult[i]);
				GameObject missionItem = NGUITools.AddChild (normalGrid.gameObject, missionPrefab);
				missionItem.transform.localScale = new Vector3 (0.87f, 0.87f, 1);
				missionItem.SetActive (true);
				MissionItemView itemInfo = missionItem.GetComponent<MissionItemView>();
				itemInfo.getAward = OnGetAward;
				mission.missionName = localService.GetText(mission.missionKey);
				itemInfo.SetMissionInfo (mission, state, rewardDic.GetItemByID(mission.packId), progressStr);
				// The row name encodes the state band: id 15 at state 1200 becomes "1015", and at
				// state 300 it becomes "2015".
				itemInfo.name = (mission.id + (state >= 1000 ? 1000 : 2000)).ToString();
				missionDic[mission.id] = missionItem;
				normalMissionNum++;

			}

			normalGrid.repositionNow = true;

			NGUITools.DestroyChildren(dailyGrid.transform);
			configs = missionConfigs.DailyMissionConfigs;
			GameObject dailyMissionItem;
			MissionItemView dailyItemInfo;
			foreach (IMissionConfig config in configs) {
				state = missionData.GetMissionData (config.id);

				if (state >= 2000) {
					continue;
				}

				dailyMissionItem = NGUITools.AddChild (dailyGrid.gameObject, missionPrefab);
				dailyMissionItem.transform.localScale = new Vector3 (0.87f, 0.87f, 1);
				dailyMissionItem.SetActive (true);
				dailyItemInfo = dailyMissionItem.GetComponent<MissionItemView>();
				dailyItemInfo.getAward = OnGetAward;

				config.missionName = localService.GetText(config.missionKey);
				// Claimable daily rows get timeTitleStr as their text; the rest get progressStr.
				dailyItemInfo.SetMissionInfo (config, state, rewardDic.GetItemByID(config.packId), state >= 1000 ? timeTitleStr :  progressStr);

				dailyItemInfo.name = (config.id + (state >= 1000 ? 1000 : 2000)).ToString();

				missionDic[config.id] = dailyMissionItem;

				if (state >= 1000) {
					freshList.Add(dailyItemInfo);
				}
				dailyMissionNum++;
			}
				
			dailyGrid.repositionNow = true;

			FreshTimeLabel();
		}
		void OnGetAward(IMissionConfig mission, IReward reward)
		{
			int missionId = mission.id;

			// Clicks for ids with no row are ignored, and the UI lock then blocks repeat claims
			// for 1.5 s.
			if (missionDic.ContainsKey (missionId) == false)
				return;

			if (LockUI(1.5f) == false) {
				return;
			}

			// Marks the mission state 2 locally and hides the row before raising the events. Both
			// grids are repositioned because the row may sit in either one.
			missionData.SetMissionState (missionId, 2);
			missionDic [missionId].SetActive(false);

			normalGrid.repositionNow = true;
			dailyGrid.repositionNow = true;

			onGetAward(reward, true, mission);
			onRefreshMissionNum();
		}

		void FreshTimeLabel()
		{
			lastFreshTime = Time.realtimeSinceStartup;

			string timeStr = "";

			System.DateTime time = System.DateTime.Now;
			// Shows the hours and minutes left until local midnight: at 14:25 it shows "09:34".
			int normalHour = 23 - time.Hour;
			timeStr = normalHour.ToString ("D2") + ":" + (59 - time.Minute).ToString ("D2");

			timeLabel.text = timeStr;
		}

		void FixedUpdate()
		{
			float t = Time.realtimeSinceStartup;
			// Recomputes at most every 20 s of real time, and only while doFresh is set.
			if (doFresh && t - lastFreshTime > 20) {
				FreshTimeLabel();
			}
		}

		public void GetAllAward()
		{
			if(LockUI(0.4f) == false)
			{
				return;
			}
			// After 0.2 s, hides every row in the visible tab's list whose state is 1000 to 1999;
			// missionData is not changed here.
			StartCoroutine(DelayInvoke(()=>{
				IList<IMissionConfig> configs;

				if(dailyGrid.gameObject.activeSelf)
				{
					configs = missionConfigs.DailyMissionConfigs;
				}
				else
				{
					configs = missionConfigs.MissionConfigs;
				}

				int state = 0;
				int count = 0;
				foreach (IMissionConfig config in configs)
				{
					state = missionData.GetMissionData(config.id);
					if(state < 1000 || state >= 2000 )
					{
						continue;
					}
					if(missionDic.ContainsKey(config.id))
					{
						missionDic[config.id].SetActive(false);
					}
					count++;
				}
				// With no claimable rows, nothing is raised and the grid is not repositioned.
				if(count == 0)
				{
					return;
				}

				if(dailyGrid.gameObject.activeSelf)
				{
					dailyGrid.repositionNow = true;
				}
				else
				{
					normalGrid.repositionNow = true;
				}
				scrollView.ResetPosition();
				// The handler gets 0 for the normal tab and 1 for the daily tab.
				if(normalGrid.gameObject.activeInHierarchy)
				{
					onGetAllAward(0);
				}
				else
				{
					onGetAllAward(1);
				}
			},0.2f));

		}

		void Close()
		{


			if (LockUI(0.4f) == false) {
				return;
			}
			StartCoroutine(DelayInvoke(onCancel, 0.2f));

		}


		public void ShowMission()
		{
		}

		public void OnPressDailyList(){

			if(DefaultButton.audioService != null)
				DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);

			OnShowDailyList ();
		}

		public void OnShowDailyList(){
			
			if(!isNormalMission)return;
			ShowDailyList ();

			scrollView.ResetPosition();
		}
		public void OnPressShowNormalList(){
			if(DefaultButton.audioService != null)
				DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);

			OnShowNormalList ();
		}

		public void OnShowNormalList(){
			
			if(isNormalMission)return;

			if(DefaultButton.audioService != null)
				DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);
			
			ShowNormalList ();

			scrollView.ResetPosition();
		}

		/// <summary>
		/// 刷新每日任务未领取数量  
		/// </summary>
		public void RefreshDailyMissionNum(int num){

			// The daily badge is hidden while the daily tab is shown or when the count is zero or
			// less, and the stored count is clamped at 0.
			if(num <= 0 || !isNormalMission){
				num_tip1.SetActive(false);
				ten_plus1.SetActive(false);
				DailyMissionNum = Math.Max(0, num);
			}else{
				num_tip1.SetActive(true);
				num_label1.text = num.ToString();

				// Counts of 10 or more show "9" plus the ten_plus marker, so 12 appears as 9 with
				// the plus sign.
				if(num >= 10){
					num_label1.text = "9";
					ten_plus1.SetActive(true);
				}else{
					ten_plus1.SetActive(false);
				}
				DailyMissionNum = num;
			}

			// Claim-all shows only when the visible tab's stored count is above zero.
			getAllBt.SetActive(!isNormalMission ? DailyMissionNum > 0 : MissionNum > 0);
		}

		public void RefreshMissionNum(int num){

			// Mirrors the daily badge: the normal-tab badge is hidden while the normal tab is
			// shown.
			if(num <= 0 || isNormalMission){
				num_tip2.SetActive(false);
				ten_plus2.SetActive(false);
				MissionNum = Math.Max(0, num);
			}
			else{
				num_tip2.SetActive(true);
				num_label2.text = num.ToString();

				if(num >= 10){
					num_label2.text = "9";
					ten_plus2.SetActive(true);
				}else{
					ten_plus2.SetActive(false);
				}
				MissionNum = num;
			}

			getAllBt.SetActive(!isNormalMission ? DailyMissionNum > 0 : MissionNum > 0);
		}

		private void ShowNormalList(){
			isNormalMission = true;
			tab1.SetActive(false);
			tab2.SetActive(true);

			tabBg1.SetActive(true);
			tabBg2.SetActive(false);

			normalGrid.gameObject.SetActive(true);
			normalGrid.repositionNow = true;

			dailyGrid.gameObject.SetActive(false);

			doFresh = false;

			getAllBt.SetActive(isNormalMission ? MissionNum > 0 : DailyMissionNum >0);

			// Running both badge refreshes again after isNormalMission flips hides the badge of
			// the tab now shown and reveals the other one.
			RefreshDailyMissionNum(DailyMissionNum);

			RefreshMissionNum(MissionNum);

			timeLabel.gameObject.SetActive(false);
		}

		private void ShowDailyList(){

			isNormalMission = false;
			tab1.SetActive (true);
			tab2.SetActive (false);

			tabBg1.SetActive(false);
			tabBg2.SetActive(true);

			normalGrid.gameObject.SetActive (false);
			dailyGrid.gameObject.SetActive (true);
			dailyGrid.repositionNow = true;

			// Turns on the countdown refresh in FixedUpdate; ShowNormalList turns it off.
			doFresh = true;

			getAllBt.SetActive(isNormalMission ? MissionNum > 0 : DailyMissionNum >0);

			RefreshDailyMissionNum(DailyMissionNum);

			RefreshMissionNum(MissionNum);

			timeLabel.gameObject.SetActive(true);
		}
	}
}
