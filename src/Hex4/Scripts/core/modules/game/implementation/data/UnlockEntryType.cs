namespace Alsanor.Hex4
{
	// The bottom menu's entries that open at a level (UnlockConfigList.GetUnlockLevel).
	public enum UnlockEntryType
	{
		/// <summary>
		/// MissionEntry is first, so it is the default value.
		/// </summary>
		MissionEntry,
		PuzzleEntry,
		GachaEntry,
		EventEntry,
		DiamondPackagesShopEntry,
	}
}
