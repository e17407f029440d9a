// In the global namespace, as WorldMapActivity (global, naming Alsanor.Hex4 types in full) names it.
/// <summary>
/// Which kind of level a level index (levelNum - 1) is. Each kind has its own range of level numbers:
/// normal levels 1..999, mini levels 1000.., event (activity) levels 2000.., treasure levels 3000..,
/// event special levels 4000.., serial levels 5000.., long challenge levels 6000.., test levels 10000..99999
/// (WriteLevelsToDisk writes them in units of 10000).
/// The current event map's levels (EVENT_AREAR_*) come from the activity config.
/// </summary>
public class LevelType
{
	public enum TypeID
	{
		Normal,
		Mini,
		Activity,
		Treasure,
		EventSpecial,
		Serial,
		LongChallenge,
		Test,
		// a level of the main line, as the pre-start screen names it
		Level = Normal,
	}

	public const int MINI_BASE_LEVEL = 999;
	public const int EVENT_BASE_LEVEL = 1999;
	public const int TREASURE_BASE_LEVEL = 2999;
	public const int EVENT_SPECIAL_BASE_LEVEL = 3999;
	public const int SERIAL_BASE_LEVEL = 4999;
	public const int LONG_CHALLENGE_BASE_LEVEL = 5999;
	public const int LONG_CHALLENGE_END_LEVEL = 6999;
	public const int TEST_BASE_LEVEL = 9999;
	public const int TEST_END_LEVEL = 99999;

	// the event map being shown: its first and last level index and how many levels one map holds
	public static int EVENT_AREAR_START_LEVEL = EVENT_BASE_LEVEL;
	public static int EVENT_AREAR_MAX_LEVEL = EVENT_BASE_LEVEL + 59;
	public static int EVENT_LEVEL_COUNT = 20;

	public static TypeID GetLevelType(int levelIndex)
	{
		if (levelIndex >= TEST_BASE_LEVEL && levelIndex < TEST_END_LEVEL)
		{
			return TypeID.Test;
		}
		if (levelIndex >= LONG_CHALLENGE_BASE_LEVEL && levelIndex < LONG_CHALLENGE_END_LEVEL)
		{
			return TypeID.LongChallenge;
		}
		if (levelIndex >= SERIAL_BASE_LEVEL && levelIndex < LONG_CHALLENGE_BASE_LEVEL)
		{
			return TypeID.Serial;
		}
		if (levelIndex >= EVENT_SPECIAL_BASE_LEVEL && levelIndex < SERIAL_BASE_LEVEL)
		{
			return TypeID.EventSpecial;
		}
		if (levelIndex >= TREASURE_BASE_LEVEL && levelIndex < EVENT_SPECIAL_BASE_LEVEL)
		{
			return TypeID.Treasure;
		}
		if (levelIndex >= EVENT_BASE_LEVEL && levelIndex < TREASURE_BASE_LEVEL)
		{
			return TypeID.Activity;
		}
		if (levelIndex >= MINI_BASE_LEVEL && levelIndex < EVENT_BASE_LEVEL)
		{
			return TypeID.Mini;
		}
		return TypeID.Normal;
	}

	public static bool IsMainLevel(int levelIndex)
	{
		return GetLevelType(levelIndex) == TypeID.Normal;
	}

	public static bool IsEventLevel(int levelIndex)
	{
		return GetLevelType(levelIndex) == TypeID.Activity;
	}

	public static bool IsTreasureLevel(int levelIndex)
	{
		return GetLevelType(levelIndex) == TypeID.Treasure;
	}

	public static bool IsEventSpecialLevel(int levelIndex)
	{
		return GetLevelType(levelIndex) == TypeID.EventSpecial;
	}

	public static bool IsSerialLevel(int levelIndex)
	{
		return GetLevelType(levelIndex) == TypeID.Serial;
	}

	public static bool IsLongChallengeLevel(int levelIndex)
	{
		return GetLevelType(levelIndex) == TypeID.LongChallenge;
	}
}
