namespace Alsanor.Hex4
{
	// Funnel numbers by part of the game: the app's own steps come before any level's (level * 100 + step).
	public static class TrackingFunnelCategory
	{
		public const int App = 0;
	}
}
