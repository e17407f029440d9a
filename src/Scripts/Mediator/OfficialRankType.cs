namespace Alsanor.Hex4
{
	// What an official rank activity ranks players by (its config's rank type, switched on as a number).
	public enum OfficialRankType
	{
		LevelSuccessCount = 1,
		TotalStar,
		UsedWindskill,
		UsedFireskill,
		UsedEarthskill,
	}
}
