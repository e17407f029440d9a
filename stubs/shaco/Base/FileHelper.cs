// Stand-in for shaco's FileHelper (the shaco framework is not served by any registry here).
using System.IO;

namespace shaco.Base
{
	public static class FileHelper
	{
		// The two parts joined by one '/'.
		public static string ContactPath(string path1, string path2)
		{
			if (string.IsNullOrEmpty(path1)) return path2;
			if (string.IsNullOrEmpty(path2)) return path1;
			return path1.TrimEnd('/', '\\') + "/" + path2.TrimStart('/', '\\');
		}

		// The last part of a path ("a/b/c.txt" -> "c.txt", or "c" with removeExtension).
		public static string GetLastFileName(string path, bool removeExtension)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').TrimEnd('/');
			string last = path.Substring(path.LastIndexOf('/') + 1);
			return removeExtension ? Path.GetFileNameWithoutExtension(last) : last;
		}
	}
}
