namespace Alsanor.Hex4
{
	// What a TrackingCall reports; TrackingService.Track sends each to its own event.
	public enum TrackingCallId
	{
		AppLogins,
		StartOfRound,
		EndOfRound,
		Funnel,
		HardCurrencyTransaction,
		Gacha,
		Payment,
		Boosts,
		Mission,
		Force_Update,
		Puzzle,
		SOCIAL,
		Change_Lang,
	}
}
