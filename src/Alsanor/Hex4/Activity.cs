using System;
using System.Globalization;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An activity (event) of the activity config: its type, its argument (what the type reads from it),
	// when it runs, the first app version it is for, and whether it is on (usable 1).
	public class Activity : IActivity
	{
		// the types looked up by name (the enum ActivityType has them by number)
		public static class ActivityType
		{
			// the daily login's check-in
			public const int LogonActivity = (int)Alsanor.Hex4.ActivityType.DailyLogin;
		}

		public int type { get; private set; }
		public string arg { get; private set; }
		public DateTime start_time { get; private set; }
		public DateTime over_time { get; private set; }
		public string minVer { get; private set; }
		public int usable { get; private set; }

		/// <summary>
		/// Dates parse with the invariant culture, so the config reads the same under any device
		/// locale. A missing arg or minVer becomes null, and a missing usable becomes 0 (off).
		/// </summary>
		public void Update(JSONNode data)
		{
			type = data.GetInt("type");
			arg = data.GetString("arg", null);
			start_time = DateTime.Parse(data.GetString("start_time"), CultureInfo.InvariantCulture);
			over_time = DateTime.Parse(data.GetString("over_time"), CultureInfo.InvariantCulture);
			minVer = data.GetString("minVer", null);
			usable = data.GetInt("usable", 0);
		}
	}
}
