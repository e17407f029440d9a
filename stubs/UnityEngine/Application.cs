// Stand-in for UnityEngine's Application (Unity engine not available here).
// dataPath is the Unity project's Assets folder, as in Unity's editor (the level editor writes the levels to its
// Resources/Configuration/): here a folder of this machine's data, $HEX4_DATA/Assets, never the source tree; its
// Resources/ is read by Resources.Load before the copy that ships beside the program.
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

		// persistentDataPath/Assets, without a trailing separator; made when missing, with the (empty) folders of the
		// shipped Resources/ under its Resources/, as the project holds them.
		public static string dataPath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "Assets");
				string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (!Directory.Exists(path) && Directory.Exists(shipped))
					foreach (var folder in Directory.GetDirectories(shipped, "*", SearchOption.AllDirectories))
						Directory.CreateDirectory(Path.Combine(path, "Resources", Path.GetRelativePath(shipped, folder)));
				Directory.CreateDirectory(path);
				return path;
			}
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
