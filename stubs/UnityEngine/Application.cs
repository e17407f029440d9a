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

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}

		// Writes a blank PNG of the screen's size (times superSize) to the file; a relative path is
		// taken in persistentDataPath, as on the phones.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int factor = Math.Max(superSize, 1);
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, ImageFiles.BlankPng(Screen.width * factor, Screen.height * factor));
			Debug.Log("Application.CaptureScreenshot " + path);
		}

		// There are no scene files: the host builds the scene's objects, with the builder it registered for
		// that scene's name. The operation is done at once.
		public static readonly System.Collections.Generic.Dictionary<string, Action> sceneBuilders =
			new System.Collections.Generic.Dictionary<string, Action>();

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Debug.Log("Application.LoadLevelAdditiveAsync " + levelName);
			Action build;
			if (sceneBuilders.TryGetValue(levelName, out build)) build();
			return new AsyncOperation();
		}
	}
}
