namespace Alsanor.InAppPurchase
{
	/// <summary>A product as the store lists it.</summary>
	public class Product
	{
		public string productId { get; set; }
		public decimal priceAmount { get; set; }
		public string priceText { get; set; }
		public string currencyCode { get; set; }
	}
}
