/*
 * A puzzle view set up in one call with user, mission configs, rewards, settings, UI flow and
 * activity config; it raises award (with a bool), close, share and SNS share events and shows
 * event state.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IPuzzleView : IWireableView
	{
		event Action<bool> onGetAward;
		event Action onClose;
		event Action onShare;
		event Action<string, string, int> onSNSShare;
		ILocalizationService localizationService { get; set; }
		void SetEvent(bool isEventOn, int eventLevel, bool isOnEventMap);
		void InitPuzzleView(IUser user, IPuzzleMissionConfigList missionConfigList, IRewardDic rewardDic, ISettings settings, IUIFlow uiFlow, IActivityConfig activityConfig);
		void UpdateShareGift();
	}
}
