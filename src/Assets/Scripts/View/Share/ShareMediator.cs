/*
 * Defines ShareAward, the claim record for one reward tier, and ShareMediator, which drives the
 * invite-friends screen. When UpdateInviteFriendDataSignal fires, the mediator rebuilds two lists
 * held by the view. Invite-count rewards give one claim per tier once the invite count reaches 3,
 * 10 or 30. Friend-level rewards give one claim per invited friend at or above a level threshold,
 * up to a cap per tier. Claimed counts persist in user.inviteReward, and the claim handlers grant
 * currency or energy through RefreshUI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alsanor.Hex4;
/// <summary>
/// State of one reward tier: num is how many claims can be taken now and leftNum how many remain
/// after those. isDirty is set whenever the record is rebuilt or changed.
/// </summary>
public class ShareAward
{
    public enum State{
        No,
        Avilable,
        Finish
    }
     
    public int num;
    public int leftNum;
    public bool isDirty;

    public State state = State.No;
    public IReward award;
}

namespace Alsanor.Hex4
{
    public class ShareMediator : ManagedMediator<IShareView>
    {
        /// <summary>
        /// Reward ids for the three level tiers, looked up in rewardDic. Their index order matches
        /// levelRewardLimit and LEVEL_1 to LEVEL_3.
        /// </summary>
        private int[] levelReawardID = new int[]{
            1,2,3
        };
        /// <summary>
        /// Reward ids for the three invite-count tiers, in the same order as numRewardLimit.
        /// </summary>
        private int[] numRewardID = new int[]
            {
                3,4,1
            };
        /// <summary>
        /// Maximum claims per level tier, compared against user.inviteReward.friendLevelReward.
        /// </summary>
        private int[] levelRewardLimit = new int[] {
            10,5,2
        };
        /// <summary>
        /// Invite counts that unlock each invite-count tier; the last equals TOTAL_INVITE_NUM.
        /// </summary>
        private int[] numRewardLimit = new int[] {
            3,10,30
        };
        const int TOTAL_INVITE_NUM = 30;
        const int LEVEL_AWARD_NUM = 3;
        const int NUM_AWARD_NUM = 3;
        /// <summary>
        /// Minimum friend levels for level tiers 0, 1 and 2, as counted by GetFriendLevelNum.
        /// </summary>
        const int LEVEL_1 = 1;
        const int LEVEL_2 = 10;
        const int LEVEL_3 = 12;
        private event Action<int> onGetLevelAward;
        private event Action<int> onGetNumAward;
        private event Action onFaceBook;
        private event Action onLine;
        private event Action onTwitter;
        private event Action onMessage;

        [Inject]
        public IUser user { get; set; }
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }
        [Inject]
        public IRewardDic rewardDic { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }
        [Inject]
        public UpdateInviteFriendDataSignal updateInviteFriend { get; set; }
        [Inject]
        public SaveUserSignal saveUser { get; set; }
        [Inject]
        public UpdateAppUISignal updateUI { get; set; }
        [Inject]
        public ILocalizationService localizationService { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }

        protected override void WireUp()
        {
            view.onCancel += OnCancel;
            view.onGetLevelAward += OnGetLevelAward;
            view.onGetNumAward += OnGetNumAward;
            view.onFaceBook += OnFacebook;
            view.onLine += OnLine;
            view.onTwitter += OnTwitter;
            view.onMessage += OnMessage;
            view.onRank += OnRank;
            updateInviteFriend.AddListener(UpdateInviteFriends);
        }
        protected override void TearDown()
        {
            view.onCancel -= OnCancel;
            view.onGetLevelAward -= OnGetLevelAward;
            view.onGetNumAward -= OnGetNumAward;
            view.onFaceBook -= OnFacebook;
            view.onLine -= OnLine;
            view.onTwitter -= OnTwitter;
            view.onMessage -= OnMessage;
            view.onRank -= OnRank;
            updateInviteFriend.RemoveListener(UpdateInviteFriends);
        }
        /// <summary>
        /// Both reward lists are filled in place before the progress values are set, and then the
        /// view redraws from them.
        /// </summary>
        private void UpdateInviteFriends()
        {
            audioService.Play(AudioId.MenuAppearance);
            GetFriendNumAward(view.friendNumAward);
            GetFriendLevelAward(view.friendLevelAward);
            view.progress = GetFriendProgress();
            view.progressText = GetFriendProgressText();
            view.isInviteDataOK = true;
            view.Refresh();
        }

        /// <summary>
        /// Grants num claims of the reward. Type 0 goes through user.HandleCurrency, and the result
        /// is synced to the server with the tag "ShareR" plus the reward id. Type 1 adds to energy;
        /// other types only refresh the UI. It must run before the caller zeroes num, because the
        /// amount is num times award.num.
        /// </summary>
        private void RefreshUI(ShareAward reward)
        {
            if (reward.award.type == 0)
            {
                pitaya.syncEcnomicLaw(user.HandleCurrency(reward.num * reward.award.num),"ShareR" + reward.award.id);
            }
            else if (reward.award.type == 1)
            {
                user.energy += reward.num * reward.award.num;
            }
            updateUI.Dispatch();
        }

        /// <summary>
        /// Claims level tier index when it is Available: it shows the reward dialog, adds the
        /// claimed count to the stored total and grants it. The tier then returns to No if more
        /// claims remain, or becomes Finish if none do. With num 4 and leftNum 3, 4 is added to the
        /// total and the tier is left at No. A No tier only shows a notice; a Finish tier does
        /// nothing.
        /// </summary>
        private void OnGetLevelAward(int index)
        {
            if (index >= view.friendLevelAward.Count)
                return;
            ShareAward data = view.friendLevelAward[index];
            if (data.state == ShareAward.State.Avilable)
            {
                commonConfirmContext.Reset();
                int number = data.num * data.award.num;
                data.award.desc = localizationService.GetText(data.award.desc_key);
                string  desc = string.Format(data.award.desc, number.ToString());
                commonConfirmContext.descLabel = localizationService.GetText("UI_friend_getreward",new object[]{data.num.ToString(),desc});
                commonConfirmContext.titleLabel = "Message";
                commonConfirmContext.btnLabel = "OK";
                commonConfirmContext.icon = data.award.icon;
                commonConfirmContext.num = data.num;
                commonConfirmContext.state = 1;
                managedViewEvent.Dispatch("!ShowCommonView");

                user.inviteReward.friendLevelReward[index] += data.num;
              
                RefreshUI(data);
                data.num = 0;
                if (data.leftNum > 0)
                {
                    data.state = ShareAward.State.No;
                }
                else
                {
                    data.state = ShareAward.State.Finish;
                }
                
                data.isDirty = true;

            }
            else if(data.state == ShareAward.State.No)
            {
                commonConfirmContext.Reset();
                int number = data.num * data.award.num;
                data.award.desc = localizationService.GetText(data.award.desc_key);
                string  desc= string.Format(data.award.desc, number.ToString());
                commonConfirmContext.descLabel = localizationService.GetText("UI_friend_newreward");
                commonConfirmContext.titleLabel = "Message";
                commonConfirmContext.icon = data.award.icon;
                commonConfirmContext.btnLabel = "OK";
                commonConfirmContext.num = 0;
                commonConfirmContext.state = 1;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
        }

        /// <summary>
        /// Same flow as OnGetLevelAward, except that an invite-count tier is claimed once: its
        /// stored flag is set to 1 and the tier goes straight to Finish.
        /// </summary>
        private void OnGetNumAward(int index)
        {
            if (index >= view.friendNumAward.Count)
                return;
           
            ShareAward data = view.friendNumAward[index];


            if (data.state == ShareAward.State.Avilable)
            {
                commonConfirmContext.Reset();
                int number = data.num * data.award.num;
                data.award.desc = localizationService.GetText(data.award.desc_key);
                string desc = string.Format(data.award.desc,number.ToString());
                commonConfirmContext.descLabel = localizationService.GetText("UI_friend_getreward",new object[]{data.num.ToString(),desc});
                commonConfirmContext.titleLabel = "Message";
                commonConfirmContext.icon = data.award.icon;
                commonConfirmContext.num = data.num;
                commonConfirmContext.btnLabel = "OK";
                commonConfirmContext.state = 1;
                managedViewEvent.Dispatch("!ShowCommonView");

                user.inviteReward.friendNumReward[index] = 1;
               
                RefreshUI(data);
                data.num = 0;
                data.state = ShareAward.State.Finish;
                data.isDirty = true;
            }
            else if (data.state == ShareAward.State.No)
            {
                commonConfirmContext.Reset();
                int number = data.num * data.award.num;
                data.award.desc = localizationService.GetText(data.award.desc_key);
                string desc= string.Format(data.award.desc, number.ToString());
                commonConfirmContext.descLabel = localizationService.GetText("UI_friend_newreward");
                commonConfirmContext.titleLabel = "Message";
                commonConfirmContext.icon = data.award.icon;
                commonConfirmContext.btnLabel = "OK";
                commonConfirmContext.num = 0;
                commonConfirmContext.state = 1;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
        }
        private void OnFacebook()
        {
            audioService.Play(AudioId.NeutralButton);
            pitayaService.inviteShare(Pitaya.Services.SocialType.Facebook);
        }
        private void OnLine()
        {
            audioService.Play(AudioId.NeutralButton);
            pitayaService.inviteShare(Pitaya.Services.SocialType.Line);
        }
        private void OnTwitter()
        {
            audioService.Play(AudioId.NeutralButton);
            pitayaService.inviteShare(Pitaya.Services.SocialType.Twitter);
        }
        private void OnMessage()
        {

        }
        private void OnRank()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch(_screenId + "!ShowRank");
        }

        /// <summary>
        /// Rebuilds the invite-count tiers. A stored flag of 1 or more means already claimed.
        /// Otherwise the tier is Available with one claim when GetNumAwardArr reports the threshold
        /// met, and No if it is not met.
        /// </summary>
        private void GetFriendNumAward(List<ShareAward> list)
        {
            list.Clear();
            ShareAward data = null;
            int[] awardArr = GetNumAwardArr(user.inviteFriends);
            for (int i = 0; i < NUM_AWARD_NUM; i++)
            {
                
                data = new ShareAward();
                data.award = rewardDic.GetItemByID(numRewardID[i]);
                int limite = 1;
                int reward_status = user.inviteReward.friendNumReward[i];
                if (reward_status >= limite)
                {
                    data.state = ShareAward.State.Finish;
                   
                }
                else if(awardArr[i] > reward_status)
                {
                    data.state = ShareAward.State.Avilable;
                    data.num = 1;
                    data.leftNum = 0;
                }
                else
                {
                    data.state = ShareAward.State.No;
                    data.leftNum = 1;
                }
                data.isDirty = true;
                list.Add(data);
            }
        }
        /// <summary>
        /// Rebuilds the level tiers from the count of invited friends at or above each tier's level
        /// and the count already claimed. For tier 0 (limit 10), 3 claimed and 7 qualifying friends
        /// give Available with num = min(7, 10) - 3 = 4 and leftNum = 10 - 7 = 3. With 3 or fewer
        /// qualifying friends the tier is No with leftNum 10; with 10 claimed it is Finish.
        /// </summary>
        private void GetFriendLevelAward(List<ShareAward> list)
        {
            list.Clear();
            ShareAward data = null;
            int[] awardArr = GetFriendLevelNum(user.inviteFriends);
            for (int i = 0; i < LEVEL_AWARD_NUM; i++)
            {
                data = new ShareAward();
                data.award = rewardDic.GetItemByID(levelReawardID[i]);

                int limite = levelRewardLimit[i];
                int reward_status = user.inviteReward.friendLevelReward[i];
                if (reward_status >= limite)
                {
                    data.state = ShareAward.State.Finish;
                }
                else if (reward_status < limite)
                {
                    if(awardArr[i] > reward_status)
                    {
                        data.state = ShareAward.State.Avilable;
                        int rowardIndex = Mathf.Min(awardArr[i],limite);

                        data.num = rowardIndex - reward_status;
                        data.leftNum = limite - rowardIndex;
                    }
                    else
                    {
                        data.state = ShareAward.State.No;
                        data.leftNum = limite;
                    }
                }
                data.isDirty = true;
                list.Add(data);
            }
        }
        /// <summary>
        /// Returns 1 for each tier whose invite threshold the friend count meets, and 0 otherwise;
        /// a null list gives all zeros. For example, 12 invites give {1, 1, 0} against thresholds
        /// 3, 10 and 30.
        /// </summary>
        private int[] GetNumAwardArr(List<FriendData> list)
        {
            int[] result = new int[NUM_AWARD_NUM];
            if (list == null)
                return result;
            int count = list.Count;
            for(int i = 0;i < NUM_AWARD_NUM;i ++)
            {
                int limite = numRewardLimit[i];
                if(count >= limite)
                {
                    result[i] = 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Counts cumulatively: a friend at level 12 or above counts in all three tiers, and one at
        /// level 10 or 11 counts in tiers 0 and 1. A null list gives all zeros.
        /// </summary>
        private int[] GetFriendLevelNum(List<FriendData> list)
        {
            int[] result = new int[LEVEL_AWARD_NUM];
            for (int i = 0; (list != null&& i < list.Count ); i++)
            {
                FriendData info = list[i];
                if (info.level >= LEVEL_3)
                {
                    result[2]++;
                }
                if (info.level >= LEVEL_2)
                {
                    result[1]++;
                }
                if (info.level >= LEVEL_1)
                {
                    result[0]++;
                }
            }
            return result;
        }

        /// <summary>
        /// Fraction of the invite goal, capped at 1: 12 invites give 12 / 30 = 0.4, and 45 invites
        /// give 1.
        /// </summary>
        private float GetFriendProgress()
        {
            int count = Mathf.Min(user.inviteFriends.Count, TOTAL_INVITE_NUM);
            float result = 0f + count;
            result = result / TOTAL_INVITE_NUM;
            return result;
        }
        /// <summary>
        /// Text form of the same capped count, such as "12/30".
        /// </summary>
        private string GetFriendProgressText()
        {
            int count = Mathf.Min(user.inviteFriends.Count, TOTAL_INVITE_NUM);
            return count.ToString() + "/" + TOTAL_INVITE_NUM;
        }
        protected override void OnHide()
        {
            base.OnHide();

        }
        private void OnCancel()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch("!Cancel");
        }
    }
}
