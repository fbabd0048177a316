/*
 * Holds the settings that IAPStoreHuawei turns into JSON for the Java plugin's Initialize call.
 * Only CPID, AppID and the two payment keys are filled from runtime data; every other field keeps
 * the default set here.
 */
using System;
using UnityEngine;

namespace DRATEREX.IAP.Base.Huawei
{
    [Serializable]
    public class HuaweiIAPConfig
    {
        public string CPID;
        public string AppID;
        public string PrivatePaymentKey;
        public string PublicPaymentKey;
        /// <summary>
        /// Must equal the name of the GameObject that IAPStoreHuawei creates, so that callbacks
        /// addressed by object name reach the HuaweiIAP component.
        /// </summary>
        public string UnityGameObjectName = typeof(HuaweiIAP).Name;

        public string MerchantName = "Example Merchant Ltd.";
        public string ServiceCatalog = "X5";
        public string InitializeSuccessCallbackMethodName = "HWSDKInitialized";
        public string InitializeFailedCallbackMethodName = "HWSDKInitializeFailed";
        public string PaymentSuccessCallbackMethodName = "HWPurchaseSuccess";
        public string PaymentFailedCallbackMethodName = "HWPurchaseFailed";
        public string LogMethodName = "HWShowLog";
    }
}
