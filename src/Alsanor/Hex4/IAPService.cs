/*
 * Wraps Unity IAP for consumable packages: InitProducts registers the product identifiers from the
 * pricing lists and starts store initialization, with up to three retries on failure.
 * OnInitialized copies purchasable products into ProductData, and PurchaseProduct starts one
 * purchase at a time. ProcessPurchase sends each receipt to the Pitaya service and leaves the
 * transaction pending; the reply's HTTP status decides whether it is confirmed, which callbacks
 * fire, and which logs and AppsFlyer and Tapjoy events are sent, or whether validation is retried.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pitaya.Services;
using UnityEngine.Purchasing;
namespace Alsanor.Hex4
{
	public class IAPService : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Holds the last instance that ran Awake; it is null before any has.
		/// </summary>
		public static IAPService Instance {
			get { return _instance; }
		}

		private static IAPService _instance;

		private IStoreController m_Controller;
		private IExtensionProvider m_Extensions;
		/// <summary>
		/// Blocks a second purchase; cleared by FinishTransaction and at the end of every
		/// OnPurchaseFailed.
		/// </summary>
		private bool m_PurchaseInProgress;


		/// <summary>
		/// Write-only from outside; when set, it is dispatched with the product id after a 200
		/// validation.
		/// </summary>
		public PurchaseFinishedSignal purchaseFinishedSignal { private get; set; }

		[Inject]
		public IPricing pricing { get; set; }

		[Inject]
		public IPitayaService pitayaService{ get; set; }
		public System.Action OnPurchaseInProgressCallback;
		public System.Action OnInitializeProductsFailedCallback;
		public System.Action OnPurchaseDisconnectCallback;
		public System.Action<string> OnPurchaseInvalidCallback;
		public System.Action OnPurchaseFaildCallback;
		public System.Action OnRefreshProductsCallback;

		public System.Action<string> OnValidateReceiptOKCallback;
		public System.Action<string> OnValidateReceiptInvalidCallback;
		public System.Action<string> OnValidateReceiptErrorCallback;

		/// <summary>
		/// Counts validation re-sends for the receipt in flight; reset when a transaction is
		/// finished or when RetryValidate gives up.
		/// </summary>
		private int retryCount=0;

		/// <summary>
		/// True until PurchaseProduct is first called; while true, the invalid-purchase,
		/// in-progress, failed and retry-exhausted callbacks are not raised.
		/// </summary>
		private bool isInitGame = true;
		
		/// <summary>
		/// Identifiers already added to the builder, so each is registered once.
		/// </summary>
		private List<string> _requestProductIDs = new List<string>();
		private List<ProductData> _localProductData = new List<ProductData>();
		/// <summary>
		/// The first package seen for each identifier, which supplies the JPY price for logs.
		/// </summary>
		private Dictionary<string,CurrencyPackage> configProductDic = new Dictionary<string, CurrencyPackage> ();

		void Awake()
		{
			_instance = this;
		}

		private StandardPurchasingModule module = null;
		private ConfigurationBuilder builder = null;
		/// <summary>
		/// Module and builder are created once and kept, so RefreshProducts and the Android store
		/// check in ValidateReceipt reuse them.
		/// </summary>
		void InitModuleBuilder (){
			if (module == null || builder==null) {
				module = StandardPurchasingModule.Instance ();
				builder = ConfigurationBuilder.Instance (module);
			}
		}

		/// <summary>
		/// Returns null for identifiers absent from every pricing list, or before InitProducts has
		/// run.
		/// </summary>
		private CurrencyPackage GetConfigProduct(string productID){
			CurrencyPackage package = null;
			configProductDic.TryGetValue (productID, out package);
			return package;
		}
		private int retryTimes = 3;
		/// <summary>
		/// First packages are scanned before regular and discount ones, so for a duplicate
		/// identifier the first package's config is kept. An exception part-way still initializes
		/// the store with the identifiers registered so far.
		/// </summary>
		public void InitProducts()
		{
			InitModuleBuilder ();
			try {
				string productId = string.Empty;
				CurrencyPackage package = null;
				for (int i = 0; i < pricing.firstPackages.Count; i++) {
					package = pricing.firstPackages [i];
					productId = package.productIdentifier;
					AddProductID (productId);
					if (!configProductDic.ContainsKey (productId)) {
						configProductDic [productId] = package;
					}
				}

				for (int i = 0; i < pricing.packages.Count; i++) {
					package = pricing.packages [i];
					productId = package.productIdentifier;
					AddProductID (productId);
					if (!configProductDic.ContainsKey (productId)) {
						configProductDic [productId] = package;
					}
				}

				for (int i = 0; i < pricing.discountPackages.Count; i++) {
					package = pricing.discountPackages [i];
					productId = package.productIdentifier;
					AddProductID (productId);
					if (!configProductDic.ContainsKey (productId)) {
						configProductDic [productId] = package;
					}
				}
			}catch(Exception e){
				Debug.LogError ("Init IAP request produt id Error");
			}
			RefreshProducts ();
		}

		/// <summary>
		/// Each identifier is registered as Consumable, and duplicates are skipped.
		/// </summary>
		void AddProductID(string productID){
			if (!_requestProductIDs.Contains (productID)) {
				_requestProductIDs.Add (productID);
				builder.AddProduct(productID, UnityEngine.Purchasing.ProductType.Consumable);
			}
		}
		/// <summary>
		/// Does nothing until InitProducts has created the builder; another call re-runs
		/// initialization with the same product set.
		/// </summary>
		public void RefreshProducts()
		{
			if (builder != null) {
				UnityPurchasing.Initialize (this, builder);
			}
		}

		/// <summary>
		/// Rebuilds the local list from scratch, keeping only products the store marks available,
		/// so lookups for any other product return null.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			m_Controller = controller;
			m_Extensions = extensions;
			_localProductData.Clear ();
			if (m_Controller != null) {
				foreach (Product product in m_Controller.products.all)
				{
					if (product.availableToPurchase)
					{
						ProductData data = new ProductData ();
						data.productID = product.definition.id;
						data.isoCurrencyCode = product.metadata.isoCurrencyCode;


						data.localizedTitle = product.metadata.localizedTitle;
						data.localizedPrice =product.metadata.localizedPrice;
						data.localizedPriceString = product.metadata.localizedPriceString;
						_localProductData.Add (data);
					}
				}
			}

		
			if (OnRefreshProductsCallback != null) {
				OnRefreshProductsCallback ();
			}
		}
			

		/// <summary>
		/// retryTimes is only decremented, so at most three retries happen over the component's
		/// life; only after they are used up is the failure logged and
		/// OnInitializeProductsFailedCallback raised.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			if (retryTimes > 0) {
				retryTimes--;
				RefreshProducts ();
				return;
			}
			Debug.LogError ("Billing failed to initialize! Reason is " + error.ToString ());
			switch (error)
			{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				// Ask the user if billing is disabled in device settings.
				Debug.LogError("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				// Developer configuration error; check product metadata.
				Debug.LogError("No products available for purchase!");
				break;
			}
			if (OnInitializeProductsFailedCallback != null) {
				OnInitializeProductsFailedCallback ();
			}
		}


		/// <summary>
		/// Needs OnInitialized to have run, since m_Controller is null before that.
		/// </summary>
		public Product GetProductByID(string id)
		{
			return m_Controller.products.WithID(id);
		}

		/// <summary>
		/// Linear search over the list built in OnInitialized; returns null when the id is unknown
		/// or not purchasable.
		/// </summary>
		public ProductData GetLocalProductDataByID(string id)
		{
			List<ProductData> localProducts = GetAllLocalProductData ();
			if (localProducts != null) {
				for (int i = 0; i < localProducts.Count; i++) {
					if (id == localProducts [i].productID) {
						return localProducts [i];
					}
				}
			}
			return null;
		}

		public List<ProductData> GetAllLocalProductData()
		{
			return _localProductData;
		}

		/// <summary>
		/// An unregistered id is only logged, and the purchase is still attempted. The branches
		/// start a purchase, report one already in progress, or report that the store is not
		/// initialized.
		/// </summary>
		public void PurchaseProduct(string productID)
		{

			isInitGame = false;

			if(!_requestProductIDs.Contains(productID))
			{
				Debug.LogError("IAP Error PurchaseProduct has no productId " + productID);
			}
			if (!m_PurchaseInProgress && m_Controller!=null) {
				m_PurchaseInProgress = true;
				m_Controller.InitiatePurchase(productID);
			} else if(m_PurchaseInProgress && m_Controller!=null){
				if (OnPurchaseInProgressCallback != null) {
					OnPurchaseInProgressCallback ();
				}
			}else if(m_Controller==null){
				if(OnPurchaseDisconnectCallback!=null){
					OnPurchaseDisconnectCallback();
				}
			}
		}
		/// <summary>
		/// Purchases lacking a transaction id or receipt are completed at once and never validated;
		/// all others stay Pending until a validation reply calls FinishTransaction.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
			var purchase = e.purchasedProduct;
			var transaction_id = purchase.transactionID;
			var receipt = purchase.receipt;
			if(string.IsNullOrEmpty(transaction_id) || string.IsNullOrEmpty(receipt)){
				if (!isInitGame) {
					if (OnPurchaseInvalidCallback != null) {
						OnPurchaseInvalidCallback (!string.IsNullOrEmpty (transaction_id) ? transaction_id : string.Empty);
					}
				}
				return PurchaseProcessingResult.Complete;
			}
			ValidateReceipt (e);
			return PurchaseProcessingResult.Pending;
		}
		private void ShowFAQ()
		{
		}

		/// <summary>
		/// The store name is GooglePlay only for the Google Play Android store and AppStore on
		/// iPhone; otherwise it stays empty. With no pitayaService, nothing is sent and the
		/// transaction stays pending.
		/// </summary>
		private void ValidateReceipt(PurchaseEventArgs e){
			var purchase = e.purchasedProduct;
			var transaction_id = purchase.transactionID;
			var receipt = purchase.receipt;

			if(pitayaService==null){
				return;
			}
			string store = string.Empty;
			if (Application.platform == RuntimePlatform.Android) {
				if(module.androidStore==AndroidStore.GooglePlay){
					store = "GooglePlay";
				}
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				store = "AppStore";
			}

			pitayaService.ValidateReceipt(e.purchasedProduct.definition.id, e.purchasedProduct.transactionID, e.purchasedProduct.receipt,store,(Dictionary<string, string> responseHeaders, string responseBody) => {
				// A missing or unreadable STATUS gives -1, and the reply is then only logged, with
				// no retry and no confirmation.
				int responseCode = GetResponseCode(responseHeaders);

				if(responseCode<0){
					Debug.LogError("IAPService responseCode < 0 " + responseCode);
					return;
				}
				try
				{
					switch (responseCode)
					{
					// 200 means accepted: the transaction is confirmed first, then the signal and
					// OnValidateReceiptOKCallback get the product id, and logging runs in its own
					// try so its errors cannot start a retry.
					case 200:
						FinishTransaction(e.purchasedProduct);
						if (purchaseFinishedSignal != null) { purchaseFinishedSignal.Dispatch (e.purchasedProduct.definition.id); }
						decimal priceValue = e.purchasedProduct.metadata.localizedPrice;
						priceValue = Math.Round (priceValue, 2);
						if (OnValidateReceiptOKCallback != null) {
							OnValidateReceiptOKCallback (e.purchasedProduct.definition.id);
						}

						try{
							var pitayaUserData = pitayaService.GetPitayaUserIDData();
                            string userid = string.Empty;
                            if (pitayaUserData != null && !string.IsNullOrEmpty(pitayaUserData.user_id)){
                                userid = pitayaUserData.user_id;
                            }

                            CurrencyPackage package = GetConfigProduct(e.purchasedProduct.definition.id);
							Dictionary<string,string> logdata = new Dictionary<string, string>();
							logdata["type"] = "pay";
							logdata["result"] = "SUCCESS";
							logdata["product_id"] = e.purchasedProduct.definition.id;
							logdata["order_id"] = e.purchasedProduct.transactionID;
							logdata["sbs_user_id"] = userid;

							// The config package's priceJPYen is preferred, and the store's
							// localized price rounded to two places (for example 1.234 gives 1.23)
							// is the fallback; the currency is reported as JPY either way.
							float sdk_pricevalue = package == null ? (float)priceValue : package.priceJPYen;
							string price = package == null ? priceValue.ToString() : package.priceJPYen.ToString();
							logdata["price"] = price;

							pitayaService.pushLog(logdata);

							Dictionary<string, string> appsFlyerEvent = new Dictionary<string, string>();
							appsFlyerEvent.Add ("af_revenue", price);
							appsFlyerEvent.Add ("af_content_id", e.purchasedProduct.definition.id);
							appsFlyerEvent.Add ("af_currency", "JPY");
							appsFlyerEvent.Add ("af_quantity", "1");
							
							AppsFlyer.trackRichEvent ("af_purchase", appsFlyerEvent);
							if (TapjoyUnity.Tapjoy.IsConnected) {
								TapjoyUnity.Tapjoy.TrackPurchase (e.purchasedProduct.definition.id, "JPY", sdk_pricevalue, null);
							}
						}catch (Exception exc) {
							Debug.LogError("PushLog Error IAPService Validate OK product ID " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
						}
						break;
					// 405 means the transaction is confirmed, OnValidateReceiptInvalidCallback
					// gets the transaction id, and a FAILURE log is sent.
					case 405:
							FinishTransaction(e.purchasedProduct);

						if(OnValidateReceiptInvalidCallback!=null){
							OnValidateReceiptInvalidCallback(e.purchasedProduct.transactionID);
						}
						try{
							var pitayaUserData = pitayaService.GetPitayaUserIDData();
							string userid = string.Empty;
							if (pitayaUserData != null && !string.IsNullOrEmpty(pitayaUserData.user_id)){
								userid = pitayaUserData.user_id;
							}

							CurrencyPackage package = GetConfigProduct(e.purchasedProduct.definition.id);

							Dictionary<string,string> logdata = new Dictionary<string, string>();
							logdata["type"] = "pay";
							logdata["result"] = "FAILURE";
							logdata["product_id"] = e.purchasedProduct.definition.id;
							logdata["order_id"] = e.purchasedProduct.transactionID;
							logdata["sbs_user_id"] = userid;
							logdata["price"] = package == null ? string.Empty : package.priceJPYen.ToString();
							
							pitayaService.pushLog(logdata);
						}catch (Exception exc) {
							Debug.LogError("PushLog Error IAPService Validate Error product ID " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
						}
						break;
						// Confirmed like 405 but reported through OnValidateReceiptErrorCallback.
						case 407:
							FinishTransaction(e.purchasedProduct);

						if(OnValidateReceiptErrorCallback!=null){
							OnValidateReceiptErrorCallback(e.purchasedProduct.transactionID);
						}
						try{
							var pitayaUserData = pitayaService.GetPitayaUserIDData();
							string userid = string.Empty;
							if (pitayaUserData != null && !string.IsNullOrEmpty(pitayaUserData.user_id)){
								userid = pitayaUserData.user_id;
							}

							CurrencyPackage package = GetConfigProduct(e.purchasedProduct.definition.id);

							Dictionary<string,string> logdata = new Dictionary<string, string>();
							logdata["type"] = "pay";
							logdata["result"] = "FAILURE";
							logdata["product_id"] = e.purchasedProduct.definition.id;
							logdata["order_id"] = e.purchasedProduct.transactionID;
							logdata["sbs_user_id"] = userid;
							logdata["price"] = package == null ? string.Empty : package.priceJPYen.ToString();
							
							pitayaService.pushLog(logdata);
						}catch (Exception exc) {
							Debug.LogError("PushLog Error IAPService Validate Error product ID " + e.purchasedProduct.definition.id + " Transaction id is " + e.purchasedProduct.transactionID);
						}
						break;
						// Confirmed with no callback and no log.
						case 408:
							FinishTransaction(e.purchasedProduct);
						break;
						// Any other status, or an exception in the handling above, re-sends the
						// validation through RetryValidate.
						default:
						RetryValidate(e);
						Debug.LogError("PitayaError -> OnValidateReceiptCallback status = " + responseCode);
						break;
					}
				}catch(Exception ex){
					RetryValidate(e);
					Debug.LogWarning("PitayaError -> API OnValidateReceiptCallback Error : " + ex);
				}
			});
		}
	
		/// <summary>
		/// Allows two re-sends (retryCount 0 to 1 to 2). The third failing reply resets the count
		/// and, once PurchaseProduct has been called, raises OnValidateReceiptErrorCallback; the
		/// transaction is not finished here.
		/// </summary>
		private void RetryValidate(PurchaseEventArgs e){
			if(retryCount>=2){
				if (!isInitGame) {
					if (OnValidateReceiptErrorCallback != null) {
						OnValidateReceiptErrorCallback (e.purchasedProduct.transactionID);
					}
				}
				retryCount = 0;
				return;
			}
			retryCount ++;
			ValidateReceipt (e);

		}
		/// <summary>
		/// Returns -1 when headers are null, empty or lack STATUS; otherwise it returns what
		/// parseResponseCode yields.
		/// </summary>
		private int GetResponseCode(Dictionary<string, string> responseHeaders)
		{
			int response_code = -1;
			if (responseHeaders != null && responseHeaders.Count > 0)
			{
				if (responseHeaders.ContainsKey("STATUS"))
				{
					response_code = parseResponseCode(responseHeaders["STATUS"]);
				}
				else
				{
					Debug.LogError("response headers has no STATUS. GET bucket headers is " + DecodeResponseHeaders(responseHeaders));
				}
			}
			return response_code;
		}

		/// <summary>
		/// Reads the second space-separated token of a line of at least three, so "HTTP/1.1 200 OK"
		/// gives 200. Fewer tokens give -1, but a non-numeric code gives 0 because TryParse zeroes
		/// its out value.
		/// </summary>
		public static int parseResponseCode(string statusLine)
		{
			int result = -1;
			string[] tokens = statusLine.Split(new char[] { ' ' });
			if (tokens.Length < 3)
			{
				Debug.LogError("invalid response status: " + statusLine);
			}
			else if (!int.TryParse(tokens[1], out result))
			{
				Debug.LogError("invalid response code: " + tokens[1]);
			}

			return result;
		}

		/// <summary>
		/// Formats each header as key=value followed by " | " for the log; an empty dictionary
		/// gives an empty string.
		/// </summary>
		public static string DecodeResponseHeaders(Dictionary<string, string> responseHeaders)
		{
			if (responseHeaders != null)
			{
				string text = string.Empty;
				foreach (String key in responseHeaders.Keys)
				{
					text += key.ToString();
					text += "=";
					text += responseHeaders[key].ToString();
					text += " | ";
				}

				return text;
			}

			return "responseHeaders is null";
		}

		/// <summary>
		/// Clears retry and in-progress state, then confirms the pending purchase, looking the
		/// product up again by its id.
		/// </summary>
		private void FinishTransaction(UnityEngine.Purchasing.Product purchasedProduct){
			retryCount = 0;
			m_PurchaseInProgress = false;
			m_Controller.ConfirmPendingPurchase (GetProductByID (purchasedProduct.definition.id));
		}

		/// <summary>
		/// A cancellation sends a CANCELLED log, a pending existing purchase reports in-progress,
		/// and the listed hard failures raise OnPurchaseFaildCallback and are logged. Any other
		/// reason only gets the lock release at the end, which every path reaches.
		/// </summary>
		public void OnPurchaseFailed(Product item,PurchaseFailureReason r){

			if (r == PurchaseFailureReason.UserCancelled) {
			    try{
                    var pitayaUserData = pitayaService.GetPitayaUserIDData();
                    string userid = string.Empty;
                    if (pitayaUserData != null && !string.IsNullOrEmpty(pitayaUserData.user_id)){
                        userid = pitayaUserData.user_id;
                    }

                    CurrencyPackage package = GetConfigProduct(item.definition.id);

                    Dictionary<string,string> logdata = new Dictionary<string, string>();
					logdata["type"] = "pay";
					logdata["result"] = "CANCELLED";
					logdata["product_id"] = item.definition.id;
					logdata["order_id"] = item.transactionID;
					logdata["sbs_user_id"] = userid;
					logdata["price"] = package == null ? string.Empty : package.priceJPYen.ToString();
					
					pitayaService.pushLog(logdata);
				}catch (Exception exc) {
					Debug.LogError("PushLog Error IAPService Cancel Error product ID " + item.definition.id + " Transaction id is " + item.transactionID);
				}
			} else if(r==PurchaseFailureReason.ExistingPurchasePending){
				if(!isInitGame){
					if(OnPurchaseInProgressCallback!=null){
						OnPurchaseInProgressCallback();
					}
				}
			}else if(r==PurchaseFailureReason.PaymentDeclined||r==PurchaseFailureReason.ProductUnavailable||r==PurchaseFailureReason.PurchasingUnavailable||r==PurchaseFailureReason.SignatureInvalid||r==PurchaseFailureReason.DuplicateTransaction){
				if (!isInitGame) {
					if (OnPurchaseFaildCallback != null) {
						OnPurchaseFaildCallback ();
					}
				}
				Debug.LogError("OnPurchaseFailed " + r + " Product id is " + item.definition.id);
			}
			m_PurchaseInProgress = false;

		}

	}
}
