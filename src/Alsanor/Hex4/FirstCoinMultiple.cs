using System;

namespace Alsanor.Hex4
{
	// The FirstCoinMultiple activity: while it runs, the coins for beating a level the first time are
	// multiplied by its argument.
	public static class FirstCoinMultiple
	{
		private static IActivity _activity;
		/// <summary>
		/// 1 until the server sends the activity.
		/// </summary>
		private static int _multiple = 1;

		public static void UpdateFromServer(IActivity activity)
		{
			_activity = activity;
			// An empty argument means ×1; a non-numeric one throws.
			_multiple = string.IsNullOrEmpty(activity.arg) ? 1 : int.Parse(activity.arg);
		}

		public static int GetMultipleCoin(int coin)
		{
			// Outside the activity's local-time window the coins are unchanged; inside, 100 coins
			// with argument "3" become 300.
			DateTime now = DateTime.Now;
			if (_activity == null || _activity.start_time > now || _activity.over_time < now)
			{
				return coin;
			}
			return coin * _multiple;
		}
	}
}
