using System;
using Promises;

namespace Alsanor.InAppPurchase
{
	/// <summary>The platform's store. There is no store billing on this machine: payment is disabled, no
	/// products are listed and no transaction happens.</summary>
	public class Store : IStore
	{
		private static Store _store;

		public static IStore GetStore(bool sandbox)
		{
			if (_store == null)
				_store = new Store();
			return _store;
		}

		public ProductQueryState queryState
		{
			get { return ProductQueryState.PaymentIsDisabled; }
		}

		public Action<Product[], ProductQueryState> ProductsLoadedEvent { get; set; }
		public Func<Transaction, Promise<bool>> ShouldFinishTransactionEvent { get; set; }
		public Action<string> TransactionSucceededEvent { get; set; }
		public Action<string, TransactionErrorCode, string> TransactionFailedEvent { get; set; }
		public Action<string, string> TransactionCancelledEvent { get; set; }
		public Action<string> TransactionDeferredEvent { get; set; }
	}
}
