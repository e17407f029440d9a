namespace Alsanor.Services.Payment
{
	/// <summary>What the backend says of a purchase receipt.</summary>
	public enum PaymentValidationResult
	{
		/// <summary>
		/// Success is the zero value, so an unset field of this type reads as Success.
		/// </summary>
		Success,
		Failure,
		Error
	}
}
