using UnityEngine;

namespace Alsanor.Tracking
{
	/// <summary>What tracking tells about the device.</summary>
	public static class Parameters
	{
		public static class DeviceType
		{
			// the platform the game runs on
			public static string type
			{
				get { return Application.platform.ToString(); }
			}
		}

		public static class OperatingSystem
		{
			public static string version
			{
				get { return SystemInfo.operatingSystem; }
			}
		}

		public static class Language
		{
			// the device language's ISO code
			public static string SystemLanguageISOCode()
			{
				return Alsanor.Utils.Language.SystemLanguageISOCode(Application.systemLanguage);
			}
		}
	}
}
