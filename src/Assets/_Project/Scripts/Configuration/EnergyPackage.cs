using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An energy package of the pricing config: energy bought with diamonds, or infinite energy for a time.
	public class EnergyPackage
	{
		const string AMOUNT_GAINED_KEY = "amountGained";
		const string SUB_GAINED_KEY = "subGained";
		const string INFINITE_TIME_KEY = "infiniteTime";
		const string ICON_ID_KEY = "iconId";
		const string PRICE_KEY = "price";

		public int amountGained { get; private set; }
		// the extra energy, or for infinite energy the extra minutes
		public int subGained { get; private set; }
		// minutes of infinite energy; 0: the package is energy
		public int infiniteTime { get; private set; }
		public string iconId { get; private set; }
		public int price { get; private set; }

		// index: the package's place in its list
		public void Update(int index, JSONNode data)
		{
			amountGained = data.GetInt(AMOUNT_GAINED_KEY, 0);
			subGained = data.GetInt(SUB_GAINED_KEY, 0);
			infiniteTime = data.GetInt(INFINITE_TIME_KEY, 0);
			iconId = data.GetString(ICON_ID_KEY);
			price = data.GetInt(PRICE_KEY);
		}
	}
}
