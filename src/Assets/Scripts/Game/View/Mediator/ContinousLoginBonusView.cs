using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The continuous login bonus: a frame for each login day with its reward (the day's local mail's reward),
	// the days logged in stamped, today's stamp animated when its reward was just given.
	public class ContinousLoginBonusView : WireableView, IContinousLoginBonusView
	{
		public CheckInFrame[] frameList;

		public event Action onClose;

		public void CloseClicked()
		{
			if (onClose != null) {
				StartCoroutine(DelayInvoke(onClose, 0.2f));
			}
		}

		public void RefreshItems(int curLoginDay, bool isFirstLogin, IContinousLoginBonusConfig continousConfig, ILocalMailDic localMailConfig, IRewardDic rewardConfig)
		{
			for (int i = 0; i < frameList.Length; i++) {
				int day = i + 1;
				ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo info;
				if (!continousConfig.continousLoginBonusRewardInfos.TryGetValue(day, out info)) {
					frameList[i].gameObject.SetActive(false);
					continue;
				}
				var reward = rewardConfig.GetItemByID(localMailConfig.GetMailByID(info.mid).reward_id);
				frameList[i].iconSprite.spriteName = reward.icon;
				frameList[i].numLabel.text = "X" + reward.num.ToString();
				frameList[i].frontSprite.gameObject.SetActive(day <= curLoginDay);
				frameList[i].clearAnimSprite.gameObject.SetActive(day <= curLoginDay);
				if (day == curLoginDay && isFirstLogin) {
					frameList[i].GetComponent<Animator>().enabled = true;
				}
			}
		}
	}
}
