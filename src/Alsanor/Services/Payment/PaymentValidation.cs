using System;
using System.Collections.Generic;
using Promises;

namespace Alsanor.Services.Payment
{
	/// <summary>Has the SBS backend check purchase receipts. There is no SBS server here: the check fails.</summary>
	public static class PaymentValidation
	{
		public static Promise<PaymentValidationResult> ValidateGooglePlayReceiptAsync(string receiptInBase64, string signature, Dictionary<string, object> trackingData)
		{
			var deferred = new Deferred<PaymentValidationResult>();
			deferred.Reject(new Exception("no SBS server to validate the receipt"));
			return deferred.promise;
		}
	}
}
