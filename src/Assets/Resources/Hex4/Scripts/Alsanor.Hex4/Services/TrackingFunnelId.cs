namespace Alsanor.Hex4
{
	// The funnel steps of the app's start, in their order; a level's steps are level * 100 + step.
	public enum TrackingFunnelId
	{
		start_loading = 1,
		start_loading_ui,
		end_loading,
		tap_start_button,
		skip_opening_movie,
	}
}
