// Stand-in for UnityEngine's Application (Unity engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// The folder named by the environment variable HEX4_DATA, else <temp>/hex4-data; made when missing.
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("HEX4_DATA");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "hex4-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The folder of the running assembly (it holds Resources/), without a trailing separator.
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		// The stand-in plays the Android build.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static bool isPlaying { get { return true; } }

		public static bool isEditor { get { return false; } }

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}

		public static void CaptureScreenshot(string filename)
		{
			Debug.Log("Application.CaptureScreenshot " + filename);
		}

		// There are no scene files: the host builds the scene's objects. The operation is done at once.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Debug.Log("Application.LoadLevelAdditiveAsync " + levelName);
			return new AsyncOperation();
		}
	}
}
