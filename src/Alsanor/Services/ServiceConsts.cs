namespace Alsanor.Services
{
	public static class ServiceConsts
	{
		// the SBS app id of the build environment the game runs in
		public static string CurrentSbsId { get; set; }
	}
}
