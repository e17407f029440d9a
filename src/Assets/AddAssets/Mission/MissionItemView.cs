/*
 * Fills one mission row from a packed progress value and forwards presses of its claim button. The
 * value holds state times 1000 plus progress toward goalPara1. State 0 shows the progress bar, any
 * other state shows the finished sprite, and only state 1 shows the claim button.
 */
using UnityEngine;
using System;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
    public class MissionItemView : MonoBehaviour {
        public UISprite itemIcon;
        public UILabel num;
        public UILabel desc;
        public UILabel goalLabel;
        public UISprite overSprite;
        public UISprite itemBg;
        public UISprite iconBg;
        public UISprite progress;

        public GameObject getBt;
        public Action<IMissionConfig, IReward> getAward;
        private IReward reward;
        private IMissionConfig missionConfigs;

        public void SetMissionInfo(IMissionConfig missionConfigs, int missionData, IReward reward, string goal_title) {
            // Negative values are treated as zero progress in state 0.
            missionData = missionData >= 0 ? missionData : 0;
            this.reward = reward;
            this.missionConfigs = missionConfigs;
            // e.g. 1003 gives state 1 with progress 3, and 7 gives state 0 with progress 7.
            int state = missionData / 1000;
            int goalNumber = missionData % 1000;

            desc.text = missionConfigs.missionName;

            num.text = "x" + reward.GetMissionRewardNum(missionConfigs);

            itemIcon.spriteName = reward.icon;
            goalLabel.text = goalNumber + "/" + missionConfigs.goalPara1;
            // Fill is progress divided by goalPara1, e.g. 3 of 5 gives 0.6.
            progress.fillAmount = (float)goalNumber / (float)missionConfigs.goalPara1;
            progress.transform.parent.gameObject.SetActive(state == 0);
            overSprite.gameObject.SetActive(state != 0);

            getBt.gameObject.SetActive(state == 1);
            itemBg.spriteName = state != 0 ? "mission_item_bg" : "friend_text_bg";

            // Two icon names get their own background, and every other icon uses the default one.
            switch (reward.icon) {
                case "hud_d_icon":
                    iconBg.spriteName = "bg_y";
                    break;
                case "hud_H_icon":
                    iconBg.spriteName = "bg_p";
                    break;
                default:
                    iconBg.spriteName = "bg_b";
                    break;
            }
        }

        public void OnGetAward() {
            // Without a handler the press does nothing, not even the sound.
            if (getAward != null) {
                DefaultButton.audioService.Play(AudioId.NeutralButtonReal);
                getAward(missionConfigs, reward);
            }
        }
    }
}
