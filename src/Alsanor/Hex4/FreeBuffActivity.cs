using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// The FreeBuff activity: while it runs, the buffs its argument lists (item ids, by commas) cost nothing
	// before a level.
	public static class FreeBuffActivity
	{
		private static IActivity _activity;
		private static readonly List<int> _freeBuffIds = new List<int>();

		public static void UpdateFromServer(IActivity activity)
		{
			_activity = activity;
			// Cleared first, so a new activity replaces the old list. "101,102" frees items 101
			// and 102; a non-numeric id throws and leaves the list partly filled.
			_freeBuffIds.Clear();
			if (!string.IsNullOrEmpty(activity.arg))
			{
				foreach (string id in activity.arg.Split(','))
				{
					_freeBuffIds.Add(int.Parse(id));
				}
			}
		}

		public static bool IsFreeBuff(int item_id)
		{
			DateTime now = DateTime.Now;
			// Nothing is free before the start or after the end.
			if (_activity == null || _activity.start_time > now || _activity.over_time < now)
			{
				return false;
			}
			return _freeBuffIds.Contains(item_id);
		}
	}
}
