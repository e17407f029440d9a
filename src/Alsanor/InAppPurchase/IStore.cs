using System;
using Promises;

namespace Alsanor.InAppPurchase
{
	/// <summary>The platform's store: it lists the products and reports the transactions through these
	/// handlers.</summary>
	public interface IStore
	{
		ProductQueryState queryState { get; }
		Action<Product[], ProductQueryState> ProductsLoadedEvent { get; set; }
		// asked before a bought transaction is finished; the promise tells whether to finish it
		Func<Transaction, Promise<bool>> ShouldFinishTransactionEvent { get; set; }
		Action<string> TransactionSucceededEvent { get; set; }
		Action<string, TransactionErrorCode, string> TransactionFailedEvent { get; set; }
		Action<string, string> TransactionCancelledEvent { get; set; }
		Action<string> TransactionDeferredEvent { get; set; }
	}
}
