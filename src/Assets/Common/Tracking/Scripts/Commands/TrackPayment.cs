using strange.extensions.command.impl;
using UnityEngine;
using Pitaya.Services;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class TrackPaymentSignal : strange.extensions.signal.impl.Signal<TrackPayment.TrackPaymentData> { }
    /// <summary>
    /// Records every purchase step through trackingService. Only the two validation results and a
    /// cancel also push a "pay" log to pitayaService.
    /// </summary>
    public class TrackPayment : TrackBase
    {
        //WHERE IS A PURCHASE STARTED?
        public const string REASON_MAP = "map";
    
        public const string REASON_LIVES = "lives";
    
        public const string REASON_COINS = "coins";
    
        public const string REASON_OUT_OF_MOVE = "out_of_moves";
    
        public const string REASON_OUT_OF_COIN = "out_of_coins";
    
        public const string REASON_LUCKY_BONUS = "lucky_bonus";
    
        public const string REASON_LEVEL_BOOST = "level_boosts";

        //Store the reason when a purchase is started
        //The value in it is one of the constants defined above
        public static string currentReason = string.Empty;


        [Inject]
        public TrackPaymentData trackPaymentData { get; set; }

        [Inject]
        public IPitayaService pitayaService { get; set; }
        
        public override void Execute()
        {
            // reason is always overwritten from the static currentReason, so any value set by the
            // dispatcher is replaced. It holds whatever was assigned last, or empty if nothing was
            // assigned.
            trackPaymentData.reason = currentReason;
            TrackingCall t = new TrackingCall { id = TrackingCallId.Payment };
            t.trackPaymentData = trackPaymentData;
          
            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);

            PitayaUserIDData idData = pitayaService.GetPitayaUserIDData();
            
            // Falls back to an empty user id when no Pitaya id data exists or its user_id is
            // empty.
            string userId = string.Empty;

            if (idData != null && !string.IsNullOrEmpty(idData.user_id))
            {
                userId = idData.user_id;
            }
                    
            // Steps are matched exactly and case-sensitively. Any other step is sent through
            // trackingService alone.
            if (trackPaymentData.step == "product_server_validation_true")
            {
                var json = new Dictionary<string, string>();
                json["type"] = "pay";
                json["result"] = "SUCCCESS";
                json["product_id"] = trackPaymentData.st1;
                json["order_id"] = trackPaymentData.order_id;
                json["sbs_user_id"] = userId;
                // float.ToString follows the current culture, so 1.5 may be sent as "1.5" or
                // "1,5".
                json["price"] = trackPaymentData.priceJPY.ToString();
                pitayaService.pushLog(json);
            }
            else if (trackPaymentData.step == "product_server_validation_false")
            {
                var json = new Dictionary<string, string>();
                json["type"] = "pay";
                json["result"] = "FAILURE";
                json["product_id"] = trackPaymentData.st1;
                json["order_id"] = trackPaymentData.order_id;
                json["sbs_user_id"] = userId;
                json["price"] = trackPaymentData.priceJPY.ToString();
                pitayaService.pushLog(json);
            }
            else if(trackPaymentData.step == "product_cancelled")
            {
                var json = new Dictionary<string, string>();
                json["type"] = "pay";
                json["result"] = "CANCELLED";
                json["product_id"] = trackPaymentData.st1;
                json["order_id"] = trackPaymentData.order_id;
                json["sbs_user_id"] = userId;
                json["price"] = trackPaymentData.priceJPY.ToString();;
                pitayaService.pushLog(json);
            }
            
        }


        /// <summary>
        /// Payload filled by the purchase flow. step decides which log branch Execute takes.
        /// </summary>
        public class TrackPaymentData
        {
            /// <summary>
            /// The step of purchase
            /// </summary>
            public string step { get; set; }

            /// <summary>
            /// The store product id
            /// </summary>
            public string st1 { get; set; }
        
            /// <summary>
            /// store identifier for transaction
            /// </summary>
            public string order_id { get; set; }
        
            /// <summary>
            /// result detail code 
            /// reward: number of currency
            /// if productServerValidation true: server rewarded number
            /// if product server validation false: 0 reward
            /// productServerProductNotFound: 0 reward
            /// </summary>
            public string ec { get; set; }

            /// <summary>
            /// Result detail message
            /// not used by backend
            /// </summary>
            public string em { get; set; }

            /// <summary>
            /// Where the purchase was started
            /// </summary>
            public string reason { get; set; }

            /// <summary>
            /// The product price in JPY
            /// </summary>
            public float priceJPY { get; set; }
        }
    }
}
