namespace Alsanor.DeviceInfo
{
	/// <summary>The app bundle's version ("major.minor.patch") and build number: the game assembly's.</summary>
	public static class Bundle
	{
		/// <summary>
		/// Read once from the game assembly's version. Both properties below format this same
		/// value.
		/// </summary>
		private static readonly System.Version _version = typeof(Bundle).Assembly.GetName().Version;

		public static string version
		{
			get { return _version.Major + "." + _version.Minor + "." + _version.Build; }
		}

		public static string build
		{
			get { return _version.Revision.ToString(); }
		}
	}
}
