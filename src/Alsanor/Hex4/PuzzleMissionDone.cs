/*
 * Checks puzzle missions against the finished round and grants puzzle pictures. Execute caches the
 * fighting avatar's item ids, its mini character, the level and the level index in fields that the
 * checks read. It then runs a fixed sequence of mission types. One CheckPuzzleMission overload
 * gathers objective counts over a config's item types or colours; the other applies a single count
 * that has already been computed. When a goal is met, the stored progress is removed, and the
 * picture plus any page or book awards are granted. If several pictures are granted, newPicId
 * keeps the last one. ShowNewPic then queues the save and the picture popup with delays.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class PuzzleMissionDone : Command
	{
		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IMissionConfigList missionConfigs { get; set; }
		[Inject]
		public IPuzzleMissionConfigList puzzleMissionConfigs { get; set; }

		[Inject]
		public IRewardDic rewardDic { get; set; }

		[Inject]
		public IObjectives objectives { get; set; }
		[Inject]
		public IScore score { get; set; }
		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }
		[Inject]
		public IBoss boss { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }
		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public ICharacterInfoList characterInfoList { get; set; }

		[Inject]
		public TrackPuzzleSignal trackPuzzleSignal {get;set;}
		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

		int newPicId;
		ILevel currLevel;
		int currLevelIndex;
		List<int> gotIds;
		int miniChar;
		/// <summary>
		/// Reset at the start of each Execute. Any config that passes the filters sets it to true.
		/// </summary>
		bool needSave = false;

		public override void Execute()
		{
			needSave = false;
			// prepare
			gotIds = user.avatarData.GetItemIDOfAvatar (user.avatarData.currentFightAvatarID);
			miniChar = characterInfoList.GetCharacterByID (user.avatarData.currentFightAvatarID).miniChar;
			newPicId = 0;
			currLevel = levelList.level;
			currLevelIndex = levelList.currentLevelIndex;

			// do mission_puzzle check
			CheckPuzzleMission (1, false, false);
			CheckPuzzleMission (101, false, true);
			CheckPuzzleMission (2, true, false);
			CheckPuzzleMission (3, false, true);

			CheckPuzzleMission (4, 0, objectives.GetTotalSkillCount());
			CheckPuzzleMission (5, 0, score.amountBySkill);
			// The score is added to passive-skill data only for won rounds. This happens between
			// mission checks.
			if (roundStats.result == RoundStats.Result.Won) {
				passiveSkillDataPerRound.AddScore (score);
			}
			CheckPuzzleMission (6, 0, score.amount);

			CheckPuzzleMission (7, 0, roundStats.amountCascadesMax);
			if (currLevel.hasBoss) {
				CheckPuzzleMission (8, 0, objectives.GetTypeCount (ItemTypeId.BossHit));
				CheckPuzzleMission (9, 0, BossView.stunnedTimes);
			}
			// The mission parameter is the 1-based level number, which configs can match through
			// goalPara2.
			CheckPuzzleMission (10, currLevelIndex+1, roundStats.score);
			if (roundStats.result == RoundStats.Result.Won) {
				CheckPuzzleMission (11, currLevelIndex+1, 1);
			}
			CheckPuzzleMission (100, false, false);

			ShowNewPic (newPicId);
		}

		void CheckPuzzleMission(int mission_type, bool one_move, bool plus)
		{
			IList<IPuzzleMissionConfig> puzzleMissionList = puzzleMissionConfigs.GetPuzzleMissionListByType(mission_type);
			MissionData mData = user.missionData;
			int tmp_count = 0;
			int tmp_value = 0;
			foreach (IPuzzleMissionConfig config in puzzleMissionList) {
				// minLevel and maxLevel are 1-based and inclusive. For example, min 3 and max 5
				// accept indices 2 to 4.
				if (currLevelIndex < config.minLevel - 1 || currLevelIndex >= config.maxLevel) {// exceed
					continue;
				}
				// avatarOnly is compared with the avatar id divided by 1000. An id of 2005 matches
				// avatarOnly 2.
				if (config.avatarOnly != 0 && user.avatarData.currentFightAvatarID / 1000 != config.avatarOnly) {
					continue;
				}
				// This overload skips configs with an empty goalPara2, because it takes its counts
				// from those entries.
				if (config.goalPara2.Count == 0 || user.IsGetPuzzlePic (config.picId) || !CheckItemsIsOK (config.items) || !CheckMiniIsOK (config.mini)) {
					continue;
				}
				int mData_value = mData.GetMissionData(config.id);
				tmp_value = 0;
				tmp_count = 0;
				foreach(int type in config.goalPara2)
				{
					// Entries below 1000 are item types. Entries at 1000 or above are colours
					// offset by 1000, so 1003 reads ColorId 3.
					if(type < 1000){
						if(one_move){
							tmp_value = objectives.GetOMCTypeCount((ItemTypeId)type);
						}else{
							tmp_value = objectives.GetTypeCount((ItemTypeId)type);
						}
					}
					else{
						if(one_move){
							tmp_value = objectives.GetOMCColorCount((ColorId)(type-1000));	
						}else{
							tmp_value = objectives.GetColorCount((ColorId)(type-1000));
						}
					}
					// Sum mode adds the counts. Otherwise the largest one is kept: counts 4 and 7
					// give 11 or 7.
					if(plus){
						tmp_count += tmp_value;
					}else{
						tmp_count = Mathf.Max(tmp_count, tmp_value);
					}
				}

				// countType 1 replaces stored progress with this round's count. Any other type
				// adds to progress across rounds.
				if (config.countType == 1) { // 只追踪一次完成数
					mData_value = tmp_count;
				} else {// 追踪全部完成数
					mData_value += tmp_count;
				}
				// Reaching the goal clears the stored progress. Otherwise the new total is saved
				// for later rounds.
				if (mData_value >= config.goalPara1) {
					mData.RemoveMissionData(config.id);
					user.AddPuzzlePic(config.picId);
					AddPuzzleReward(config.picId, config.totalPic);
					newPicId = config.picId;
					trackPuzzleSignal.Dispatch(new TrackPuzzle.TrackPuzzleData(){
						picId = config.picId
					});
				} else {
					mData.SetMissionData(config.id, mData_value);
				}
				needSave = true;
			}
		}

		void CheckPuzzleMission(int mission_type, int mission_param, int done_times)
		{
			IList<IPuzzleMissionConfig> puzzleMissionList = puzzleMissionConfigs.GetPuzzleMissionListByType(mission_type);
			MissionData mData = user.missionData;
			foreach (IPuzzleMissionConfig config in puzzleMissionList) {
				if (currLevelIndex < config.minLevel - 1 || currLevelIndex >= config.maxLevel) {// 必须 min <= index <= max
					continue;
				}
				if (config.avatarOnly != 0 && user.avatarData.currentFightAvatarID / 1000 != config.avatarOnly) {
					continue;
				}
				// An empty goalPara2 accepts any parameter. Otherwise the parameter must be listed
				// in it.
				if (config.goalPara2.Count > 0 && !config.goalPara2.Contains (mission_param)) {
					continue;
				}
				if (user.IsGetPuzzlePic (config.picId) || !CheckItemsIsOK (config.items) || !CheckMiniIsOK (config.mini)) {
					continue;
				}
				int mData_value=mData.GetMissionData(config.id);

				if (config.countType == 1) { // 只追踪一次完成数
					mData_value = done_times;
				} else {// 追踪全部完成数
					mData_value += done_times;
				}
				if (mData_value >= config.goalPara1) {
					mData.RemoveMissionData(config.id);
					user.AddPuzzlePic(config.picId);
					AddPuzzleReward(config.picId, config.totalPic);
					newPicId = config.picId;
					trackPuzzleSignal.Dispatch(new TrackPuzzle.TrackPuzzleData(){
						picId = config.picId
					});
				} else {
					mData.SetMissionData(config.id, mData_value);
				}
				needSave = true;
			}
		}
		bool CheckItemsIsOK(List<int> items)
		{
			// An empty list passes. Otherwise every listed item id must be among the avatar's
			// items.
			int item_num = items.Count;
			if (item_num == 0) {
				return true;
			}
			for (int i = 0; i < item_num; i++) {
				if (!gotIds.Contains (items [i])) {
					return false;
				}
			}
			return true;
		}
		bool CheckMiniIsOK(List<int> mini_ls)
		{
			// An empty list passes. If the mini character is listed, the result is whether that
			// mini has been obtained. If it is not listed, the check fails.
			int mini_num = mini_ls.Count;
			if (mini_num == 0) {
				return true;
			}
			for (int i = 0; i < mini_num; i++) {
				if (miniChar == mini_ls [i]) {
					return user.miniLevelData.isMapMiniGot (miniChar);
				}
			}
			return false;
		}
		void AddPuzzleReward(int picId, int totalPic)
		{
			// Page and book come from the picture id. For 1234, the page is 123 and the book is
			// 12. When the page count is exactly 4, award 2000+page is given. Books above 50 get
			// no book award. Otherwise award 1000+book is given once the book total reaches
			// totalPic.
			int page_index = picId / 10;
			if (user.TotalPuzzlePicOfPage (page_index) == 4) {
				user.AddPuzzleAward (2000+page_index);
				int book_index = picId / 100;
				if(book_index > 50){
					return;
				}
				if (user.TotalPuzzlePicOfBook (book_index, 5) >= totalPic) {
					user.AddPuzzleAward (1000+book_index);
				}
			}
		}
		void ShowNewPic(int newPicId)
		{
			// save user
			if (needSave) {
				// Retain keeps the command alive until the save queued for 0.8 seconds later runs.
				// When no new picture follows, that callback also releases it.
				Retain ();
				Loom.QueueOnMainThread (delegate {
					saveUser.Dispatch(true);
					if(newPicId <= 0){
						Release ();
					}
				}, 0.8f);
			}
			// save newPicId & show pic again
			if (newPicId <= 0) {
				return;
			}
			user.newPicId = newPicId;
			// The picture id is written to player prefs right away, before the delayed popup.
			user.SavePlayerPrefs (); // avoid save lose
			Retain ();
			// The popup is queued for 1 second, after the 0.8-second save, and releases the
			// command when it runs.
			Loom.QueueOnMainThread (delegate {
				managedViewEvent.Dispatch ("!ShowNewPuzzle");
				Release ();
			}, 1f);
		}
	}
}
