/*
 * The mission award screen as its mediator sees it: SetMissionList fills it, and its events report
 * cancelling, claiming an award, mission count refreshes and map toggling.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IMissionAwardView : IWireableView
	{
		event Action onCancel;
		event Action<IReward, bool, IMissionConfig> onGetAward;
		event Action onRefreshMissionNum;
		event Action<bool> onEnableMap;
		bool isDailyMission { set; }
		void SetMissionList(IMissionConfigList missionConfigs, MissionData missionData, IRewardDic rewardDic, ILocalizationService localServiceParam);
	}
}
