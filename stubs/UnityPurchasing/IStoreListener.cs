// Stand-in for Unity IAP's IStoreListener, IStoreController and IExtensionProvider (UnityEngine.Purchasing; Unity IAP is not available here).
namespace UnityEngine.Purchasing
{
	// What the game implements to hear the store's answers.
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	// The stores' extensions; none here.
	public interface IExtensionProvider
	{
	}
}
