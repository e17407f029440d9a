namespace Alsanor.Hex4
{
	// The settings this build was made with.
	public class BuildEnvironmentConfig
	{
		// a store release, the bundle version SBS is told (LoadingHandler)
		public static readonly BuildEnvironmentConfig current = new BuildEnvironmentConfig(BuildEnvironmentTypeId.Production, "1.1.3", "GooglePlay", string.Empty);

		public readonly BuildEnvironmentTypeId buildEnvironment;

		public readonly string appVersion;

		// the store it is released in
		public readonly string channel;

		// shown after the version in the settings
		public readonly string quality;

		private BuildEnvironmentConfig(BuildEnvironmentTypeId buildEnvironment, string appVersion, string channel, string quality)
		{
			this.buildEnvironment = buildEnvironment;
			this.appVersion = appVersion;
			this.channel = channel;
			this.quality = quality;
		}
	}
}
