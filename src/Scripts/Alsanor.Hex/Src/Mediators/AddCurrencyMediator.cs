/*
 * Runs the screen for buying in-game currency with real money. WireUp hooks the view's buttons and
 * the IAPService store callbacks, then asks the store to load its products. A load result either
 * rebuilds the whole screen through RefreshView or rebuilds only the package list. DisplayProducts
 * numbers the rows across the first-purchase list and then the regular list, and OnPackageSelected
 * uses that same numbering to turn a clicked row back into a package before starting the purchase.
 * Store errors fill the shared commonConfirmContext and dispatch "!ShowCommonView", while closing
 * the screen and clicking buy each send a payment tracking event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class AddCurrencyMediator : ManagedMediator<IAddCurrencyView>
    {
        [Inject]
        public IUser user
        {
            get;
            set;
        }
         
        [Inject]
        public RefreshAddCurrencyListSignal refreshAddCurrencyListSignal { get; set; }

        [Inject]
        public IPricing pricing
        {
            get;
            set;
        }

        [Inject]
        public ILifeCycleService lifeCycleService
        {
            get;
            set;
        }

        [Inject]
        public TrackPaymentSignal trackPaymentSignal { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext
        {
            get; set;
        }

        /// <summary>
        /// Starts true, and only RefreshView replaces it, from activity.discountCurrency.
        /// DisplayProducts reads it to decide whether each row gets a discounted counterpart, and
        /// OnPackageSelected reads it to pick which list the purchase comes from.
        /// </summary>
        private bool isDiscountActivity = true;

            
        protected override void WireUp()
        {
            view.onClose += OnCloseButtonClicked;
            view.onBuyClick += OnPackageSelected;
            view.onRetry += OnRetry;
            view.onLawA += OnLawA;
            view.onLawB += OnLawB;
            // Store callbacks are attached only when the IAPService singleton exists; without it
            // the screen still opens but can only show the retry button.
            if (IAPService.Instance != null)
            {
                IAPService.Instance.OnRefreshProductsCallback += OnRefreshProducts;
                IAPService.Instance.OnInitializeProductsFailedCallback += OnInitializeProductsFailedCallback;
                IAPService.Instance.OnPurchaseDisconnectCallback += OnPurchaseDisconnect;
                IAPService.Instance.OnPurchaseInProgressCallback += OnPurchaseInProgress;
                IAPService.Instance.OnPurchaseInvalidCallback += OnPurchaseInvalid;
                IAPService.Instance.OnPurchaseFaildCallback += OnPurchaseFaild;
                IAPService.Instance.OnValidateReceiptOKCallback +=OnValidateReceiptOK;
                IAPService.Instance.OnValidateReceiptInvalidCallback +=OnValidateReceiptInvalid;
                IAPService.Instance.OnValidateReceiptErrorCallback +=OnValidateReceiptError;

                // Handlers are attached before this call, so a callback raised during it still
                // reaches this mediator. The load ends in OnRefreshProducts or
                // OnInitializeProductsFailedCallback.
                IAPService.Instance.InitProducts();
            }
            // Lets other code rebuild the package list without the text, flag and sound work that
            // RefreshView does.
            refreshAddCurrencyListSignal.AddListener(OnRefreshProductList);

            base.WireUp();
        }

        protected override void OnEsc()
        {
            base.OnEsc();
            // Esc behaves exactly like the close button, with the same button sound and close
            // event.
            OnCloseButtonClicked();
        }

        /// <summary>
        /// Removes every handler that WireUp added, under the same null guard on the store
        /// singleton.
        /// </summary>
        protected override void TearDown()
        {
            view.onClose -= OnCloseButtonClicked;
            view.onBuyClick -= OnPackageSelected;
            view.onRetry -= OnRetry;
            view.onLawA -= OnLawA;
            view.onLawB -= OnLawB;
            if (IAPService.Instance != null)
            {
                IAPService.Instance.OnRefreshProductsCallback -= OnRefreshProducts;
                IAPService.Instance.OnInitializeProductsFailedCallback -= OnInitializeProductsFailedCallback;
                IAPService.Instance.OnPurchaseDisconnectCallback -= OnPurchaseDisconnect;
                IAPService.Instance.OnPurchaseInProgressCallback -= OnPurchaseInProgress;
                IAPService.Instance.OnPurchaseInvalidCallback -= OnPurchaseInvalid;
                IAPService.Instance.OnPurchaseFaildCallback -= OnPurchaseFaild;
                IAPService.Instance.OnValidateReceiptOKCallback -= OnValidateReceiptOK;
                IAPService.Instance.OnValidateReceiptInvalidCallback -= OnValidateReceiptInvalid;
                IAPService.Instance.OnValidateReceiptErrorCallback -= OnValidateReceiptError;
            }
            refreshAddCurrencyListSignal.RemoveListener(OnRefreshProductList);
            base.TearDown();
        }

        private void OnValidateReceiptOK(string productID)
        {
        }

        /// <summary>
        /// An invalid receipt and a receipt error show the same dialog: the FAQ text built with the
        /// transaction id, a single OK button and no callback.
        /// </summary>
        private void OnValidateReceiptInvalid(string transactionID)
        {
            // commonConfirmContext is one shared injected object, so it is reset first. Otherwise
            // fields from an earlier dialog, such as the reload callback set by
            // OnPurchaseDisconnect, would carry over.
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText("Purchase_FAQ",transactionID);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            // Every store-related dialog in this class sets the same state value 8.
            commonConfirmContext.state = 8;
            commonConfirmContext.callback = null;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnValidateReceiptError(string transactionID)
        {
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText("Purchase_FAQ",transactionID);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            commonConfirmContext.callback = null;
            managedViewEvent.Dispatch("!ShowCommonView");
        }


        private void OnPurchaseDisconnect()
        {
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText("Purchase_Disconnect");
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            // This is the only store dialog here with an action. Confirming it reloads the
            // products, and the result comes back through the same load callbacks as in WireUp.
            commonConfirmContext.callback = delegate() {
                if (IAPService.Instance != null)
                {
                    IAPService.Instance.InitProducts();
                }
            };
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnPurchaseInProgress()
        {
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText("Purchase_In_Progress");
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            commonConfirmContext.callback = null;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnPurchaseInvalid(string transactionID)
        {
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText("Purchase_Invalid_Order",transactionID);
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            commonConfirmContext.callback = null;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnPurchaseFaild()
        {
            commonConfirmContext.Reset();
            commonConfirmContext.descLabel = localizationService.GetText("Purchase_Faild");
            commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
            commonConfirmContext.state = 8;
            commonConfirmContext.callback = null;
            managedViewEvent.Dispatch("!ShowCommonView");
        }
         

        /// <summary>
        /// A successful product load does a full RefreshView, so the texts, discount flag, law
        /// display and appearance sound are all applied again.
        /// </summary>
        private void OnRefreshProducts()
        { 
            RefreshView();
        }

        private void OnInitializeProductsFailedCallback()
        {
            // A failed load only rebuilds the list, and with no local product data that shows the
            // retry button.
            OnRefreshProductList();
        }
          
        private void OnLawA()
        {
            Application.OpenURL(settings.lawA);
        }

        private void OnLawB()
        {
            // Only the three listed language codes open a page; any other language does nothing.
            switch (LocalFontContainer.Instance.language)
            {
                case "jp":
                    Application.OpenURL(settings.lawB_jp);
                    break;
                case "en":
                    Application.OpenURL(settings.lawB_en);
                    break;
                case "zh_hant":
                    Application.OpenURL(settings.lawB_ch);
                    break;
            }
        }


        /// <summary>
        /// Sends the "shop_close" tracking step with all other fields empty before the base removal
        /// runs.
        /// </summary>
        public override void OnRemove()
        {
            //送出
            TrackPayment.TrackPaymentData data = new TrackPayment.TrackPaymentData()
                {
                    step = "shop_close",
                    st1 = string.Empty,
                    order_id = string.Empty,
                    ec = string.Empty,
                    em = string.Empty,
                    reason = string.Empty
                };
            trackPaymentSignal.Dispatch(data);

            base.OnRemove();
        }

        public override void RefreshView()
        {
            view.localizationService = localizationService;
            // This is the only place the discount flag is refreshed; OnRefreshProductList keeps
            // whatever value was last read here.
            isDiscountActivity = activity.discountCurrency;
            view.retryText = localizationService.GetText("button_addcurrency_retry");
            view.captionText = localizationService.GetText("ui_addcurrency_caption");
            view.addMore = localizationService.GetText("ui_anything_more");
            view.addNoMore = localizationService.GetText("ui_addcoin_no_more");
            bool isRefresh = false;
            // Clears the previous rows first, so repeated refreshes do not pile up duplicate
            // packages.
            view.CleanUp();

            // Products are listed only when the store exists and has at least one local product. A
            // count of 0 leaves isRefresh true, which shows the retry button instead.
            if (IAPService.Instance != null && IAPService.Instance.GetAllLocalProductData().Count > 0) {
                DisplayProducts();
            }else
            {
                isRefresh = true;
            }

            view.ShowRetryButton(isRefresh);

            // Any positive currency_law shows the law display; 0 or a negative value hides it.
            if (settings.currency_law > 0)
            {
                view.isCurrenyLawShow = true;
            }
            else
            {
                view.isCurrenyLawShow = false;
            }
            view.Refresh();
            audioService.Play(AudioId.MenuAppearance);
        }
          
        /// <summary>
        /// The button is hidden at once. If the reload still finds no products, the failure
        /// callback rebuilds the list and shows the button again.
        /// </summary>
        private void OnRetry()
        {
            view.ShowRetryButton(false);

            if (IAPService.Instance != null) {
                IAPService.Instance.InitProducts();
            }
        }

        /// <summary>
        /// Does the same list rebuild as RefreshView but skips the texts, the discount flag, the
        /// law display and the sound.
        /// </summary>
        private void OnRefreshProductList()
        {
            bool isRefresh = false;
            view.CleanUp();

            if (IAPService.Instance != null && IAPService.Instance.GetAllLocalProductData().Count > 0)
            {
                DisplayProducts();
            }else
            {
                isRefresh = true;
            }
            view.ShowRetryButton(isRefresh);
            view.Refresh();
        }

        /// <summary>
        /// index runs across both loops, so view ids follow the order first-purchase packages, then
        /// regular packages. For example, with 3 first-purchase and 5 regular packages, the rows
        /// get ids 0–2 and then 3–7, which OnPackageSelected relies on.
        /// </summary>
        private void DisplayProducts()
        {
            IList<CurrencyPackage> packages;
            int j = 0;
            int index = 0;
            if (this.user.isFirstCurrencyDiscount)
            {
                packages = this.pricing.firstPackages;
                j = 0;
                while (j < packages.Count)
                {
                    var pack = packages [j];
                    // With no store or no local data for this product id, the price falls back to
                    // the package's JPY price. Otherwise the store's currency code and localized
                    // price are used.
                    var localProduct = IAPService.Instance != null
                        ? IAPService.Instance.GetLocalProductDataByID(pack.productIdentifier)
                        : null;

                    pack.realPricePrefix = localProduct != null ? localProduct.isoCurrencyCode : "JPY";
                    // Example: a local product with code "USD" and price 4.99 gives text "4.99"
                    // and amount 4.99. A missing local product gives prefix "JPY" and priceJPYen.
                    // A store product that reports "JPY" also takes priceJPYen rather than the
                    // store price.
                    pack.realPriceText = pack.realPricePrefix == "JPY"
                        ? pack.priceJPYen.ToString()
                        : localProduct.localizedPrice.ToString();
                    pack.realPriceAmount = pack.realPricePrefix == "JPY"
                        ? pack.priceJPYen 
                        : (float)Math.Round (localProduct.localizedPrice, 2);

                    string memo = this.localizationService.GetText("ui_anything_more");
                    bool isJp = Alsanor.Utils.Language.IsJapanese;
                    // When the discount activity is on, the first-purchase row passes the same
                    // package object as its discounted counterpart.
                    this.view.AddPackage (index++, isJp, memo, pack, this.isDiscountActivity ? this.pricing.firstPackages [j] : null);

                    j++;
                }
            }

            packages = this.pricing.packages;
            j = 0;

            while (j < packages.Count)
            {
                var pack = packages [j];

                var localProduct = IAPService.Instance != null
                                   ? IAPService.Instance.GetLocalProductDataByID(pack.productIdentifier)
                                   : null;

                pack.realPricePrefix = localProduct != null ? localProduct.isoCurrencyCode : "JPY";
                pack.realPriceText = pack.realPricePrefix == "JPY"
                                       ? pack.priceJPYen.ToString()
                                       : localProduct.localizedPrice.ToString();
                pack.realPriceAmount = pack.realPricePrefix == "JPY"
                                        ? pack.priceJPYen 
                                        : (float)Math.Round (localProduct.localizedPrice, 2);

                string memo = this.localizationService.GetText("ui_anything_more");
                bool isJp = Alsanor.Utils.Language.IsJapanese;

                // discountPackages is read at the same index as packages, so it must hold at least
                // as many entries. The discount entry is not priced by the store itself, so it
                // copies the regular package's displayed price fields.
                var discountPack = this.pricing.discountPackages [j];
                discountPack.realPricePrefix = pack.realPricePrefix;
                discountPack.realPriceText = pack.realPriceText;
                discountPack.realPriceAmount = pack.realPriceAmount;

                this.view.AddPackage (index++, isJp, memo, pack, this.isDiscountActivity ? discountPack : null);
                j++;
            }


            // Layout runs once, after every row from both lists has been added.
            this.view.LayoutPackages ();
        }

        private void OnCloseButtonClicked()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch(_screenId + "!Close");
        }

        private void OnPackageSelected(int id)
        {
            audioService.Play(AudioId.NeutralButton);
            // id is the view row number from DisplayProducts. While the first-purchase discount is
            // active, ids below the first list's count pick from that list, and higher ids are
            // shifted down to index the regular lists.
            CurrencyPackage package = null;
            //first diamond discount
            if (this.user.isFirstCurrencyDiscount)
            {
                if (id < this.pricing.firstPackages.Count)
                {
                    package = this.pricing.firstPackages [id];
                }else{

                    // Example: with 3 first-purchase packages, id 4 becomes index 1 in the regular
                    // lists.
                    id -= this.pricing.firstPackages.Count;
                }
            }
            if (package == null)
            {
                // The flag decides whether the product identifier comes from the discount list or
                // the regular list, matching what DisplayProducts passed as each row's discounted
                // counterpart.
                if (this.isDiscountActivity)
                {
                    package = this.pricing.discountPackages [id];
                }else
                {
                    package = this.pricing.packages [id];
                }
            }

            //送出
            TrackPayment.TrackPaymentData data = new TrackPayment.TrackPaymentData()
                {
                    step = "click_buy_button",
                    st1 = package.productIdentifier,
                    order_id = string.Empty,
                    ec = string.Empty,
                    em = string.Empty,
                    reason = string.Empty
                };
            // The click is tracked before the purchase call, so it is sent even when the store
            // singleton is missing.
            trackPaymentSignal.Dispatch(data);

            if (IAPService.Instance != null) {
                IAPService.Instance.PurchaseProduct(package.productIdentifier);
            }
        }
    }
}
