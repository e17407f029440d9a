namespace Alsanor.InAppPurchase
{
	/// <summary>Why the store failed a transaction.</summary>
	public enum TransactionErrorCode
	{
	}
}
