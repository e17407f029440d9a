using System;

namespace Alsanor.ThreadSafe
{
	/// <summary>The wall clock, safe to read from any thread (UnityEngine.Time is the game's frame time and
	/// may only be read on the main thread). Epoch times are whole seconds since 1970-01-01 UTC.</summary>
	public static class Time
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime UtcNow()
		{
			return DateTime.UtcNow;
		}

		public static DateTime Now()
		{
			return DateTime.Now;
		}

		public static int EpochTime()
		{
			return EpochTime(UtcNow());
		}

		// the date is taken as a UTC date, whatever its kind (callers shift server dates to UTC themselves)
		public static int EpochTime(DateTime date)
		{
			return (int)(date - Epoch).TotalSeconds;
		}
	}
}
