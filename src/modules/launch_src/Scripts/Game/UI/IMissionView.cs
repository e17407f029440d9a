/*
 * The missions screen: SetMissionList fills it from the configs, the player's data, the rewards
 * and a localizer. Events report claiming one reward with its mission, claiming all rewards,
 * closing, and toggling the map.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IMissionView : IWireableView
	{
		string timeTitleStr { set; }
		string progressStr { set; }
		string missionAwardStr { set; }
		event System.Action onCancel;
		event Action<IReward ,bool,IMissionConfig> onGetAward;
		event Action onRefreshMissionNum;
		event Action onMission;
		event Action<bool> onEnableMap;
		event Action<int> onGetAllAward;
		void OnEsc();
		void SetMissionList(IMissionConfigList missionConfigs, MissionData missionData, IRewardDic rewardDic, ILocalizationService localServiceParam);
		void RefreshDailyMissionNum(int num);
		void RefreshMissionNum(int num);
	}
}
