namespace Alsanor.Utils
{
	/// <summary>File helpers beside System.IO.File (code in Alsanor.Utils names System.IO.File in full).</summary>
	public static class File
	{
		/// <summary>
		/// Writes the text to path + tempExtension first and then moves it over path,
		/// so that a failed write never leaves a half-written file at path.
		/// </summary>
		public static void SafeWriteAllText(string path, string contents, string tempExtension)
		{
			string tempPath = path + tempExtension;
			System.IO.File.WriteAllText(tempPath, contents);
			System.IO.File.Move(tempPath, path, true);
		}
	}
}
