/*
 * Notices by id with a skip list, reloaded from server JSON together with the server's current
 * date and listed or checked up to a max level; it also holds a notice to show, a pop-up flag and
 * an unlock level.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface INoticeList
	{
		INotice showNotice { get; set; }
		ILocalizationService localizationService { get; set; }
		bool pop_up { get; set; }
		int unlock_level { get; set; }
		Dictionary<int, INotice> noticeDic { get; }
		List<int> skipList { get; }
		List<INotice> GetNoticeList(int maxLevel);
		void CheckByLevel(int maxLevel);
		void UpdateByServerDate(Alsanor.Foundation.Json.JSONNode data, DateTime serverDateNow);
	}
}
