namespace Alsanor.Hex4
{
	// What a build is for: the build server's test builds, the staging servers, the stores.
	public enum BuildEnvironmentTypeId
	{
		CI,
		Staging,
		Production,
	}
}
