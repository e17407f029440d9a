using System.Collections.Generic;

namespace Alsanor.InAppPurchase
{
	/// <summary>A purchase as the store reports it, with its receipt for validation.</summary>
	public class Transaction
	{
		public string productId { get; set; }
		public string transactionId { get; set; }
		public IDictionary<string, object> trackingData { get; set; }
		public string receiptInBase64 { get; set; }
		public string signature { get; set; }
	}
}
