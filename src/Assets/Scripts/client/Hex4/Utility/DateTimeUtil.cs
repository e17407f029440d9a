/*
 * Static date helpers: epoch seconds as an int, a calendar-day comparison, a month/day label, and
 * Unix seconds converted to local time.
 */
using System;

namespace Alsanor.Hex4
{
    public class DateTimeUtil
    {

        public DateTimeUtil()
        {
        }

        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Subtracts the 1970 epoch, converted through the current time zone, from the given time
        /// and truncates the total seconds to int. Callers here compare two such values.
        /// </summary>
        public static int ConvertDateTimeInt(System.DateTime time)
        {
            TimeSpan ts = new TimeSpan(0);
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime( new System.DateTime(1970, 1, 1));
                                           
            ts = time - startTime;//时区时间
 
            return (int)(ts.TotalSeconds);
        }

        /// <summary>
        /// Packs each date as year*10000 + month*100 + day, so integer order follows calendar
        /// order. The result is true for any later calendar day, ignoring time of day.
        /// </summary>
        public static bool IsNextDay(System.DateTime yes, System.DateTime now)
        {
            int dateToday = yes.Year * 10000 + yes.Month * 100 + yes.Day;
            int dateNow = now.Year * 10000 + now.Month * 100 + now.Day;

            if (dateNow > dateToday) return true;
            return false;
        }

        /// <summary>
        /// Returns the month/day text followed by a single space, since t stays empty.
        /// </summary>
        public static string GetDateString(System.DateTime time)
        {
            string d = time.ToString("MM/dd");
            string t = String.Empty;
			return d + " " + t; 
        }

		/// <summary>
		/// Adds the seconds to the UTC epoch, then converts the result to local time.
		/// </summary>
		public static DateTime DateTimeFromUnixTimestampSeconds(long seconds)
		{
			var date = UnixEpoch;
            return date.AddSeconds(seconds).ToLocalTime();
		}
    }
}
