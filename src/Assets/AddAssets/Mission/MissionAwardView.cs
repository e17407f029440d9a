/*
 * Claims every reward that is ready on a mission list and shows each claimed reward as a row in a
 * grid. SetMissionList supplies the configs, progress store, reward table and localization, and it
 * must run before GetAllAward, which reads all four. GetAllAward marks each claimable mission as
 * claimed, raises onGetAward and fills a row. If anything was claimed, it then raises
 * onRefreshMissionNum once. Close ignores repeat presses for a second, then raises onCancel and
 * clears the rows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Alsanor.Hex4;
using shaco.Base;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {
    /// <summary>
    /// Mission 奖励界面
    /// </summary>
    public class MissionAwardView : WireableView, IMissionAwardView {


        const float BUTTON_CLICK_ANIMATION_TIME = 1f;
        const float BUTTON_CLICK_LOCK_TIME = 1f;

        public GameObject rewardPrefab;
        public GameObject rewardNode;

        public UIGrid rewardGrid;

        #region Delegate
        /// <summary>
        /// Each event here uses synchronized add and remove that forward to a private delegate, and
        /// the class raises that delegate directly.
        /// </summary>
        public event Action onCancel {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.cancelHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.cancelHandler -= value; }
        }

        event Action cancelHandler;

        public event Action<IReward, bool, IMissionConfig> onGetAward {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.getAwardHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.getAwardHandler -= value; }
        }

        event Action<IReward, bool, IMissionConfig> getAwardHandler;

        public event Action onRefreshMissionNum {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.refreshMissionNumHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.refreshMissionNumHandler -= value; }
        }

        event Action refreshMissionNumHandler;

        public event Action<bool> onEnableMap {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.enableMapHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.enableMapHandler -= value; }
        }

        event Action<bool> enableMapHandler;
        #endregion

        private IMissionConfigList missionConfigs;
        private MissionData missionData;
        private IRewardDic rewardDic;

        private ILocalizationService localService;

        public bool isDailyMission { private get; set; }

        public void SetMissionList(IMissionConfigList missionConfigs, MissionData missionData,
                                   IRewardDic rewardDic, ILocalizationService localServiceParam) {
            this.missionConfigs = missionConfigs;
            this.missionData = missionData;
            this.rewardDic = rewardDic;
            this.localService = localServiceParam;
        }



        /// <summary>
        /// 按下了领取按钮
        /// </summary>
        public void GetAllAward() {

            // Rows from an earlier claim are removed first, so the grid shows only this call's
            // rewards.
            NGUITools.DestroyChildren(rewardGrid.transform);
            IList<IMissionConfig> missions;
            if (isDailyMission) {
                missions = missionConfigs.DailyMissionConfigs;
            } else {
                missions = missionConfigs.MissionConfigs;
            }

            int missionAwardState = 0;

            int indexOfReward = 0;
            foreach (var con in missions) {
                missionAwardState = missionData.GetMissionData(con.id);
                // A stored value packs state times 1000 plus progress, so only 1000 to 1999 (state
                // 1) is claimable; e.g. 1003 is claimed, while 2000 and 999 are skipped.
                if (missionAwardState < 1000 || missionAwardState >= 2000) {
                    continue;
                }

                // The state is written before the event is raised, so listeners already see the
                // mission as claimed.
                missionData.SetMissionState(con.id, (int)MissionState.GOT);

                GameObject obj = NGUITools.AddChild(rewardGrid.gameObject, rewardPrefab);
                obj.SetActive(true);
                MissionRewardItem missionReward = obj.GetComponent<MissionRewardItem>() as MissionRewardItem;
                IReward reward = rewardDic.GetItemByID(con.packId);
                // The localized description is written onto the reward object itself before it is
                // passed on and shown.
                reward.desc = localService.GetText(reward.desc_key);
                getAwardHandler(reward, false, con);

                missionReward.SetRewardInfo(reward, con.missionName, con);
                indexOfReward++;
            }

            // If nothing was claimed, the grid is not repositioned and onRefreshMissionNum is not
            // raised.
            if (indexOfReward == 0) {
                return;
            }

            rewardGrid.Reposition();

            refreshMissionNumHandler();

        }

        public void Close() {
            if (!LockUI(BUTTON_CLICK_LOCK_TIME)) {
                return;
            }

            // onCancel fires after the delay, and the rows are cleared after the handler returns.
            StartCoroutine(DelayInvoke(() => {
                cancelHandler();
                NGUITools.DestroyChildren(rewardGrid.transform);
            }, BUTTON_CLICK_LOCK_TIME));
        }

        public void UpOutBounds() {
        }

        protected IEnumerator DelayInvoke(Action act, float delay = 1f) {
            yield return new WaitForSeconds(delay);
            if (act != null) {
                act();
            }
        }

        bool _isAcceptInput = true;
        /// <summary>
        /// The first call returns true and blocks input for delayTime seconds; later calls return
        /// false until ResetInput runs. ResetInput is scheduled by its name as a string, so
        /// renaming that method stops input from reopening.
        /// </summary>
        protected bool LockUI(float delayTime = 1f) {
            if (_isAcceptInput) {
                _isAcceptInput = false;
                Invoke("ResetInput", delayTime);
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Reopens input at once; a ResetInput already scheduled by LockUI still runs later.
        /// </summary>
        protected void UnlockUI() {
            _isAcceptInput = true;
        }
        void ResetInput() {
            _isAcceptInput = true;
        }
    }
}
