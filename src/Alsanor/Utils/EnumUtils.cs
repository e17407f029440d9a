using System;
using System.Collections.Generic;

namespace Alsanor.Utils
{
	public static class EnumUtils
	{
		public static T[] GetValues<T>() where T : struct
		{
			return (T[])Enum.GetValues(typeof(T));
		}

		public static List<string> EnumToStringList<T>() where T : struct
		{
			return new List<string>(Enum.GetNames(typeof(T)));
		}

		/* The member named by value (case ignored); throws for a name the enum does not have. */
		public static T ParseEnum<T>(string value) where T : struct
		{
			return (T)Enum.Parse(typeof(T), value, true);
		}
	}
}
