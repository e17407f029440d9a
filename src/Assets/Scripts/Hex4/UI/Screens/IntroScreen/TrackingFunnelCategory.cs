namespace Alsanor.Hex4
{
	// Funnel numbers by part of the game: the app's own steps come before any level's (level * 100 + step); the app's
	// is the intro's step, after the loading's (the funnel records only steps after the last one).
	public static class TrackingFunnelCategory
	{
		public const int App = (int)TrackingFunnelId.tap_start_button;
	}
}
