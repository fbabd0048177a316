/*
 * Sends a one-pair event under the fixed name "IAPPurchase" to two sinks, QuataRen.CsTracking and
 * Unity Analytics, so both record the same key and value. Callers use PurchaseEventParameter as
 * the key and one of the outcome constants as the value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace IxlaZo.Base
{
    public static class Analytics
    {
        private const string IAPPurchaseEventName = "IAPPurchase";
        public const string PurchaseEventParameter = "Purchase";
        public const string AlreadyPurchasingEvent = "Already purchasing";
        public const string AlreadyBought = "Already bought";
        public const string CannotBuy = "Cannot buy";
        public const string BuySuccess = "Success";
        public const string BuyFailed = "Failed";

        public static void SendEvent(string key, string value)
        {
            var crossPromoAnalyticsEvent = new Dictionary<string, string>
                                            {
                                                {key, value}
                                            };
            // Unity's CustomEvent takes object values, so the same pair is copied into a second
            // dictionary of that type.
            var unityAnalyticsEvent = new Dictionary<string, object>
                                        {
                                            {key, value}
                                        };
            QuataRen.CsTracking.LogEvent(IAPPurchaseEventName, crossPromoAnalyticsEvent);
            UnityEngine.Analytics.Analytics.CustomEvent(IAPPurchaseEventName, unityAnalyticsEvent);
        }
    }
}
