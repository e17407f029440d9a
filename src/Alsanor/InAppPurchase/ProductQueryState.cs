namespace Alsanor.InAppPurchase
{
	/// <summary>How the store's product query ended.</summary>
	public enum ProductQueryState
	{
		Success,
		PaymentIsDisabled,
		LessThanExpected
	}
}
