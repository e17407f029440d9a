using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A coin package of the pricing config: coins bought with diamonds.
	public class CoinPackage
	{
		const string AMOUNT_GAINED_KEY = "amountGained";
		const string SUB_GAINED_KEY = "subGained";
		const string ICON_ID_KEY = "iconId";
		const string PRICE_KEY = "price";

		public int amountGained { get; private set; }
		// the extra coins
		public int subGained { get; private set; }
		public string iconId { get; private set; }
		public int price { get; private set; }

		// index: the package's place in its list
		public void Update(int index, JSONNode data)
		{
			amountGained = data.GetInt(AMOUNT_GAINED_KEY, 0);
			subGained = data.GetInt(SUB_GAINED_KEY, 0);
			iconId = data.GetString(ICON_ID_KEY);
			price = data.GetInt(PRICE_KEY);
		}
	}
}
