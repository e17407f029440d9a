/*
 * Holds app-level values such as lives, currencies, maximum level and a reason string as plain
 * settable properties, with no logic.
 */
namespace Alsanor.Hex4
{
	public class AppTrackingData
	{
		public AppTrackingData () { }

		public int configVersion { get; set; } 
		public int lives { get; set; } 
		public int currency { get; set; }
		public int softCurrency { get; set; }
		public int maxLevel { get; set; }
		public string maxLevelName { get; set; }
		public string reason { get; set; }
		public int gacha_ticket { get; set; }
		public int fp { get; set; }
	}

}
