/*
 * Picks an ad network, plays a rewarded video and reports completion through onFinishVedio. Awake
 * publishes the instance, and Start wires the Maio callbacks and starts Maio. OnEnable/OnDisable
 * attach and detach the Tapjoy handlers. Update polls Tapjoy until it is connected, then requests
 * content for finishTaskPlacement. IsAdReady and PlayAd share one rule based on
 * LocalFontContainer.language and adPlayTimes: for "jp", Tapjoy is used when adPlayTimes is 1 and
 * Maio otherwise; for other languages, Tapjoy; in every case Unity Ads is the fallback. Each play
 * also pushes a log record naming the network and the caller's ui label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TapjoyUnity;

namespace Alsanor.Hex4{
    public class AdService:MonoBehaviour {

        public const int MAIN_HUD = 1;
        public const int PRESTART = 4;
        public const int ADD_ENERGY = 2;
        public const string MEDIA_ID = "YOUR_MAIO_MEDIA_ID";
        public const string ZONE_ID = "YOUR_MAIO_ZONE_ID";
        private const string media = "YOUR_MEDIA_ID";
        private const int spot = 1;
        /// <summary>
        /// Passed to Maio.SetAdTestMode just before Maio.Start.
        /// </summary>
        public bool IsMaioTestMode;

        /// <summary>
        /// Set in Awake to the latest AdService to wake. AddEnergyView checks it for null before
        /// subscribing.
        /// </summary>
        public static AdService Instance;

        /// <summary>
        /// Counts PlayAd calls made while the language is "jp", whether or not an ad started. It is
        /// never reset, so calls at counts 0, 1, 2, 3 go to Maio, Tapjoy, Maio, Maio (each falling
        /// back to Unity Ads).
        /// </summary>
        private int adPlayTimes;

        /// <summary>
        /// Raised when a rewarded video counts as done: a non-skipped Maio finish, a Unity Ads
        /// completion callback, or any dismissal of the Tapjoy finishTaskPlacement.
        /// </summary>
        public event Action onFinishVedio;

        public string samplePlacementName = "video_unit";
        public string finishTaskPlacementName = "FinishTask";
        public TJPlacement finishTaskPlacement;
        /// <summary>
        /// Latest Tapjoy status text, overwritten by the handlers below.
        /// </summary>
        public string output = string.Empty;
        public bool shouldPreload; // Preload content?
        /// <summary>
        /// Set true when the finish placement reports available content and cleared on any
        /// dismissal. IsTapjoyAdReady asks the placement directly instead.
        /// </summary>
        public bool contentIsReadyForPlacement;
 



        #region unity functions

        private void Awake(){
            Instance = this;
        }

        private void Start(){
            // Only OnFinishedAd has behaviour; the other Maio callbacks are empty.
            Maio.OnInitialized += () => {
            };

            Maio.OnChangedCanShow += (zoneId, newValue) => {
            };
            Maio.OnStartAd += (zoneId) => {
            };
            // Skipped Maio views grant nothing. The subscriber check happens before queuing
            // through Loom.QueueOnMainThread, not when the queued action runs.
            Maio.OnFinishedAd += (zoneId, playtime, skipped, rewardParam) => {
                if (!skipped) {
                    if(onFinishVedio!=null){
                       Loom.QueueOnMainThread(()=>{
                            onFinishVedio();
                       });
                    }
                }
            };
            Maio.OnClickedAd += (zoneId) => {
            };
            Maio.OnClosedAd += (zoneId) => {
            };
            Maio.OnFailed += (zoneId, reason) => {
            };

            // Test mode is applied before Maio is started with MEDIA_ID.
            Maio.SetAdTestMode(IsMaioTestMode);
            Maio.Start(MEDIA_ID);
        }

        public bool IsAdReady(){
            // Expects a LocalFontContainer in the scene; its language selects the network order.
            LocalFontContainer container = FindObjectOfType<LocalFontContainer>();
            if (container.language == "jp") {
                // Mirrors PlayAd: in "jp", count 1 checks Tapjoy and other counts check Maio.
                // Unity Ads is checked afterwards as the common fallback.
                if(adPlayTimes!=1){
                    if (IsMaionAdReady ()) {
                        return true;
                    }
                }else{
                    if(IsTapjoyAdReady()){
                        return true;
                    }
                }
            } else {
                if(IsTapjoyAdReady()){
                    return true;
                }
            }
            if(UnityAdsHelper.IsReady()){
                return true;
            }
            // Reached only when none of the networks checked above is ready.
            Debug.Log ("AdService There are no ads that can be played");
            return false;

        }

        private bool IsMaionAdReady(){
            // Readiness is asked for ZONE_ID only.
            if (Maio.CanShow (ZONE_ID)) {
                return true;
            }
            return false;
        }
			
        private void PlayMaioAD(string ui){
            // The log is pushed right after the show request, before any result is known. A
            // failing push is caught and reported with Debug.LogError, so logging does not stop
            // the ad.
            Maio.Show (ZONE_ID);
            try {
                Dictionary<string,string> log = new Dictionary<string, string>();
                log.Add("type","ad");
                log.Add("ad_type","Maio");
                log.Add("ad_ui",ui);
                ModelInstance.Instance.pitayaService.pushLog(log);
            } catch (Exception e) {
                Debug.LogError ("ad log error");
            }
        }

        private void PlayUnityAD(string ui){
            // null goes in as the first argument. The completion callback queues the event raise
            // through Loom.QueueOnMainThread, and the subscriber check runs inside the queued
            // action.
            UnityAdsHelper.ShowAd(null,()=>{
                Loom.QueueOnMainThread(()=>{
                    if(onFinishVedio!=null){
                       onFinishVedio();
                   }
                });
            });
            try {
                Dictionary<string,string> log = new Dictionary<string, string>();
                log.Add("type","ad");
                log.Add("ad_type","Unity");
                log.Add("ad_ui",ui);
                ModelInstance.Instance.pitayaService.pushLog(log);
            } catch (Exception e) {
                Debug.LogError ("ad log error");
            }
        }

        /// <summary>
        /// ui only labels the log record; it does not affect which network plays.
        /// </summary>
        public void PlayAd(string ui) {
            Debug.Log ("AdService PlayAd: will play ad, ui="+ui);
            LocalFontContainer container = FindObjectOfType<LocalFontContainer>();
            if (container.language == "jp") {
                // Same routing as IsAdReady. If neither network in a branch is ready, nothing
                // plays and no event is raised.
                if(adPlayTimes!=1){
                    if(IsMaionAdReady()){
                        Debug.Log ("AdService PlayAd: maio in japan");
                        PlayMaioAD(ui);
                    }else{
                        if(UnityAdsHelper.IsReady()){
                            Debug.Log ("AdService PlayAd: unity in japan");
                            PlayUnityAD(ui);
                        }
                    }
                }else{
                    if(IsTapjoyAdReady()){
                        Debug.Log ("AdService PlayAd: tapjoy in japan");
                        PlayTapjoyAd (ui);
                    }else if(UnityAdsHelper.IsReady()){
                        Debug.Log ("AdService PlayAd: tapjoy in japan");
                        PlayUnityAD(ui);
                    }
                }
                // Incremented on every "jp" call, even when no network was ready.
                adPlayTimes++;
            } else {
                // Outside "jp", Tapjoy is tried first and Unity Ads second; adPlayTimes is not
                // touched.
                if(IsTapjoyAdReady()){
                    Debug.Log ("AdService PlayAd: tapjoy in overseas");
                    PlayTapjoyAd (ui);
                }else if(UnityAdsHelper.IsReady()){
                    Debug.Log ("AdService PlayAd: unity in overseas");
                    PlayUnityAD(ui);
                }
            }
        }
        #endregion
        #region tapjoy
        /*---------------------------- Event Handlers ----------------------------*/
        void OnEnable()
        {
            // Placement delegates
            TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            // Every handler added here is removed in OnDisable. Keep both lists in step or a
            // disabled service will still receive Tapjoy callbacks.
            TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TJPlacement.OnContentReady += HandlePlacementContentReady;
            TJPlacement.OnContentShow += HandlePlacementContentShow;
            TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
            TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest += HandleOnRewardRequest;
            TJPlacement.OnVideoStart += HandleVideoStart;
            TJPlacement.OnVideoError += HandleVideoError;
            TJPlacement.OnVideoComplete += HandleVideoComplete;
            // Currency delegates
            Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
            Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
            // Connect Delegates
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            Tapjoy.OnConnectFailure += HandleConnectFailure;
        }



        /// <summary>
        /// Only logs. Connection is actually detected by polling Tapjoy.IsConnected in Update.
        /// </summary>
        public void HandleConnectSuccess()
        {
            Debug.Log ("C#: Handle Connect Success");
        }
        public void HandleConnectFailure()
        {
            Debug.Log("C#: Handle Connect Failure");
        }
			
        void Update(){
            // Until connected, Tapjoy.IsConnected is checked on every 100th frame, with count
            // wrapping to 0. The first true result creates and requests the finish placement and
            // ends polling for good.
            if(!isTapjoyConnected){
                count++;
                if(count==100){
                    count = 0;
                    if(Tapjoy.IsConnected){
                        isTapjoyConnected = true;
                        RequestFinishPlacement();
                    }
                }
            }
        }

        /// <summary>
        /// Creates the placement only once; while finishTaskPlacement is set, later calls do
        /// nothing. If CreatePlacement returns null, the field stays null and IsTapjoyAdReady stays
        /// false.
        /// </summary>
        public void RequestFinishPlacement(){
            if(finishTaskPlacement == null) {
                finishTaskPlacement = TJPlacement.CreatePlacement(finishTaskPlacementName);
                if(finishTaskPlacement!=null){
                    finishTaskPlacement.RequestContent();
                }

            }
        }
			
        /// <summary>
        /// Frame counter used only by the polling in Update.
        /// </summary>
        private int count;
        public bool isTapjoyConnected;
 


        void OnDisable()
        {
            // Placement delegates
            TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
            TJPlacement.OnContentReady -= HandlePlacementContentReady;
            TJPlacement.OnContentShow -= HandlePlacementContentShow;
            TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
            TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
            TJPlacement.OnVideoStart -= HandleVideoStart;
            TJPlacement.OnVideoError -= HandleVideoError;
            TJPlacement.OnVideoComplete -= HandleVideoComplete;

            // Currency delegates
            Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
            Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;

            Debug.Log("C#: Disabling and removing Tapjoy Delegates");
            // Connect Delegates
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectFailure -= HandleConnectFailure;

        }

        public void HandlePlacementRequestSuccess(TJPlacement placement)
        {
            // Only the finishTaskPlacementName placement sets contentIsReadyForPlacement.
            // "offerwall_unit" is matched, but nothing is done for it.
            if (placement.IsContentAvailable()){
                if(placement.GetName() == finishTaskPlacementName){
                    Debug.Log ("C#: Content available for " + placement.GetName());
                    output = "Content available for " + placement.GetName();
                    contentIsReadyForPlacement = true;
                }
                else if (placement.GetName() == "offerwall_unit")
                {
                }
            }
            else{
                output = "No content available for " + placement.GetName();
                Debug.Log ("C#: No content available for " + placement.GetName());
            }
        }

        public void HandlePlacementRequestFailure(TJPlacement placement, string error)
        {
            Debug.Log ("C#: HandlePlacementRequestFailure");
            Debug.Log ("C#: Request for " + placement.GetName() + " has failed because: " + error);
            // A failed request is only logged and recorded in output; no new request is made here.
            output = "Request for " + placement.GetName() + " has failed because: " + error;
        }
        private bool IsTapjoyAdReady(){
            // Ready means the placement exists and reports ready content.
            // contentIsReadyForPlacement is not consulted.
            if(finishTaskPlacement!=null&&finishTaskPlacement.IsContentReady()){
                return true;
            }
            return false;
        }

        private void PlayTapjoyAd(string ui){
            // Expects a prior IsTapjoyAdReady check, which PlayAd always makes before calling
            // this.
            finishTaskPlacement.ShowContent();
            try {
                Dictionary<string,string> log = new Dictionary<string, string>();
                log.Add("type","ad");
                log.Add("ad_type","Tapjoy");
                log.Add("ad_ui",ui);
                ModelInstance.Instance.pitayaService.pushLog(log);
            } catch (Exception e) {
                Debug.LogError ("ad log error");
            }
        }

        public void HandlePlacementContentReady(TJPlacement placement)
        {
            Debug.Log ("C#: HandlePlacementContentReady");
            output = "HandlePlacementContentReady";

            // Missing content is only logged; readiness is still read from the placement itself.
            if (!placement.IsContentAvailable())
            {
                Debug.Log ("C#: no content");
            }
        }

        //open the window
        public void HandlePlacementContentShow(TJPlacement placement)
        {
            Debug.Log ("C#: HandlePlacementContentShow");
        }

        //close the window
        public void HandlePlacementContentDismiss(TJPlacement placement)
        {
            Debug.Log ("C#: HandlePlacementContentDismiss");
            contentIsReadyForPlacement = false;
            // Any dismissal of the finish placement counts as a finished video and is raised
            // directly, not queued. New content is then requested so the next Tapjoy play has
            // something to show. Dismissals of other placements only clear the flag.
            if(placement.GetName()==finishTaskPlacementName){
                if(onFinishVedio!=null){
                    onFinishVedio ();
                }
                finishTaskPlacement.RequestContent();                
            }
        }

        private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId) {
            Debug.Log ("C#: HandleOnPurchaseRequest");
            // Purchase and reward requests are acknowledged with Completed; nothing is granted
            // here.
            request.Completed ();
        }

        private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) {
            Debug.Log ("C#: HandleOnRewardRequest");
            request.Completed ();
        }

        //output Tapjoy callback information
        public void HandleAwardCurrencyResponse(string currencyName, int balance)
        {
            // The currency handlers only log and update output; none of them changes ad selection
            // or raises onFinishVedio.
            Debug.Log ("C#: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
            output = "Awarded Currency -- " + currencyName + " Balance: " + balance;
        }

        public void HandleAwardCurrencyResponseFailure(string error)
        {
            Debug.Log ("C#: HandleAwardCurrencyResponseFailure: " + error);
        }

        public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
        {
            Debug.Log ("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
            output = currencyName + " Balance: " + balance;
        }

        public void HandleGetCurrencyBalanceResponseFailure(string error)
        {
            Debug.Log ("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
        }

        public void HandleSpendCurrencyResponse(string currencyName, int balance)
        {
            Debug.Log ("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
            output = currencyName + " Balance: " + balance;
        }

        public void HandleSpendCurrencyResponseFailure(string error)
        {
            Debug.Log ("C#: HandleSpendCurrencyResponseFailure: " + error);
        }

        public void HandleEarnedCurrency(string currencyName, int amount)
        {
            Debug.Log ("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
            output =  currencyName + " Earned: " + amount;
            // Earned currency additionally shows Tapjoy's default alert.
            Tapjoy.ShowDefaultEarnedCurrencyAlert();
        }

        public void HandleVideoStart(TJPlacement placement)
        {
            Debug.Log ("C#: HandleVideoStarted for placement " + placement.GetName());
        }

        public void HandleVideoError(TJPlacement placement, string message)
        {
            // Video errors are only logged and do not raise onFinishVedio.
            Debug.Log ("C#: HandleVideoError for placement " + placement.GetName() + "with message: " + message);
        }

        public void HandleVideoComplete(TJPlacement placement)
        {
            // Completion is only logged here; the reward event comes from
            // HandlePlacementContentDismiss.
            Debug.Log ("C#: HandleVideoComplete for placement " + placement.GetName());
        }
        #endregion
        #region update_currency

        private void ResetCurrencyLabel() {
            output = "Updating Currency...";
        }
        #endregion

        #region dummy_methods

        private string getDummySkuDetails() {
            return "{\"title\":\"TITLE\",\"price\":\"$3.33\",\"type\":\"inapp\",\"description\":\"DESC\",\"price_amount_micros\":3330000,\"price_currency_code\":\"USD\",\"productId\":\"3\"}";
        }

        private string getDummyPurchaseData() {
            return null;
        }

        private string getDummyDataSignature() {
            return null;
        }

        #endregion
    }
}
