namespace Alsanor.Hex4
{
	// Keys of the level and world configs: "content" holds the entries (WriteLevelsToDisk writes the levels
	// under it), a world entry has its first level, background and sound.
	public static class ServerKeys
	{
		public const string content = "content";
		public const string content_start = "start";
		public const string content_background = "background";
		public const string content_sound = "sound";
	}
}
