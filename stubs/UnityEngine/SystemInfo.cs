// Stand-in for UnityEngine's SystemInfo (Unity engine not available here).
namespace UnityEngine
{
	public static class SystemInfo
	{
		// The stand-in plays the Android build (see Application.platform).
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}
}
