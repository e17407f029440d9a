// Stand-in for UnityEngine's Screen and ScreenOrientation (Unity engine not available here).
namespace UnityEngine
{
	// A fixed portrait phone screen, in pixels.
	public static class Screen
	{
		internal const int Width = 720;
		internal const int Height = 1280;

		public static int width { get { return Width; } }

		public static int height { get { return Height; } }
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}
}
