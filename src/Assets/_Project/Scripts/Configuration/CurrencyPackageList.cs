/*
 * Describes a purchasable currency package that Update reads from JSON, with defaults for missing
 * keys: 0 for amounts and prices, false for onlyFirst and 1 for discountRate. The three realPrice
 * fields are not read from data; every Update resets them to empty or 0.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class CurrencyPackage : IUpdateable
	{
		const string AMOUNT_GAINED_KEY = "amountGained";
		const string PRODUCT_IDENTIFIER_KEY = "productIdentifier";
		const string ICON_ID_KEY = "iconId";
		const string PRICE_US_DOLLARS_KEY = "priceUSDollars";
		const string PRICE_JP_YEN_KEY = "priceJPYen";
		const string FIRST_ONLY = "onlyFirst";
		const string DISCOUNT_RATE = "discountRate";

		public CurrencyPackage() { }
		
		public int amountGained { get; set; }
		public string productIdentifier { get; set; }
		public string iconId { get; set; }
		public float priceUSDollars { get; set; }
		public float priceJPYen { get; set; }
		public string realPricePrefix { get; set; }
		public string realPriceText { get; set; }
		public float realPriceAmount { get; set; }

		public string priceJPYenText 
		{ 
			// Puts the yen sign before the float's default text, so 120 gives "￥120".
			get { return "￥" + priceJPYen; }
		}
		public int subGained { get; set; }
		public bool onlyFirst {get;set;}
		public float discountRate {
			get;
			set;
		}

	    public void Update(JSONNode data)
	    {
			amountGained = data.GetInt(AMOUNT_GAINED_KEY, 0);
			productIdentifier = data.GetString(PRODUCT_IDENTIFIER_KEY);
			iconId = data.GetString(ICON_ID_KEY);
			priceUSDollars = data.GetFloat(PRICE_US_DOLLARS_KEY, 0.0f);
			priceJPYen = data.GetFloat(PRICE_JP_YEN_KEY, 0.0f);
			subGained = data.GetInt("subGained", 0);
			onlyFirst = data.GetBoolean(FIRST_ONLY, false);
			discountRate = data.GetFloat(DISCOUNT_RATE, 1);

			realPriceText = string.Empty;
			realPriceAmount = 0;
			realPricePrefix = string.Empty;
		}
	}
}
