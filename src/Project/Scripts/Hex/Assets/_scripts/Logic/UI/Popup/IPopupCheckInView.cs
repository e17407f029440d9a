/*
 * Check-in popup: it raises close, shows the time window and the award list with rewards and
 * check-in count, marks the cleared count, and enables closing.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPopupCheckInView : IWireableView
	{
		event Action onClose;
		void SetTimeLimit(DateTime start_time, DateTime over_time);
		void SetAwardConfig(IList<ILoginConfig> list, IRewardDic dic, int checkInCount);
		void SetCurrentClear(int checkInCount);
		void SetCloseEnable();
	}
}
