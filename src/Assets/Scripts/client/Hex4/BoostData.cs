using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>The player's stock of one boost; freeAmount and useAmount hold for the level being played.</summary>
	public class BoostData
	{
		// how often one boost may be used in a level
		public const int USE_LIMIT_PER_LEVEL = 3;

		public int amount { get; set; }

		// of amount, how many were bought
		public int amountPurchased { get; set; }

		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int freeAmount { get; set; }

		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int useAmount { get; set; }

		public bool HasAmount()
		{
			return amount + freeAmount > 0;
		}

		public bool IsExceedUseLimit()
		{
			return useAmount >= USE_LIMIT_PER_LEVEL;
		}
	}
}
