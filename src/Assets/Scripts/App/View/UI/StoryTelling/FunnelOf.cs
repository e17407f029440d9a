namespace Alsanor.Hex4
{
	// The funnel number of a step of the story shown at the start.
	public enum FunnelOf
	{
		skip_opening_movie = TrackingFunnelId.skip_opening_movie,
	}
}
