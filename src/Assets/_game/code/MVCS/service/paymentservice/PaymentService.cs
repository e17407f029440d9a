/*
 * Connects the game to the in-app store: Awake gets the store, routes its product-load and
 * transaction callbacks here and picks up the sibling LifeCycleService and TrackingService.
 * Product metadata (amount, USD and JPY prices) sits in _productInfoMap, while successful store
 * loads fill _products and a map of display prices filtered through supportCharacterAsset. When
 * the store asks whether to finish a transaction, the receipt goes to Google Play validation with
 * merged tracking fields, and the returned promise resolves to false only on a validation Failure.
 * Every transaction outcome ends by switching the lifecycle mode to Unity, and tracking steps go
 * out through trackPaymentSignal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Alsanor.Services.Payment;
using Promises;
using Alsanor.Utils;
using TRACKING = Alsanor.Tracking;
using System.Linq;
using Alsanor.InAppPurchase;
using Alsanor.Tracking;

namespace Alsanor.Hex4
{
	public class PaymentService : MonoBehaviour, IPaymentService
	{
		
		public TextAsset supportCharacterAsset;
		public enum ProductStatusUpdate
		{
			NewDataAvailable,
			FailedToRetrieve
		};

		public enum PurchaseResult
		{
			Success,
			Failed,
			Cancelled,
			Deferred
		};

		/// <summary>
		/// amount feeds the quantity tracking field, priceUSDollars the price_usd field, and
		/// priceJPYen the JPY revenue sent after a successful validation.
		/// </summary>
		public class ProductInfo
		{
			public string id { get; set; }
			public int amount { get; set; }
			public float priceUSDollars { get; set; }
			public float priceJPYen { get; set; }
		}

		List<Product> _products = new List<Product>();

		/// <summary>
		/// Keyed by product id; GetAmount, GetPriceUSDollars and GetPriceJPY read it.
		/// </summary>
		IDictionary<string, ProductInfo> _productInfoMap = new SortedDictionary<string, ProductInfo>();
		Dictionary<string, string> _idFormattedPriceMap = new Dictionary<string, string>();

		string[] _productIdsArray;
		private LifeCycleService _lifeCyleService;
		private TrackingService _trackingService;

		/// <summary>
		/// Handler slots are assigned, not added to, so each replaces whatever the store held.
		/// Either sibling service may be missing, and later code checks them for null.
		/// </summary>
		void Awake()
		{
			_store = Alsanor.InAppPurchase.Store.GetStore(false);
			_store.ProductsLoadedEvent = OnProductsLoaded;
			_store.ShouldFinishTransactionEvent = OnTransactionShouldFinish;
			_store.TransactionCancelledEvent = OnTransactionCancelled;
			_store.TransactionSucceededEvent = OnTransactionSucceded;
			_store.TransactionFailedEvent = OnTransactionFailed;
			_store.TransactionDeferredEvent = OnTransactionDeferred;

			_lifeCyleService = this.GetComponent<LifeCycleService>();
			_trackingService = this.GetComponent<TrackingService>();
		}

		void InitProductInfo( List<ProductInfo> productInfos )
		{

			// The array and map are rebuilt on each call; with a duplicate id the array keeps both
			// entries while the map keeps the last ProductInfo.
			_productIdsArray = new string[productInfos.Count];
	
			_productInfoMap.Clear();

			for (int i = 0, count = productInfos.Count; i < count; i++)
			{
				ProductInfo productInfo = productInfos[i];
		
				// update both maps
				_productInfoMap[productInfo.id] = productInfo;
		
				_productIdsArray[i] = productInfo.id;
			}
		}

		StoreInitData GetStoreInitData()
		{
			StoreInitData storeInitData = new StoreInitData();
			storeInitData.productIds = _productIdsArray;
			storeInitData.publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			return storeInitData;
		}

		/// <summary>
		/// Reads the display price stored by OnProductsLoaded; for an id with no entry TryGetValue
		/// leaves price null.
		/// </summary>
		public string GetPrice(string id)
		{
			string price = string.Empty;
			_idFormattedPriceMap.TryGetValue(id, out price); 
			Log.Assert((price != string.Empty), "PAYMENT : COULD NOT FIND PRICE FOR ID = " + id, string.Empty);
			return price;
		}

		/// <summary>
		/// The store's numeric price rounded to two decimals, e.g. 4.999 gives 5; 0 when the id
		/// isn't among the loaded products.
		/// </summary>
		public float GetPriceAmount(string id)
		{
			Product product = GetProduct(id);
			if (product != null)
			{
				return (float)Math.Round(product.priceAmount, 2);
			}
			return 0;
		}

		/// <summary>
		/// Drops digits, dots and commas and keeps the rest, so "$ 0.99" gives "$ ".
		/// </summary>
		public string GetPricePrefix(string productID)
		{
			string price = GetPrice(productID);
			string result = String.Empty;
			// Remove numbers and separator charactesrs
			char c;
			foreach (char val in price)
			{
				c = val;
				if((c >= '0' && c <= '9') || c == '.'  || c == ',')
					continue;
				result += c;
			}
			return result;
		}
		
		public bool paymentsDisabled
		{
			get
			{
				return ( _store == null || _store.queryState == ProductQueryState.PaymentIsDisabled) ;
			}
		}
		
		public bool hasProductDetails
		{
			get
			{
				return (_products.Count > 0);
			}
		}
		

		private Alsanor.InAppPurchase.IStore _store;
		string _lastId;

		public void Buy(string id)
		{
		}

		public void RetryToBuy()
		{
			if (_lastId != null)
			{
				Buy(_lastId);
			}

		}

		/// <summary>
		/// On Success the product list is replaced and every product's display price is stored
		/// under its id; any other state empties the product list and keeps the old prices, and
		/// LessThanExpected in a production build also logs a warning.
		/// </summary>
		void OnProductsLoaded(Product[] products, ProductQueryState productQueryState)
		{

			Log.Info("PAYMENT : RECEIVED PRODUCTLIST COUNT = " + ( (products == null) ? "null" : products.Length.ToString() ) + " / " + _productInfoMap.Count );

			
			ProductStatusUpdate result = ProductStatusUpdate.FailedToRetrieve;

			if (productQueryState == ProductQueryState.Success)
			{
				_products = new List<Product>(products);
				_idFormattedPriceMap.Clear();
				for (int i=0; i < _products.Count; i++) {
					Product product = _products[i];
					_idFormattedPriceMap[product.productId] = CreateFormattedPrice(product);
				}
				

				result = ProductStatusUpdate.NewDataAvailable;

				
			}
			else
			{
				_products.Clear();
				if (BuildEnvironmentService.type == BuildEnvironmentTypeId.Production && productQueryState == ProductQueryState.LessThanExpected)
				{
					Log.Warning("PAYMENT : RECEIVED PRODUCT LIST LENGTH DOES NOT MATCH PRODUCT IDENTIFIERS", string.Empty);
				}
			}
		}

		/// <summary>
		/// Keeps only characters found in supportCharacterAsset's text, plus spaces: if the asset
		/// holds "0123456789.$", "US$ 0.99" becomes "$ 0.99". The asset must be assigned, since its
		/// text is read for every product.
		/// </summary>
		string CreateFormattedPrice( Product product )
		{
			string formattedPrice = string.Empty;
			string supporterCharacters = supportCharacterAsset.text;
			Log.Info("CreateFormattedPrice: product.priceText:" + product.priceText + " supporterCharacters:" + supporterCharacters);

			foreach (char priceChar in product.priceText) 
			{

				if(supporterCharacters.Contains(((char)priceChar).ToString()) || priceChar == ' ')
				{
					formattedPrice += priceChar;
				}
			
			}
			Log.Info("CreateFormattedPrice: formattedPrice:" + formattedPrice);
			return formattedPrice;
			
		}
		
		Promise<bool> OnTransactionShouldFinish( Transaction transaction )
		{

			Log.Info("PAYMENT : PURCHASE STORE SUCCCESS " + transaction.productId);

			TrackPayment.TrackPaymentData trackPayData = new TrackPayment.TrackPaymentData(){
				step = "pre_validation",
				st1 = transaction.productId,
				order_id = transaction.transactionId,
				ec = string.Empty,
				em = string.Empty,
				reason = string.Empty
			};
			
			// trackPaymentSignal must be set before any transaction callback, since dispatching
			// through a null property throws.
			trackPaymentSignal.Dispatch( trackPayData );

			// The check reads the mode, so it must run before the mode is switched to Unity below;
			// it passes only in Native mode while in the background.
			if (ShouldDispatchGotToBackground())
			{
				_lifeCyleService.goToBackgroundSignal.Dispatch();
			}
			// we set the mode to unity here already so there is not Native messages send.
			// this results in: a) faster callback and b) no problems about having same result totals (for example when sendBonusComplete happens)
			// The Native part knows hot wo intercept this ( "confirmCallback" is send after this method)
			HandleSetLifeCycleServiceMode(LifeCycleService.Mode.Unity);

			Log.Info("PAYMENT : STARTING PURCHASE VALIDATION " + transaction.productId);

		
			// Fields merge in rising precedence: the transaction's own data, then TrackingService
			// payment data, then the product fields from AddProductTrackingData, which overwrite
			// equal keys.
			Dictionary<string, object> d = GetTrackingData( transaction.trackingData.ToDictionary( a => a.Key, a => a.Value ) );
			AddProductTrackingData( d, transaction );
			AddTalkingDataTracking( transaction, "pre_validation" );

			Deferred<bool> deferedObject = new Deferred<bool>();

			// Success and Error both resolve true; only Failure resolves false. Success also
			// dispatches a tracking step and reports the purchase to AppsFlyer and Tapjoy.
			var fulfilledCallback = new Promise<PaymentValidationResult>.Fulfilled((PaymentValidationResult obj) =>
			{			

				var result = obj;
				Boolean purchaseCompleted = true;					
				 
				switch(result)
				{

					case PaymentValidationResult.Success:
						Log.Info("PAYMENT : PURCHASE VALIDATION SUCCCESS " + transaction.productId);
						trackPayData = new TrackPayment.TrackPaymentData(){
							step = "product_server_validation_true",
							st1 = transaction.productId,
							order_id = transaction.transactionId,
							ec = string.Empty,
							em = string.Empty,
							reason = string.Empty,
							priceJPY = GetPriceJPY(transaction.productId)
						};
						
						trackPaymentSignal.Dispatch( trackPayData );
						
						AddTalkingDataTracking( transaction, "product_server_validation_true" );
						break;

					case PaymentValidationResult.Failure:
						Log.Info("PAYMENT : PURCHASE VALIDATION FAILURE " + transaction.productId);
						trackPayData = new TrackPayment.TrackPaymentData(){
							step = "product_server_validation_false",
							st1 = transaction.productId,
							order_id = transaction.transactionId,
							ec = string.Empty,
							em = string.Empty,
							reason = string.Empty,
							priceJPY = GetPriceJPY(transaction.productId)
						};
						
						trackPaymentSignal.Dispatch( trackPayData );
						purchaseCompleted = false;
						break;

					case PaymentValidationResult.Error:
						Log.Info("PAYMENT : PURCHASE VALIDATION ERROR (1) " + transaction.productId);
						break;
				}
				deferedObject.Fulfill(purchaseCompleted);
			});
			// A rejected validation also resolves true.
			var rejectedCallback = new Promise<PaymentValidationResult>.Failed((Exception error) =>
			{
				Log.Info("PAYMENT : PURCHASE VALIDATION ERROR (2) " + transaction.productId);
				deferedObject.Fulfill(true);
			});

			// Added after the callbacks are built but before d is sent, so these parameters reach
			// the validation request.
			var baseParameters = TRACKING.Tracking.baseParameters;
			if (baseParameters != null)
			{
				baseParameters.AddParametersTo(d);
			}

			PaymentValidation.ValidateGooglePlayReceiptAsync( transaction.receiptInBase64, transaction.signature, d ).QueueOnMainThread( fulfilledCallback, rejectedCallback);
			
			return deferedObject.promise;
		}

		/// <summary>
		/// Only the product_server_validation_true step sends anything: an AppsFlyer af_purchase
		/// event with the ProductInfo JPY price as revenue and quantity 1, plus a Tapjoy purchase
		/// when Tapjoy is connected. An id without ProductInfo reports revenue 0.
		/// </summary>
		void AddTalkingDataTracking(Transaction transaction, string step)
		{
			if ( step == "pre_validation" )
			{
			}
			else if( step == "product_server_validation_true" )
			{
				
				float priceJPY = GetPriceJPY(transaction.productId);
				
				Dictionary<string,string> parametersAppsFlyer = new Dictionary<string,string>();
				parametersAppsFlyer.Add("af_revenue",priceJPY.ToString());
				parametersAppsFlyer.Add("af_content_id",transaction.productId);
				parametersAppsFlyer.Add("af_currency","JPY");
				parametersAppsFlyer.Add("af_quantity","1");
				
				AppsFlyer.trackRichEvent("af_purchase", parametersAppsFlyer);


				if (TapjoyUnity.Tapjoy.IsConnected){
					TapjoyUnity.Tapjoy.TrackPurchase(transaction.productId, "JPY", priceJPY, null);	
				}
			}
		}

		bool ShouldDispatchGotToBackground()
		{
			return _lifeCyleService != null && _lifeCyleService.mode == LifeCycleService.Mode.Native && _lifeCyleService.state == LifeCycleService.State.Background && _lifeCyleService.goToBackgroundSignal != null;
		}


		Dictionary<string, object> GetTrackingData( Dictionary<string, object> trackingDict ){

			
			if ( _trackingService != null )
			{
				Dictionary<string, object> dict = _trackingService.GetPaymentTrackingData();
				foreach ( KeyValuePair<string, object> pair in dict )
				{
					trackingDict[ pair.Key ] = pair.Value;
				}
			}

			return trackingDict;
		}


		/// <summary>
		/// item is always gems; price and currency come only from a loaded store product, while
		/// quantity and price_usd come from ProductInfo and fall back to 0.
		/// </summary>
		void AddProductTrackingData( Dictionary<string, object> trackingDict, Transaction transaction )
		{

			Product _product = GetProduct(transaction.productId);

			trackingDict[ "item" ] = "gems";
			
			if( _product != null )
			{
				trackingDict[ "price" ] = _product.priceAmount.ToString();
				trackingDict[ "currency" ] = _product.currencyCode;
			}

			trackingDict[ "quantity" ] = GetAmount(transaction.productId).ToString();
			trackingDict[ "price_usd" ] = GetPriceUSDollars(transaction.productId).ToString();

			trackingDict[ "device" ] = Alsanor.Tracking.Parameters.DeviceType.type;
			trackingDict[ "osversion" ] = Alsanor.Tracking.Parameters.OperatingSystem.version;
			trackingDict[ "language" ] = Language.SystemLanguageISOCode( Application.systemLanguage );
			trackingDict[ "tscreated" ] = ThreadSafe.Time.EpochTime().ToString();
			trackingDict[ "mid" ] = DeviceInfo.DeviceId.uniqueIdentifier;
			trackingDict[ "version" ] = DeviceInfo.Bundle.version;
			trackingDict[ "bvn" ] = DeviceInfo.Bundle.build;
		}


		Product GetProduct( string id )
		{

			Product _product = null;
			
			for (int i = 0, count = _products.Count; i < count; i++)
			{
				Product val = _products[i];
				if ( val.productId == id )
				{
					_product = val;
					break;
				}
			}

			return _product;
		}

		/// <summary>
		/// Gives 0 for an id missing from _productInfoMap, as GetPriceUSDollars and GetPriceJPY
		/// below also do.
		/// </summary>
		int GetAmount( string productId )
		{
			
			int amount = 0;
			
			ProductInfo productInfo;
			_productInfoMap.TryGetValue( productId, out productInfo );
			
			if ( productInfo != null )
			{
				amount = productInfo.amount;
			}
			
			return amount;
		}

		float GetPriceUSDollars( string productId )
		{

			float price = 0f;

			ProductInfo productInfo;
			_productInfoMap.TryGetValue( productId, out productInfo );
			
			if ( productInfo != null )
			{
				price = productInfo.priceUSDollars;
			}

			return price;
		}
		
		public float GetPriceJPY( string productId )
		{
			
			float price = 0f;
			
			ProductInfo productInfo;
			_productInfoMap.TryGetValue( productId, out productInfo );
			
			if ( productInfo != null )
			{
				price = productInfo.priceJPYen;
			}
			
			return price;
		}

		
		void OnTransactionSucceded( string productId ) {
			HandleUpdateTrackingService( productId );
			TransactionComplete( PurchaseResult.Success, productId );
		}
		
		void OnTransactionFailed( string productId, TransactionErrorCode errorCode, string message ) {
			Log.Info( "PAYMENT : PURCHASE FAILED " + errorCode + " " + message );

			TransactionComplete( PurchaseResult.Failed, productId );
		}
		
		void OnTransactionCancelled( string productId, string message ) {
			TrackPayment.TrackPaymentData trackPayData = new TrackPayment.TrackPaymentData(){
				step = "product_cancelled",
				st1 = productId,
				order_id = string.Empty,
				ec = string.Empty,
				em = message,
				reason = string.Empty,
				priceJPY = GetPriceJPY(productId)
			};
			trackPaymentSignal.Dispatch( trackPayData );
			Log.Info( "PAYMENT : PURCHASE CANCELLED " + message );
			TransactionComplete( PurchaseResult.Cancelled, productId );
		}
		
		void OnTransactionDeferred( string productId ) {
			Log.Info( "PAYMENT : PURCHASE DEFERRED" );
			TransactionComplete( PurchaseResult.Deferred, productId );

		}
		
		/// <summary>
		/// Each outcome ends here, and the only effect is putting the lifecycle service back in
		/// Unity mode.
		/// </summary>
		void TransactionComplete( PurchaseResult result, string productId ) {
			HandleSetLifeCycleServiceMode(LifeCycleService.Mode.Unity);
		}

		/// <summary>
		/// Parses the formatted display price; text that doesn't parse as a float, such as one with
		/// a currency symbol, records 0.
		/// </summary>
		void HandleUpdateTrackingService(string productIdentifier)
		{
			if ( _trackingService != null)
			{
				string price = GetPrice(productIdentifier);
				float priceFloat = 0;
				float.TryParse(price, out priceFloat);
				_trackingService.AddPayment(priceFloat);
			}
		}

		void HandleSetLifeCycleServiceMode(LifeCycleService.Mode mode)
		{
			if (_lifeCyleService != null)
			{
				_lifeCyleService.mode = mode;
			}
		}

		/// <summary>
		/// Set from outside but read only here, when dispatching tracking steps.
		/// </summary>
		public TrackPaymentSignal trackPaymentSignal { private get; set; }


		
	}			

}
