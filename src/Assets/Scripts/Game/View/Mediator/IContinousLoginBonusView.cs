using System;

namespace Alsanor.Hex4
{
	public interface IContinousLoginBonusView : IWireableView
	{
		event Action onClose;
		// the login days' rewards, the current day marked (its reward just given when isFirstLogin)
		void RefreshItems(int curLoginDay, bool isFirstLogin, IContinousLoginBonusConfig continousConfig, ILocalMailDic localMailConfig, IRewardDic rewardConfig);
	}
}
